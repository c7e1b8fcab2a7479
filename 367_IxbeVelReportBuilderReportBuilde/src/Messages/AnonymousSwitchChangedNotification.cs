namespace IxbeVel.ReportBuilder.ReportBuilder.Messages
{
    /// <summary>
    /// Sent when the anonymous switch is toggled; carries the new state.
    /// </summary>
    public class AnonymousSwitchChangedNotification
    {
        public bool IsNewAnonymousSwitch { get; private set; }

        public AnonymousSwitchChangedNotification(bool isNewAnonymousSwitch)
        {
            IsNewAnonymousSwitch = isNewAnonymousSwitch;
        }
    }
}
