namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// Whether the report is marked preliminary (the ribbon toggle).
    /// </summary>
    public interface IPreliminaryModeSwitch : IGlobalSingletonDependency
    {
        bool IsPreliminary { get; }
    }
}
