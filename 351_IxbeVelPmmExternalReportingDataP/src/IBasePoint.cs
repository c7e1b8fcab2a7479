/*
 * Defines a contract for points that report whether they are valid.
 */
namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public interface IBasePoint
    {
        bool IsValid { get; }
    }
}
