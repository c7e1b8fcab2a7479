using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// Title and description of the report template a document was made from.
    /// </summary>
    public interface ITemplateMetaDataReadModel
    {
        ReportDocumentModelId Id { get; }
        string ReportTitle { get; }
        string ReportDescription { get; }
    }
}
