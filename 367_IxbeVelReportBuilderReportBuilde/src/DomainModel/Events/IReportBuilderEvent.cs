using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Events
{
    /// <summary>
    /// An event of one of the report builder's own aggregates (such as the application information).
    /// </summary>
    public interface IReportBuilderEvent<T> : IEvent<T> where T : AggregateId
    {
    }
}
