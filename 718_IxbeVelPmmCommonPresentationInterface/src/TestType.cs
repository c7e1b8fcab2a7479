namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// The Pmm test a report element shows; the report settings store the names.
    /// </summary>
    public enum TestType
    {
        Rear,
        AidedResponse = Rear,
        Freestyle,
        FreeStyle = Freestyle,
        NoiseReduction,

        // the names the measurement date/time data field uses
        Measurement = Rear,
        Recd
    }
}
