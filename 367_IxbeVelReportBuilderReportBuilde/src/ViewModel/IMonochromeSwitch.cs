namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// Whether the report is shown in black and white (the ribbon toggle).
    /// </summary>
    public interface IMonochromeSwitch : IGlobalSingletonDependency
    {
        bool IsMonochrome { get; }
    }
}
