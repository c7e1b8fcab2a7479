namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Both events pass an ExtKeyEventArgs; subscribers to the down event alone never see the
    /// release.
    /// </summary>
    public interface IKeyEvents
    {
        /// <summary>
        /// Event that is raised when a key is pressed.
        /// </summary>
        event System.Action<ExtKeyEventArgs> KeyDownEvent;
        /// <summary>
        /// Event that is raised when a key is released.
        /// </summary>
        event System.Action<ExtKeyEventArgs> KeyUpEvent;
    }
}
