using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// This is a special pair of Service class and Abstract class (Called contract)
    /// used by SingletonDependency Injection of <see cref="IReportElementSettingsReadModel"/>.
    /// </summary>
    internal abstract class IReportElementSettingsServiceContract : IReportElementSettingsReadModel, IGlobalSingletonDependency
    {
        ReportElementSettingsVO IReportElementSettingsReadModel.GetReportElementSettings(ReportElementId elementId)
        {
            // The stub never finds settings. Get returns null and Try returns false with a null
            // value.
            return null;
        }

        bool IReportElementSettingsReadModel.TryGetReportElementSettings(ReportElementId elementId, out ReportElementSettingsVO reportElementSettings)
        {
            reportElementSettings = null;
            return false;
        }
    }
}
