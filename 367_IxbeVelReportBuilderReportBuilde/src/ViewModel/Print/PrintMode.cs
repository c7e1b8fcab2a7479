namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Print
{
    /// <summary>
    /// How the print preview lets WPF lay out a document it renders in a hidden window: the
    /// sequential modes wait for a fuller layout pass (ContextIdle) than Parallel (Loaded).
    /// Not the report print mode of IxbeVel.ReportBuilder.ReportBuilder.Interface, which this
    /// name hides inside this namespace.
    /// </summary>
    public enum PrintMode
    {
        Parallel,
        Nonparallel,
        SequentiallyParallel
    }
}
