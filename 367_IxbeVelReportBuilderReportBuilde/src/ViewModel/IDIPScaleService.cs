namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// Ratio of device-independent units to screen pixels.
    /// </summary>
    public interface IDIPScaleService : IDependency
    {
        double ScaleX { get; }
        double ScaleY { get; }
    }
}
