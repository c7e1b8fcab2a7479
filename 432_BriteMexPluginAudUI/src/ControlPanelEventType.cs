namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>Names of the control panel events the commands subscribe to by name.</summary>
    public enum ControlPanelEventType
    {
        CancelConnectClicked
    }
}
