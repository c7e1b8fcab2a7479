namespace IxbeVel.Pmm.CommonPresentation.Interface.GraphSettings
{
    /// <summary>
    /// The lowest and highest level found on a graph.
    /// </summary>
    public class RangeData
    {
        public int LowerValue { get; set; }

        public int HigherValue { get; set; }
    }

    /// <summary>
    /// Which kind of Pmm graph a measurement is drawn on.
    /// </summary>
    public enum PmmGraphType
    {
        Rear,
        FreeStyle,
        Aided
    }
}
