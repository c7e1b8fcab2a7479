using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// The report element listing the user comments of the Pmm tests.
    /// </summary>
    public interface IUserCommentsViewModel : IReportElement, IDependency
    {
    }

    /// <summary>
    /// The data field showing when a Pmm test was measured.
    /// </summary>
    public interface IMeasurementDateTimeDataFieldValue : IDataFieldValue, IDependency
    {
    }
}
