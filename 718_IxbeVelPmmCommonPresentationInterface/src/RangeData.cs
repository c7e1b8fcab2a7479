namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// A y-axis range of a Pmm graph: fixed bounds, or automatic from the curves shown. Stored in the
    /// report settings as XML.
    /// </summary>
    public class RangeData
    {
        public int LowerValue { get; set; }

        public int HigherValue { get; set; }

        public bool IsAutomatic { get; set; }
    }
}
