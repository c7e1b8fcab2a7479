/*
 * Read-only view of an application-information aggregate: its identifier and a version string.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    public interface IApplicationInformation
    {
        ApplicationInformationId Id { get; }
        string Version { get; }
    }
}
