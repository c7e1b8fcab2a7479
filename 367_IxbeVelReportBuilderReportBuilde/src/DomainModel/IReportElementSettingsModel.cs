/*
 * Declares the global singleton that updates an element's settings under a transaction.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public interface IReportElementSettingsModel : IGlobalSingletonDependency
    {
        void Update(TransactionId transactionId, ReportElementId elementId, ReportElementSettingsVO settings);
    }
}
