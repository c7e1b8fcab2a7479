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
        Step
    }

    public enum MeasurementType
    {
        PeakHold,
        ShortTermAvg
    }
}
