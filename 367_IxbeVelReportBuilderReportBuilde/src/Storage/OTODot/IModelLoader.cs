/*
 * Declares how a stored report Document is loaded into a report document model, either whole or
 * one Element at a time onto a page. It also reads an element's settings and upgrades older
 * settings.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    public interface IModelLoader : IDependency
    {
        void Load(Document data, IReportDocumentModel model);
        /// <summary>
        /// Each element is loaded under the caller's transaction id and onto the given page;
        /// addToFlow stays false unless the caller passes true.
        /// </summary>
        void LoadElement(Element e, IReportDocumentModel model, ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId transactionId, ReportPageId pageId, bool addToFlow = false);
        IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO MigrateSettings(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO currentSettings);
        IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO LoadSettings(Element e);
    }
}
