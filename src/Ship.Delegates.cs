
public partial class Ship {
    /// <summary>
    /// Takes one ship and returns a bool.
    /// </summary>
    public delegate bool EvaluatorDelegate( Ship Item );
    /// <summary>
    /// Takes one ship and returns nothing.
    /// </summary>
    public delegate void ProcessorDelegate( Ship Item );
}
