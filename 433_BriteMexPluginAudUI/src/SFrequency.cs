namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// One value of a masking table column (WpfMaskingTableColumn.MaskingData): the column's
    /// frequency first, then the masking levels of air right/left and bone right/left, each absent
    /// (null) where nothing was measured at that frequency. Nothing reads a member of it; it only
    /// carries the number.
    /// </summary>
    internal struct SFrequency
    {
        public SFrequency(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }
}
