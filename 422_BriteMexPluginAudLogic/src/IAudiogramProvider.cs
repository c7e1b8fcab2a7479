namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// Gives the audiogram of the open session, e.g. to an automated test flow.
    /// </summary>
    public interface IAudiogramProvider {
        IAudioMeasurement Audiogram { get; }
    }

    /// <summary>
    /// The audiometry service as other parts hold it; AudService implements it.
    /// </summary>
    public interface IAudService {
    }
}
