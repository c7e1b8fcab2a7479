namespace IxbeVel.ReportBuilder.ReportBuilder.Messages
{
    /// <summary>
    /// Sent when the preliminary switch is toggled; carries the new state.
    /// </summary>
    public class PreliminaryModeSwitchChangeNotification
    {
        public bool IsNewPreliminarySwitch { get; private set; }

        public PreliminaryModeSwitchChangeNotification(bool isNewPreliminarySwitch)
        {
            IsNewPreliminarySwitch = isNewPreliminarySwitch;
        }
    }
}
