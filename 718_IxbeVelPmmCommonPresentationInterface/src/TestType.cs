namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// The Pmm test a report element shows; the report settings store the names.
    /// </summary>
    public enum TestType
    {
        Rear,
        Freestyle,
        NoiseReduction,

        // the names the measurement date/time data field uses
        Recd,
        // Aliases last, so that the members above keep values of their own.
        AidedResponse = Rear,
        FreeStyle = Freestyle,
        Measurement = Rear,
    }
}
