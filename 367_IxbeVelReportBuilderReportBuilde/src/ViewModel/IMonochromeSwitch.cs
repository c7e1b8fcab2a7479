namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Whether the report is shown in black and white (the ribbon toggle).
    /// </summary>
    public interface IMonochromeSwitch
    {
        bool IsMonochrome { get; }
    }
}
