using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// This is a special pair of Model class and Abstract class (Called contract)
    /// used by SingletonDependency Injection of <see cref="IReportElementSettingsModel"/>.
    /// </summary>
    internal abstract class IReportElementSettingsModelContract : IReportElementSettingsModel, IGlobalSingletonDependency
    {
        /// <summary>
        /// Does nothing. The class exists to register the singleton contract for injection.
        /// </summary>
        void IReportElementSettingsModel.Update(TransactionId transactionId, ReportElementId elementId, ReportElementSettingsVO settings)
        {
        }
    }
}
