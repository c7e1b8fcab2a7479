namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// A page that shows its number in the document.
    /// </summary>
    public interface INumberedPage
    {
        int PageNumber { get; set; }
    }
}
