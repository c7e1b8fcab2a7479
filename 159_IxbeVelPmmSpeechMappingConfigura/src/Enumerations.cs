namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface
{
    /// <summary>
    /// DataContract serializes these enum values by member name, so renaming a member breaks stored
    /// or exchanged data.
    /// </summary>
    public enum CurveType
    {
        Normal,
        Smooth,
        Step,
        // Names the VSM reporting configuration provider (259) gives; no counterpart
        Ratio = 49212,
        RawData = 49213
    }

    public enum MeasurementType
    {
        PeakHold,
        ShortTermAvg,
        // Names the VSM reporting configuration provider (259) gives; no counterpart
        Band = 49212,
        Octave = 49213
    }
}
