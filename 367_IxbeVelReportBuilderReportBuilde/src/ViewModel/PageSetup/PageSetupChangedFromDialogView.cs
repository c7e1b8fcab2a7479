namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    /// <summary>
    /// Sent when the page setup was changed in the page setup dialog.
    /// </summary>
    public class PageSetupChangedFromDialogView
    {
        public PageSetupChangedFromDialogView()
        {
        }
    }
}
