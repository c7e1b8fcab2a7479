/*
 * Works the other way from loading: it turns a report document model, together with a title and
 * description, into a storable Document, or turns one element into an Element.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    public interface IModelSaver : IDependency
    {
        Document Save(IReportDocumentModel model, string reportTitle, string reportDescription);
        Element SaveElement(IReportElementModel element, IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO settings = null);
    }
}
