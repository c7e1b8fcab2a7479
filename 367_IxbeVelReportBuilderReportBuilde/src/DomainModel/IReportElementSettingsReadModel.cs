/*
 * Declares the global singleton that reads element settings by id, either directly or through a
 * Try method that reports a missing entry.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public interface IReportElementSettingsReadModel : IGlobalSingletonDependency
    {
        ReportElementSettingsVO GetReportElementSettings(ReportElementId elementId);
        bool TryGetReportElementSettings(ReportElementId elementId, out ReportElementSettingsVO reportElementSettings);
    }
}
