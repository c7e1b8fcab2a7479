namespace IxbeVel.ReportBuilder.ReportBuilder.Messages
{
    /// <summary>
    /// Sent when the monochrome switch is toggled; carries the new state.
    /// </summary>
    public class MonochromeSwitchChangedNotification
    {
        public bool IsNewMonochromeSwitch { get; private set; }

        public MonochromeSwitchChangedNotification(bool isNewMonochromeSwitch)
        {
            IsNewMonochromeSwitch = isNewMonochromeSwitch;
        }
    }
}
