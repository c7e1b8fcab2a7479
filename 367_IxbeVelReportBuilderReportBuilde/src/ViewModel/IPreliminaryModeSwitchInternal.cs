namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// The preliminary switch as the report builder sets it from a print condition.
    /// </summary>
    public interface IPreliminaryModeSwitchInternal : IPreliminaryModeSwitch
    {
        bool IsChecked { get; set; }
    }
}
