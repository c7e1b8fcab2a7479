using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Handler to load a new or given report template.
    /// </summary>
    [ContractClass(typeof(IReportTemplateHandlerContract))]
    public interface IReportTemplateHandler : IDependency
    {
        /// <summary>
        /// Creates a new report template.
        /// </summary>
        void NewReportTemplate();

        /// <summary>
        /// Loads a report template.
        /// </summary>
        /// <param name="xmlInput">The report meta data.</param>
        /// <param name="reportId">Returns the created report identifier.</param>
        /// <returns>
        /// Generated unique sub id for loaded report. Not null/empty if the load was successful.
        /// </returns>
        string LoadReportTemplate(string xmlInput, out ReportDocumentModelId reportId);

        /// <summary>
        /// Unloads the given report.
        /// </summary>
        /// <param name="reportId">The report identifier.</param>
        /// <returns>Non null. Suggested next report to free capacity for the report.</returns>
        ReportDocumentModelId UnloadReport(ReportDocumentModelId reportId);

        /// <summary>
        /// Save a report template.
        /// </summary>
        /// <param name="reportMetadata">The report meta data.</param>
        /// <returns>Result of the save operation. Null / empty or error message in case of an error.</returns>
        string SaveReportTemplate(string reportMetadata);

        /// <summary>
        /// Used by unit test to get or set a debug string, see also loaded report template id.
        /// </summary>
        string DebugString { get; set; }
    }
}
