namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// Whether patient data is hidden in the report (the ribbon toggle).
    /// </summary>
    public interface IAnonymousSwitch : IGlobalSingletonDependency
    {
        bool IsAnonymous { get; }
    }
}
