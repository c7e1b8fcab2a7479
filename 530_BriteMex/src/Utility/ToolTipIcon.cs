namespace BriteMex.Utility
{
    /// <summary>
    /// Icon of a BalloonTip.
    /// </summary>
    public enum ToolTipIcon
    {
        None,
        Information,
        Warning,
        Error
    }
}
