/*
 * Declares a wrapper for printing. SetDocumentAndTitle hands over a WPF DocumentPaginator and a
 * job title, ShowDialog shows the dialog and returns a bool, and PrintDocument prints.
 * SetDefaultPrinter selects the default printer.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using System.Xml;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.View;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Print
{
    public interface IPrintDialog : IDependency
    {
        bool ShowDialog();
        /// <summary>
        /// Must be called before PrintDocument, because PrintDocument takes no document or title of
        /// its own and prints whatever was set here.
        /// </summary>
        void SetDocumentAndTitle(DocumentPaginator paginator, string documentTitle);
        void PrintDocument();
        void SetDefaultPrinter();
    }
}
