namespace BriteMex.Kernel.Logic.Service
{
    using System;
    using System.Collections.Generic;

    using Jalvetro.Framework.DI.Interface.Register;
    using BriteMex.DiDependentTypes;
    using BriteMex.Plugin;
    using BriteMex.Utility;

    /// <summary>
    /// Interface definition for an External Reporting Provider plugin
    /// </summary>
    public interface IExternalReportingProvider
    {
        /// <summary>
        /// Gets the report templates.
        /// </summary>
        IEnumerable<string> SupportedReportTemplateExtensions { get; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        string GetTitle(string reportTemplateName);

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        string GetDescription(string reportTemplateName);

        /// <summary>
        /// Previews the specified report template.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        bool PrintPreview(string reportTemplateName);

        /// <summary>
        /// Prints the specified report template.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        bool PrintWithPrintSelectionDialog(string reportTemplateName);

        /// <summary>
        /// Prints the specified report template.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        bool Print(string reportTemplateName);

        /// <summary>
        /// Prints to PDF.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        /// <param name="filename">The filename.</param>
        bool PrintToPdf(string reportTemplateName, string filename);

        /// <summary>
        /// Prints the report to PDF.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template.</param>
        System.IO.Stream PrintToPdfStream(string reportTemplateName);

        /// <summary>
        /// Gets the last error.
        /// </summary>
        Exception GetLastError { get; }
    }
}
