namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// The anonymous switch as the report builder sets it from a print condition.
    /// </summary>
    public interface IAnonymousSwitchInternal : IAnonymousSwitch
    {
        bool IsChecked { get; set; }
    }
}
