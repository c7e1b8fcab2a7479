using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// Read side of a report document.
    /// </summary>
    public interface IReportDocumentModel
    {
    }
}
