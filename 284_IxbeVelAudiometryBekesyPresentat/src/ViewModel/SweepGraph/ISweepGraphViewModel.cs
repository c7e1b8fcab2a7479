using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.BekesyPresentation.ViewModel.SweepGraph
{
    /// <summary>
    /// The Bekesy sweep graph as a report element; a new one each time.
    /// </summary>
    public interface ISweepGraphViewModel : IReportElement, IDependency
    {
    }

    /// <summary>Graph range setting, stored by member name.</summary>
    public enum GraphTypes
    {
        Standard,
        ExtendedGraph,
    }

    /// <summary>Side of the Y axis labels, stored by member name.</summary>
    public enum YAxisSide
    {
        LeftSide,
        RightSide,
    }
}
