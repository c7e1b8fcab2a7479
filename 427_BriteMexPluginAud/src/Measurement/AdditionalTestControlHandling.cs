namespace BriteMex.Plugin.Aud.Measurement.TestControl
{
    /// <summary>
    /// Keys of the additional test tabs whose visibility the configuration keeps.
    /// </summary>
    public static class AdditionalTestControlHandling
    {
        public const string OldenburgTestKey = "OldenburgTest";

        public const string AmbientNoiseLevelTestKey = "AmbientNoiseLevelTest";
    }
}
