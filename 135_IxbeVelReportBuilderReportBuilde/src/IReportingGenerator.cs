namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    using Jalvetro.Framework.DI.Interface.Register;
    /// <summary>
    /// Generates the reports that an IReporting prints, in process or behind the report server's queue.
    /// </summary>
    public interface IReportingGenerator : IReportingCommon, IGlobalSingletonDependency
    {
    }
}
