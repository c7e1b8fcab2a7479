using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// A report printer; the kernel asks each one by composition for the template extensions it handles.
    /// </summary>
    public interface IReporting : IReportingCommon, ICompositionDependency
    {
    }
}
