namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    /// <summary>
    /// A report element whose container may be resized: the smallest size it allows and the size
    /// it was designed for.
    /// </summary>
    public interface IDynamicSizeReportElement
    {
        double MinWidth { get; }

        double MinHeight { get; }

        double OriginalWidth { get; }

        double OriginalHeight { get; }
    }
}
