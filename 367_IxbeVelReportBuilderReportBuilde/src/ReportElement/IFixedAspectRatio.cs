namespace IxbeVel.ReportBuilder.ReportBuilder.ReportElement
{
    /// <summary>
    /// Marks a report element whose container keeps its aspect ratio while it is resized.
    /// </summary>
    public interface IFixedAspectRatio
    {
    }
}
