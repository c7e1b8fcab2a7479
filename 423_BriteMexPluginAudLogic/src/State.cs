namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The sampling states of the ambient noise handler (MpanlHandler): A collects pre-stimulus
    /// samples, B waits for the stimulus to end, C waits for the off delay, D collects post-stimulus samples.
    /// </summary>
    internal enum State { A, B, C, D }
}
