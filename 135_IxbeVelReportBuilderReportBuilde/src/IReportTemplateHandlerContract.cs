/*
 * Code Contracts companion for IReportTemplateHandler: getters and functions return null or the
 * default, and the setter and NewReportTemplate are empty. NewReportTemplate and DebugString are
 * public members, not explicit implementations.
 */
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClassFor(typeof(IReportTemplateHandler))]
    internal abstract class IReportTemplateHandlerContract : IReportTemplateHandler
    {
        public void NewReportTemplate()
        {
        }

        string IReportTemplateHandler.LoadReportTemplate(string xmlInput, out ReportDocumentModelId reportId)
        {
            // An out parameter must be assigned before the method returns, so reportId is set to
            // null.
            reportId = null;
            return null;
        }

        string IReportTemplateHandler.SaveReportTemplate(string reportMetadata)
        {
            return default(string);
        }

        public string DebugString
        {
            get { return null; }
            set { }
        }

        ReportDocumentModelId IReportTemplateHandler.UnloadReport(ReportDocumentModelId reportId)
        {
            return default(ReportDocumentModelId);
        }
    }
}
