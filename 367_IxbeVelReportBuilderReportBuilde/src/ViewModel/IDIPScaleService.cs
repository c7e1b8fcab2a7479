namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// Ratio of device-independent units to screen pixels.
    /// </summary>
    public interface IDIPScaleService
    {
        double ScaleX { get; }
        double ScaleY { get; }
    }
}
