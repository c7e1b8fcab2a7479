/*
 * Message carrying the settings view model of the newly selected element; the reference is set
 * once at construction.
 */
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
  public class SelectedElementChanged
  {    
    public IReportElementSettingsViewModel ViewModel { get; private set; }

    public SelectedElementChanged(IReportElementSettingsViewModel vm)
    {
      ViewModel = vm;
    }
  }
}
