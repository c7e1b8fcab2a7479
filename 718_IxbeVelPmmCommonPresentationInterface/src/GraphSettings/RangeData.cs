namespace IxbeVel.Pmm.CommonPresentation.Interface.GraphSettings
{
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
