namespace BriteMex.Plugin.Aud.UI.GeneralScoreControlNs
{
    /// <summary>
    /// The play state of one sentence (line of text) of a lip-reading or QuickSIN list.
    /// </summary>
    public enum LineOfTextPlayState
    {
        NotReadyToPlay,
        Stopped,
        Playing,
        Paused
    }
}
