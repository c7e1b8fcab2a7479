namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Marker values of the stored audiometry data: invalidIntensity (-32767) is a level that holds
    /// no value, the value TonePoint and SpeechPoint start with.
    /// </summary>
    public static class DataConstant
    {
        public const short invalidIntensity = -32767;
    }
}
