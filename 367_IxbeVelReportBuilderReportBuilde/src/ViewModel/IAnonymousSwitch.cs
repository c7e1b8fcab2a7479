namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Whether patient data is hidden in the report (the ribbon toggle).
    /// </summary>
    public interface IAnonymousSwitch
    {
        bool IsAnonymous { get; }
    }
}
