using System.Collections.Generic;
using System.IO;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Failures are reported through the bool results, and the exception behind them is read from
    /// GetLastError.
    /// </summary>
    public interface IReportingCommon
    {
        /// <summary>
        /// Gets the supported report template extensions.
        /// </summary>
        /// <value>
        /// The supported report template extensions.
        /// </value>
        IEnumerable<string> SupportedReportTemplateExtensions { get; }

        /// <summary>
        /// Gets the title of a report template.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        /// <returns>The title of a report template.</returns>
        string GetTitle(string reportTemplateName);

        /// <summary>
        /// Gets the description of a report template.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        /// <returns>The description of a report template.</returns>
        string GetDescription(string reportTemplateName);

        /// <summary>
        /// Prints a report.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        /// <param name="printConditions">The print conditions.</param>
        /// <returns>Returns true if print operation was successful.</returns>
        bool Print(string reportTemplateName, PrintConditions printConditions);

        /// <summary>
        /// Prints a template from content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="printConditions">The print conditions.</param>
        /// <returns>Returns true if print operation was successful.</returns>
        bool Print(byte[] content, PrintConditions printConditions);

        /// <summary>
        /// Prints a report to PDF stream.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        /// <param name="printConditions">Conditions for printing.</param>
        /// <returns>Stream with the PDF content</returns>
        Stream PrintToPdfStream(string reportTemplateName, PrintConditions printConditions);

        /// <summary>
        /// Gets the last error.
        /// </summary>
        /// <value>
        /// The last error.
        /// </value>
        System.Exception GetLastError { get; }

        /// <summary>
        /// Debug string for unit tests.
        /// </summary>
        string DebugString { get; set; }
    }
}
