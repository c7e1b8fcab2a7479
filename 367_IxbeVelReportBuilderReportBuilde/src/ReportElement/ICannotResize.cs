namespace IxbeVel.ReportBuilder.ReportBuilder.ReportElement
{
    /// <summary>
    /// Marks a report element whose container offers no resize handles.
    /// </summary>
    public interface ICannotResize
    {
    }
}
