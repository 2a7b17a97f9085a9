    /// <summary>
    /// Stores one T per PopulationGraphWindowDisplayType in an array sized by the constructor's
    /// argument cast to int; keys are cast the same way, so any key outside that range throws.
    /// </summary>
    public class ZenmevelEnumIndexedArray_PopulationGraphWindowDisplayType<T>
    {
        private readonly T[] internalArray = null;

        public ZenmevelEnumIndexedArray_PopulationGraphWindowDisplayType(PopulationGraphWindowDisplayType Length)
        {
            internalArray = new T[(int)Length];
        }

        public T this[PopulationGraphWindowDisplayType key]
        {
            get { return internalArray[(int)key]; }
            set { internalArray[(int)key] = value; }
        }
    }
