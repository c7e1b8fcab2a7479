namespace IxbeVel.ReportBuilder.ReportBuilder.Messages
{
    /// <summary>
    /// Sent when a report is opened with no page setup configured; the page setup dialog is then shown.
    /// </summary>
    public class MissingPageSetupConfigurationEvent
    {
        public MissingPageSetupConfigurationEvent()
        {
        }
    }
}
