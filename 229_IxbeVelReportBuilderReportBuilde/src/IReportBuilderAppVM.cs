/*
 * Declares an interface deriving from IDependency whose only method takes a template's XML text.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderApp.Interface
{
    public interface IReportBuilderAppVM : IDependency
    {
        void LoadTemplate(string templateXml);
    }
}
