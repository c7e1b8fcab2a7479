using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.DataFieldElement
{
    /// <summary>
    /// View model of the data field element.
    /// </summary>
    public interface IDataFieldElementVM : IReportElement, IDependency
    {
    }
}
