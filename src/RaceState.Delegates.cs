/*
 * Delegate signatures for scoring a RaceState as double or int, testing it with a bool, or
 * processing it.
 */
using UnityEngine;

public partial class RaceState{
#region Delegates
public delegate double DoubleScoreDelegate( RaceState ItemToEvaluate );
public delegate int IntScoreDelegate( RaceState ItemToEvaluate );
public delegate bool EvaluatorDelegate( RaceState ItemToEvaluate );
public delegate void ProcessorDelegate( RaceState Item );
#endregion Delegates
}
