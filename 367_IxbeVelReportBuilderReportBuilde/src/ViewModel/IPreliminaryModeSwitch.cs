namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Whether the report is marked preliminary (the ribbon toggle).
    /// </summary>
    public interface IPreliminaryModeSwitch
    {
        bool IsPreliminary { get; }
    }
}
