/*
 * Declares a multipage report element view model for TympCompare that can also be told to show
 * itself as empty.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Immittance.Reporting.TympCompare
{
    public interface ITympCompareReportElementVm : IDependency, IMultipageReportElement, IReportElement
    {
        void ShowMyselfAsEmpty();
    }
}
