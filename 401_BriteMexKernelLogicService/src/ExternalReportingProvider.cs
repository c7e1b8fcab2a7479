using System;
using System.Collections.Generic;
using System.IO;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.DiContainer;

namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// Help to make life easier to use the external reporting feature. The ExternalReportingProvider can be use much more easily if one
    /// makes use of this helper class.
    /// </summary>
    internal class ExternalReportingProvider : IExternalReportingProvider
    {
        /// <summary>
        /// Mapped ExternalReporting instance.
        /// </summary>
        private BriteMex.Kernel.DiContainer.IExternalReportingProvider _realProvider;

        private IPreliminaryStatus _preliminaryStatus;
        private IPrintOptions _printOptions;

        internal ExternalReportingProvider(BriteMex.Kernel.DiContainer.IExternalReportingProvider realProvider, IPreliminaryStatus preliminaryStatus, IPrintOptions confidential)
        {
            _realProvider = realProvider;
            _preliminaryStatus = preliminaryStatus;
            _printOptions = confidential;
        }

      
        /// <summary>
        /// Collection of all supported report template extensions.
        /// </summary>
        /// <returns>Supported report template extensions.</returns>
        IEnumerable<string> IExternalReportingProvider.SupportedReportTemplateExtensions
        {
            get
            {
                return _realProvider.SupportedReportTemplateExtensions;
            }
        }

        /// <summary>
        /// Get the title of a specified report template.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template file.</param>
        /// <returns>Report title.</returns>
        string IExternalReportingProvider.GetTitle(string reportTemplateName)
        {
            return _realProvider.GetTitle(reportTemplateName);
        }

        /// <summary>
        /// Get the description of a specified report template.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template file.</param>
        /// <returns>Report description.</returns>
        string IExternalReportingProvider.GetDescription(string reportTemplateName)
        {
            return _realProvider.GetDescription(reportTemplateName);
        }

        /// <summary>
        /// Open the print preview dialog to show printed results before actually printing is done.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template file.</param>
        /// <returns>Print successfully.</returns>
        bool IExternalReportingProvider.PrintPreview(string reportTemplateName)
        {
            // Preview leaves printing in colour and has no target path; the other print modes
            // leave those two fields at their defaults.
            return _realProvider.Print(reportTemplateName, new PrintConditionsClass()
                                                               {
                                                                   PrintMode = PrintMode.Preview,
                                                                   Preliminary = _preliminaryStatus.HasUnsavedData,
                                                                   Anonymous = !_printOptions.ShowConfidential,
                                                                   UseTemplateDefinedSettings = !_printOptions.UseWysiwygSettings,
                                                                   BlackAndWhite = false,
                                                                   TargetPath = string.Empty
                                                               });
        }

        /// <summary>
        /// Print a given report template after showing the print selection dialog.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template file.</param>
        /// <returns>Print successfully.</returns>
        bool IExternalReportingProvider.PrintWithPrintSelectionDialog(string reportTemplateName)
        {
            return _realProvider.Print(reportTemplateName, new PrintConditionsClass()
                                                               {
                                                                   PrintMode = PrintMode.PrintSelect,
                                                                   Preliminary = _preliminaryStatus.HasUnsavedData,
                                                                   Anonymous = !_printOptions.ShowConfidential,
                                                                   UseTemplateDefinedSettings = !_printOptions.UseWysiwygSettings,
                                                               });
        }

        /// <summary>
        /// Print a given report template. This will generate an external report instance from scratch.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template file.</param>
        /// <returns>Print was successful or not.</returns>
        bool IExternalReportingProvider.Print(string reportTemplateName)
        {
            return _realProvider.Print(reportTemplateName, new PrintConditionsClass()
                                                               {
                                                                   PrintMode = PrintMode.Print,
                                                                   Preliminary = _preliminaryStatus.HasUnsavedData,
                                                                   Anonymous = !_printOptions.ShowConfidential,
                                                                   UseTemplateDefinedSettings = !_printOptions.UseWysiwygSettings,
                                                               });
        }

        /// <summary>
        /// Export a given report to PDF file.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template file.</param>
        /// <param name="filename">Full path of the PDF file where the print results will be stored.</param>
        /// <returns>True: Export successful, False: Export failed.</returns>
        bool IExternalReportingProvider.PrintToPdf(string reportTemplateName, string filename)
        {
            // File export is the only mode that passes a target path; the stream export below uses
            // the same export mode without one.
            return _realProvider.Print(reportTemplateName, new PrintConditionsClass()
                                                               {
                                                                   PrintMode = PrintMode.Export,
                                                                   Preliminary = _preliminaryStatus.HasUnsavedData,
                                                                   Anonymous = !_printOptions.ShowConfidential,
                                                                   UseTemplateDefinedSettings = !_printOptions.UseWysiwygSettings,
                                                                   TargetPath = filename
                                                               });
        }

        /// <summary>
        /// Export a given report to PDF stream.
        /// </summary>
        /// <param name="reportTemplateName">Name of the report template file.</param>
        /// <returns>PDF stream</returns>
        Stream IExternalReportingProvider.PrintToPdfStream(string reportTemplateName)
        {
            // Uses the same export conditions as PrintToPdf but asks the provider for a stream
            // instead of a file.
            return _realProvider.PrintToPdf(reportTemplateName, new PrintConditionsClass()
                                                               {
                                                                   PrintMode = PrintMode.Export,
                                                                   Preliminary = _preliminaryStatus.HasUnsavedData,
                                                                   Anonymous = !_printOptions.ShowConfidential,
                                                                   UseTemplateDefinedSettings = !_printOptions.UseWysiwygSettings
                                                               });
        } 

        /// <summary>
        /// Passed straight through to the wrapped provider, which reports the last error it
        /// recorded.
        /// </summary>
        Exception IExternalReportingProvider.GetLastError
        {
            get
            {
                return _realProvider.GetLastError;
            }
        }
    }

    /// <summary>
    /// A mutable holder of print settings, exposed to the provider only through the read-only
    /// IPrintConditions view.
    /// </summary>
    internal class PrintConditionsClass : IPrintConditions
    {
        internal PrintMode PrintMode { get; set; }
        internal bool Anonymous { get; set; }
        internal bool Preliminary { get; set; }
        internal bool BlackAndWhite { get; set; }
        internal bool UseTemplateDefinedSettings { get; set; }
        internal string TargetPath { get; set; }

        PrintMode IPrintConditions.PrintMode
        {
            get { return PrintMode; }
        }

        bool IPrintConditions.Anonymous
        {
            get { return Anonymous; }
        }

        bool IPrintConditions.Preliminary
        {
            get { return Preliminary; }
        }

        bool IPrintConditions.BlackAndWhite
        {
            get { return BlackAndWhite; }
        }

        bool IPrintConditions.UseTemplateDefinedSettings
        {
            get { return UseTemplateDefinedSettings; }
        }

        string IPrintConditions.TargetPath
        {
            get { return TargetPath; }
        }
    }


}
