/*
 * Abstract implementation of IModelLoader in which every member is a stub. Load and LoadElement
 * have empty bodies, and MigrateSettings and LoadSettings return the default value of
 * ReportElementSettingsVO without reading their arguments. The two loader methods are implemented
 * explicitly, so they can only be reached through an IModelLoader reference.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;

    internal abstract class IModelLoaderContract : IModelLoader
    {
        void IModelLoader.Load(Document data, IReportDocumentModel model)
        {
        }

        public IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO MigrateSettings(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO currentSettings)
        {
            return default(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO);
        }

        public IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO LoadSettings(Element e)
        {
            return default(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO);
        }

        void IModelLoader.LoadElement(Element e, IReportDocumentModel model, ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId transactionId, ReportPageId pageId, bool addToFlow)
        {
        }
    }
}
