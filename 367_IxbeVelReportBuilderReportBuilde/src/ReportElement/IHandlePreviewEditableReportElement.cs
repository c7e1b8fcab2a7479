namespace IxbeVel.ReportBuilder.ReportBuilder.ReportElement
{
    /// <summary>
    /// Marks a report element that stays editable in the print preview: its container keeps it in
    /// design mode when the report switches to print mode.
    /// </summary>
    public interface IHandlePreviewEditableReportElement
    {
    }
}
