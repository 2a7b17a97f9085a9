    /// <summary>
    /// Holds a Contract together with a color string for its item portion, both passed to the
    /// constructor.
    /// </summary>
    public class ContractDisplayLineItem
    {
        public Contract C;
        public string itemPortionColor;

        public ContractDisplayLineItem(Contract C, string itemPortionColor)
        {
            this.C = C;
            this.itemPortionColor = itemPortionColor;
        }
    }

