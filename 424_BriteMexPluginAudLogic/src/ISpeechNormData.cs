namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>Speech norm data (the norm curve points of a speech test), as SpeechNormData loads it.</summary>
    public interface ISpeechNormData
    {
    }
}
