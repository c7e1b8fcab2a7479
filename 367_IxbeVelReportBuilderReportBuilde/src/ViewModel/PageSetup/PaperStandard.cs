namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    /// <summary>
    /// The family of paper sizes a page media size belongs to; the printer's paper list is
    /// filtered to the family of its default size.
    /// </summary>
    public enum PaperStandard
    {
        Other,
        ISO,
        ANSI,
        Japanese,
        Chineese
    }
}
