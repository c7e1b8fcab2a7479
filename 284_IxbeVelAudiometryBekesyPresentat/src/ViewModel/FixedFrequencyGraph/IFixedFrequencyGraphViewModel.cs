using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.BekesyPresentation.ViewModel.FixedFrequencyGraph
{
    /// <summary>
    /// The Bekesy fixed-frequency graph as a report element; a new one each time.
    /// </summary>
    public interface IFixedFrequencyGraphViewModel : IReportElement, IDependency
    {
    }

    /// <summary>
    /// Graph range setting; stored by member name ("FixedFrequency" is read as Fixed).
    /// </summary>
    public enum GraphType
    {
        FixedFrequency,
        ExtendedFixedFrequency,
        Fixed = FixedFrequency,
    }
}
