using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.XPath;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Reporting
{
    /// <summary>
    /// Finds the actions of the plug-in with the given type name for a report; found actions are
    /// kept in the cache for the rest of the report.
    /// </summary>
    public delegate IAction[] ActionResolve(string pluginTypeName, IDictionary<string, IAction[]> actionCache);

    /// <summary>
    /// Makes the value a lazy reference is filled with on first use.
    /// </summary>
    public delegate T FactoryCallback<T>();

    /// <summary>
    /// A report template file: an XHTML page with report elements, or a file an external reporting
    /// provider prints.
    /// </summary>
    public interface ITemplate
    {
        string TemplateFile { get; }

        string Title { get; set; }

        string Description { get; }

        /// <summary>
        /// The template's XHTML document; null when the file is no valid XML.
        /// </summary>
        IXPathNavigable Document { get; }

        /// <summary>
        /// The provider that prints this template itself, or null for the kernel's own templates.
        /// </summary>
        IExternalReportingProvider ReportingProvider { get; }

        void ClearDocument();

        /// <summary>
        /// Fills the template's value elements from the plug-ins' data; true when it had any.
        /// </summary>
        bool ProcessXMLFile(IDictionary<string, object> printElementCache, IDictionary<string, IAction[]> actionCache,
            IPersister userSettings, IPersister configOptions, ActionResolve actionResolver);

        IReport CreateReport(IDictionary<string, object> printElementCache, IDictionary<string, IAction[]> actionCache,
            IPersister userSettings, IPersister configOptions, Control ownerWindow, ActionResolve actionResolver);
    }

    /// <summary>
    /// A template under the title the user chose for it.
    /// </summary>
    public interface ICustomTemplate
    {
        string Title { get; set; }

        ITemplate Template { get; set; }
    }

    /// <summary>
    /// A report made from a template and the session's data.
    /// </summary>
    public interface IReport : IDisposable
    {
        ITemplate Template { get; }

        void ShowPrintPreviewDialog();

        void ShowPrintDialog();

        void ShowPageSetupDialog();

        void Print();

        /// <summary>
        /// Writes the report to a PDF file; NotSupportedException for templates that cannot.
        /// </summary>
        void PrintToPdf(string filename);
    }

    /// <summary>
    /// The report templates found in the template folders and the ones the user selected.
    /// </summary>
    public interface IReportingCore
    {
        IEnumerable<Tuple<string, IExternalReportingProvider>> TemplateFilters { get; }

        IEnumerable<ITemplate> Templates { get; }

        List<ICustomTemplate> SelectedTemplates { get; }

        ICustomTemplate DefaultTemplate { get; }
    }
}
