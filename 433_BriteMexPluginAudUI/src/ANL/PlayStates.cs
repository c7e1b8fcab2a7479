namespace BriteMex.Plugin.Aud.UI.ANL
{
    /// <summary>The play state of the ANL player.</summary>
    public enum PlayStates
    {
        Stopped,
        Playing,
        Paused
    }
}
