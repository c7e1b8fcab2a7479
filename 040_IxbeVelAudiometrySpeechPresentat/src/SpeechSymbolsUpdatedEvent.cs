namespace IxbeVel.Audiometry.SpeechPresentation.Interface
{
    /// <summary>
    /// Event, dass ausgelöst wird, wenn ein ISpeechAudiogramSymbolProviders die Darstellung seiner Symbole geändert hat.
    /// </summary>
    public class SpeechSymbolsUpdatedEvent
    {
     
    }
}
