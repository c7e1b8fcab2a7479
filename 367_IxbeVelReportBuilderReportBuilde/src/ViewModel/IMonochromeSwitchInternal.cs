namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// The monochrome switch as the report builder registers it for itself.
    /// </summary>
    public interface IMonochromeSwitchInternal : IMonochromeSwitch
    {
    }
}
