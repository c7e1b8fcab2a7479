/*
 * Abstract class that implements the interface explicitly; its LoadTemplate ignores the given XML
 * and returns.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderApp.Interface
{
    internal abstract class IReportBuilderAppVMContract : IReportBuilderAppVM
    {

        void IReportBuilderAppVM.LoadTemplate(string templateXml)
        {
        }
    }
}
