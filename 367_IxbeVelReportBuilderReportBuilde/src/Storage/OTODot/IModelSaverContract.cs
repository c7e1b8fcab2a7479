/*
 * Abstract IModelSaver implementation whose explicitly implemented Save and SaveElement ignore
 * their arguments. They return the default Document and the default Element, and can only be
 * reached through an IModelSaver reference.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;

    internal abstract class IModelSaverContract : IModelSaver
    {
        Document IModelSaver.Save(IReportDocumentModel model, string reportTitle, string reportDescription)
        {
            return default(Document);
        }

        Element IModelSaver.SaveElement(IReportElementModel element, IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO settings)
        {
            return default(Element);
        }
    }
}
