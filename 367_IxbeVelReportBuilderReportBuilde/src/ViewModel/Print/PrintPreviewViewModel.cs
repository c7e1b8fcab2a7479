/*
 * View model for a modeless print preview dialog that turns report pages into a FixedDocument and
 * prints or exports it. It reads pages from IPageProvider in three groups: fixed pages, overflow
 * pages and tail overflow pages. It moves those groups and the container element state between
 * print mode and design mode. Each page becomes one FixedPage, and the document is laid out in an
 * off-screen window before it is printed through IPrintDialog, printed to the default printer, or
 * written to an XPS stream. Print conditions are applied before the document is built, and design
 * mode is restored afterwards. PrintDialogWrapper uses PageHelper to turn the document page size
 * into a print ticket.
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
    [GenerateLangText("Title", "Report Print Preview")]
    [GenerateLangText("DocumentTitle", "Title of Report")]
    [GenerateLangText("Print", "Print")]
    [GenerateLangText("SaveToPdf", "Save to PDF")]
    [GenerateLangText("PrevPage", "Prev.Page")]
    [GenerateLangText("NextPage", "Next Page")]
    [GenerateLangText("Per100", "100%")]
    [GenerateLangText("PageWidth", "Page Width")]
    [GenerateLangText("FullPage", "Full Page")]
    [GenerateLangText("Close", "Close")]
    [RegisterType(typeof (IPrintPreviewViewModel))]
    public class PrintPreviewViewModel : ViewModelBase, IPrintPreviewViewModel, IModelessDialogViewModel, IDialogViewModel, ISingletonInScopeDependency
    {
        /// <summary>
        /// Source of the three page collections; the properties below query it again on every
        /// access.
        /// </summary>
        private IPageProvider _reportFixedPageProvider;
        private IContainerElementState _containerElementState;
        private IPrintDialog _printDialog;
        private readonly IAnonymousSwitchInternal _anonymousSwitch;
        private ITracking _tracker;
        private bool _isWysiwygEnabled;
        private ILazyResolve _lazyResolve;

        public ReadOnlyObservableCollection<IReportFixedPageViewModel> Pages
        {
            get { return _reportFixedPageProvider.GetAllPages(); }
        }

        public ReadOnlyObservableCollection<IOverflowPageVM> OverflowPages
        {
            get { return _reportFixedPageProvider.GetOverflowPages(); }
        }

        public ReadOnlyObservableCollection<IOverflowPageVM> TailOverflowPages
        {
            get { return _reportFixedPageProvider.GetTailOverflowPages(); }
        }

        /// <summary>
        /// Kept in base-class storage and set only through UpdateTotalPages.
        /// </summary>
        public int TotalPages
        {
            get { return GetValue<int>(); }
            private set { SetValue(value); }
        }

        private void UpdateTotalPages()
        {
            // Counts all three groups, e.g. 3 fixed + 1 overflow + 2 tail overflow gives 6.
            TotalPages = Pages.Count + OverflowPages.Count +
                         TailOverflowPages.Count;
        }

        /// <summary>
        /// Runs the registered close delegate at most once.
        /// </summary>
        public ICommand CloseWindowCommand { get; private set; }

        /// <summary>
        /// Only switches back to design mode; it does not close the window.
        /// </summary>
        public ICommand CloseCommand { get; private set; }
        public ICommand PrintCommand { get; private set; }
        public ICommand SaveToPdfCommand { get; private set; }
        public ICommand DirectPrintCommand { get; private set; }

        /// <summary>
        /// Also used to build the print job title.
        /// </summary>
        public string DocumentTitle
        {
            get { return Lang.DocumentTitle(); }
        }

        public string Title
        {
            get { return Lang.Title(); }
        }

        public string PrintLabel { get { return Lang.Print(); }}

        public string SaveToPdfLabel { get { return Lang.SaveToPdf(); }}

        public string PrevPageLabel { get { return Lang.PrevPage(); }}

        public string NextPageLabel { get { return Lang.NextPage(); }}

        public string ResetZoomLabel { get { return Lang.Per100(); }}

        public string PageWidthLabel { get { return Lang.PageWidth(); }}

        public string FullPageLabel { get { return Lang.FullPage(); }}

        public string CloseLabel { get { return Lang.Close(); }}
        public string IconUri
        {
            get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Preview.png"; }
        }

        /// <summary>
        /// Window starts at 1024x768, can be resized and cannot shrink below 800x600.
        /// </summary>
        public double MinWidth
        {
            get { return 800; }
        }

        public double MinHeight
        {
            get { return 600; }
        }

        public double InitialWidth
        {
            get { return 1024; }
        }

        public double InitialHeight
        {
            get { return 768; }
        }

        public bool CanResize
        {
            get { return true; }
        }

        /// <summary>
        /// Closing is never blocked.
        /// </summary>
        public bool CanWindowClose()
        {
            return true;
        }

        public IZoomHandler ZoomHandler { get; private set; }

        public Guid UniqueId { get; set; }

        public string SubId { get; set; }

        /// <summary>
        /// Assigned to UniqueId in the constructor; UniqueId can be overwritten afterwards through
        /// its setter.
        /// </summary>
        private Guid _initialGuid = new Guid("0B01D998-78C0-47DB-B83D-481207E100CC");

        public PrintPreviewViewModel(IContainerElementState containerElementState, IPageProvider pageProvider, IPrintDialog printDialog, IZoomHandler zoomHandler, IAnonymousSwitchInternal anonymousSwitch, ITracking tracker, ILazyResolve lazyResolve)
        {
            _reportFixedPageProvider = pageProvider;
            _containerElementState = containerElementState;
            _printDialog = printDialog;
            _anonymousSwitch = anonymousSwitch;
            _tracker = tracker;
            ZoomHandler = zoomHandler;

            CloseWindowCommand = new DelegateCommand(CloseWindowExecuted);
            CloseCommand = new DelegateCommand(CloseCommandExecuted);
            PrintCommand = new DelegateCommand(PrintCommandExecuted);
            SaveToPdfCommand = new DelegateCommand(SaveToPdfExecuted);
            DirectPrintCommand = new DelegateCommand(DirectPrintCommandExecuted);
            UniqueId = _initialGuid;
            _lazyResolve = lazyResolve;
        }

        private void SaveToPdfExecuted()
        {
            // The exporter is resolved on each click and receives this view model.
            _lazyResolve.Resolve<IPdfExporter>().SaveAsPdf(this);
        }

        /// <summary>
        /// Set by RegisterWindowCloseDelegate and cleared after use or in WindowClosed, so a second
        /// close request does nothing.
        /// </summary>
        private Action _closeWindowAction;

        private void CloseWindowExecuted()
        {
            if (_closeWindowAction != null)
            {
                _closeWindowAction();
                _closeWindowAction = null;
            }
        }

        private Action<object> _windowClosedAction;
        private object _windowClosedArgument;

        /// <summary>
        /// Clears the close delegate first, so a later CloseWindowCommand is a no-op. It then
        /// invokes the closed callback once with its stored argument and forgets both.
        /// </summary>
        public void WindowClosed()
        {
            _closeWindowAction = null;
            if (_windowClosedAction != null)
            {
                _windowClosedAction(_windowClosedArgument);
                _windowClosedAction = null;
                _windowClosedArgument = null;
            }
        }

        /// <summary>
        /// Order matters: the flow area is rendered and the condition applied before print mode is
        /// set. TotalPages is recounted last, so it reflects the page collections after these
        /// calls.
        /// </summary>
        public void PreparePreview(PrintConditions printCondition)
        {
            ThrottleDisabledOverFlowPageItems();
            IReportPrintCondition reportPrintCondition = GetReportPrintCondition(printCondition);
            if (reportPrintCondition != null)
            {
                _containerElementState.PrintConditionChanged(reportPrintCondition);
            }
            _containerElementState.SetPrintMode();
            
            foreach (IReportFixedPageViewModel page in Pages)
            {
                page.SwitchToPrintMode();
            }
            UpdateTotalPages();
        }

        /// <summary>
        /// Uses Nonparallel so that ForceRenderFlowDocument waits at ContextIdle priority before
        /// writing.
        /// </summary>
        public MemoryStream GetReportAsXps(PrintConditions printCondition)
        {
            PreparePreview(printCondition);
            FixedDocument document = PreparePrint();
            Window hiddenWindow = ForceRenderFlowDocument(document, PrintMode.Nonparallel);
            MemoryStream memoryStream = new MemoryStream();
            Package package = Package.Open(memoryStream, FileMode.Create);
            XpsDocument xpsDocument = new XpsDocument(package);
            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(document.DocumentPaginator);
            // The XPS document and package are closed before returning, so the package is
            // completely written into the returned stream.
            xpsDocument.Close();
            package.Close();
            // The hidden window exists only to force layout and is closed once writing is done.
            hiddenWindow?.Close();
            return memoryStream;
        }

        /// <summary>
        /// Called before the page collections are read in PreparePreview and DirectPrint.
        /// </summary>
        private void ThrottleDisabledOverFlowPageItems()
        {
            _containerElementState.DirectRenderFlowArea();
        }

        /// <summary>
        /// Loads a window from XAML with a DocumentViewer showing the document and shows it
        /// off-screen. It then synchronously invokes an empty action, so pending dispatcher work of
        /// higher priority, layout included, runs first. The returned window is left open and the
        /// caller must close it.
        /// </summary>
        private static Window ForceRenderFlowDocument(FixedDocument document, PrintMode printMode = PrintMode.Parallel)
        {
            Window window = null;

            string xamlString = @"<Window xmlns=""http://schemas.microsoft.com/netfx/2007/xaml/presentation""
          xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
       <DocumentViewer Name=""viewer""/>
  </Window>";

            using (XmlTextReader xmlReader = new XmlTextReader(new StringReader(xamlString)))
            {
                //http://broadcast.oreilly.com/2010/12/working-with-wpf-documents-in.html

                var pageSize = document.DocumentPaginator.PageSize;

                // Grab a window from the string
                window = XamlReader.Load(xmlReader) as Window;

                //Need to get a DocumentViewer from the window
                var viewer = LogicalTreeHelper.FindLogicalNode(window, "viewer") as DocumentViewer;
                //Associate the DocumentViewer with the report.
                viewer.Document = document;
                // Placing the window at int.MaxValue keeps it off-screen while it is shown.
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Top = int.MaxValue;
                window.Left = int.MaxValue;
                window.ShowInTaskbar = false;

                // Showing the window puts the document into a live visual tree so that layout
                // actually runs.
                window.Show();

                // Invoke blocks until the empty action runs. ContextIdle also waits for Background
                // and Input work, while Loaded waits only for higher-priority work such as Render
                // and DataBind.
                if (printMode == PrintMode.Nonparallel || printMode == PrintMode.SequentiallyParallel)
                {
                    Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        //Lets the dispatcher process the message queue so the documents are laid out
                        //and paginated before they are used.
                        //http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatcherpriority(v=vs.110).aspx
                        //http://stackoverflow.com/questions/11886993/update-layout-not-updating-everything-until-scrollviewer-scrolling
                    }));
                }
                else
                {
                    Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        //Lets the dispatcher process the message queue so the documents are laid out
                        //and paginated before they are used.
                        //http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatcherpriority(v=vs.110).aspx
                        //http://stackoverflow.com/questions/11886993/update-layout-not-updating-everything-until-scrollviewer-scrolling
                    }));
                }

                //http://stackoverflow.com/questions/19822247/that-annoying-issue-where-loading-a-report-resets-the-size-of-my-physical-page
                document.DocumentPaginator.PageSize = pageSize;
            }

            return window;
        }

        /// <summary>
        /// Needs at least one fixed page: the document size comes from Pages.First(), which throws
        /// on an empty collection. The total is computed once, so every FixedPage receives the same
        /// count, e.g. 6 for 3+1+2.
        /// </summary>
        private FixedDocument PreparePrint()
        {
            var pages = Pages;
            var overflowPages = OverflowPages;
            var tailOverflowPages = TailOverflowPages;
            int totalPagesCount = pages.Count() + overflowPages.Count() + tailOverflowPages.Count();
            FixedDocument document = CreateNewDocument(new Size(pages.First().PageWidth, pages.First().PageHeight));
            
            foreach (var page in pages)
            {
                page.SwitchToPrintMode();
                // Records a feature use for every element on the fixed page before the page is
                // added.
                TrackElementPrinted(page);
                // Each page keeps its own size, so pages of different sizes can sit in one
                // document.
                AddPageToDocument(document, GetPageUserControl(page), new Size(page.PageWidth, page.PageHeight), totalPagesCount);
            }
            // The container is switched to print mode after the fixed pages and before the
            // overflow pages; SetDesignMode reverses the same sequence.
            _containerElementState.SetPrintMode();
            foreach (var page in overflowPages)
            {
                page.SwitchToPrintMode();
                AddPageToDocument(document, GetOverFlowPageUserControl(page), new Size(page.PageWidth, page.PageHeight), totalPagesCount);
            }
            foreach (var page in tailOverflowPages)
            {
                page.SwitchToPrintMode();
                AddPageToDocument(document, GetOverFlowPageUserControl(page), new Size(page.PageWidth, page.PageHeight), totalPagesCount);
            }

            return document;
        }

        private void TrackElementPrinted(IReportFixedPageViewModel reportFixedPageViewModel)
        {
            foreach (var pageElement in reportFixedPageViewModel.PageElements)
            {
                TrackReportElementPrinted(pageElement);
            }
        }

        private void TrackReportElementPrinted(IContainerElementViewModel containerElement)
        {
            // Keeps the text after the last dot of Content.ToString(), then removes every
            // "ViewModel" and every "VM". For example, "A.B.ChartViewModel" becomes "Chart".
            var elementName = containerElement.Content.ToString().Split('.').Last();
            elementName = elementName.Replace("ViewModel","").Replace("VM","");
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ReportElementPrinted, $"{Features.ReportElementGrouping} - {elementName}"));
        }

        /// <summary>
        /// The wysiwyg flag stays false unless a condition is given that does not use
        /// template-defined settings; TrackReportPrint reads it. Design mode is restored even when
        /// the dialog is cancelled.
        /// </summary>
        public void Print(PrintConditions printCondition)
        {
            _isWysiwygEnabled = false;
            IReportPrintCondition reportPrintCondition = GetReportPrintCondition(printCondition);
            if (reportPrintCondition != null)
            {
                _containerElementState.PrintConditionChanged(reportPrintCondition);
                _isWysiwygEnabled = !reportPrintCondition.UseTemplateDefinedSettings;
            }
            PrintCommandExecuted();
            SetDesignMode();
        }

        /// <summary>
        /// Same condition handling as Print, but it renders the flow area directly and prints to
        /// the default printer without showing a dialog.
        /// </summary>
        public void DirectPrint(PrintConditions printCondition)
        {
            _isWysiwygEnabled = false;
            IReportPrintCondition reportPrintCondition = GetReportPrintCondition(printCondition);
            if (reportPrintCondition != null)
            {
                _containerElementState.PrintConditionChanged(reportPrintCondition);
                _isWysiwygEnabled = !reportPrintCondition.UseTemplateDefinedSettings;
            }
            ThrottleDisabledOverFlowPageItems();
            DirectPrintCommandExecuted();
            SetDesignMode();
        }

        /// <summary>
        /// A null condition yields null, and callers then skip PrintConditionChanged.
        /// </summary>
        private IReportPrintCondition GetReportPrintCondition(PrintConditions condition)
        {
            return condition == null ? null : new ReportElementPrintCondition(condition.Anonymous,
                                                                              condition.Preliminary,
                                                                              condition.BlackAndWhite,
                                                                              condition.UseTemplateDefinedSettings,
                                                                              condition.PrintMode);
        }

        private UserControl GetOverFlowPageUserControl(IOverflowPageVM overflowPage)
        {
            // UpdateLayout is called right after the DataContext is set, before the control is
            // placed on a FixedPage.
            OverflowPageUserControl overflowPageUserControl = new OverflowPageUserControl {DataContext=overflowPage};
            overflowPageUserControl.UpdateLayout();
            return overflowPageUserControl;
        }

        private UserControl GetPageUserControl(IReportFixedPageViewModel page)
        {
            FixedLayoutPageUserControl fixedLayoutPageUserControl = new FixedLayoutPageUserControl { DataContext= page};
            fixedLayoutPageUserControl.UpdateLayout();
            return fixedLayoutPageUserControl;
        }

        private FixedDocument CreateNewDocument(Size documentSize)
        {
            // Sets the paginator page size, which ForceRenderFlowDocument restores and
            // PrintDialogWrapper reads for orientation and media size.
            return new FixedDocument {DocumentPaginator = {PageSize = documentSize } };
        }

        /// <summary>
        /// The total page count is attached to the FixedPage and its size set before layout. The
        /// content control is added after EnsureElementsOnPageAreRendered has run.
        /// </summary>
        private void AddPageToDocument(FixedDocument document, UserControl page, Size documentSize, int totalPagesCount)
        {
            FixedPage fixedPage = new FixedPage();
            Report.SetTotalPages(fixedPage, totalPagesCount);
            fixedPage.Width = documentSize.Width;
            fixedPage.Height = documentSize.Height;
            EnsureElementsOnPageAreRendered(fixedPage, documentSize);
            fixedPage.Children.Add(page);
            document.Pages.Add(new PageContent { Child = fixedPage });
        }

        /// <summary>
        /// Measures to the full page size, arranges at the origin with that size, then flushes
        /// layout.
        /// </summary>
        private static void EnsureElementsOnPageAreRendered(FixedPage fp, Size pageSize)
        {
            fp.Measure(pageSize);
            fp.Arrange(new Rect(new Point(), pageSize));
            fp.UpdateLayout();
        }

        public void RegisterWindowCloseDelegate(Action windowCloseDelegate)
        {
            _closeWindowAction = windowCloseDelegate;
        }

        public void RegisterWindowIsClosedDelegate(Action<Object> windowIsClosedDelegate, Object argument)
        {
            _windowClosedAction = windowIsClosedDelegate;
            _windowClosedArgument = argument;
        }

        private void CloseCommandExecuted()
        {
            SetDesignMode();
        }

        /// <summary>
        /// Pages are returned in the same order as PreparePrint: fixed pages, then the container
        /// state, then overflow and tail overflow pages.
        /// </summary>
        public void SetDesignMode()
        {
            foreach (IReportFixedPageViewModel page in Pages)
            {
                page.SwitchToDesignMode();
            }
            _containerElementState.SetDesignMode();
            foreach (IOverflowPageVM page in OverflowPages)
            {
                page.SwitchToDesignMode();
            }
            foreach (IOverflowPageVM page in TailOverflowPages)
            {
                page.SwitchToDesignMode();
            }
        }

        /// <summary>
        /// Uses the default Parallel mode, so the hidden window waits only at Loaded priority.
        /// Printing and tracking happen only when the dialog returns true, and the hidden window is
        /// closed either way.
        /// </summary>
        private void PrintCommandExecuted()
        {
            FixedDocument fixedDocument = PreparePrint();
            Window hiddenWindow = ForceRenderFlowDocument(fixedDocument);
            _printDialog.SetDocumentAndTitle(fixedDocument.DocumentPaginator, $"ZalriVio Report - {DocumentTitle}");
            if (_printDialog.ShowDialog())
            {
                _printDialog.PrintDocument();
                TrackReportPrint();
            }
            hiddenWindow?.Close();
        }

        private void DirectPrintCommandExecuted()
        {
            FixedDocument fixedDocument = PreparePrint();
            Window hiddenWindow = ForceRenderFlowDocument(fixedDocument);
            _printDialog.SetDocumentAndTitle(fixedDocument.DocumentPaginator, $"ZalriVio Report - {DocumentTitle}");
            // Switches the dialog to the local default queue after the document and ticket have
            // been set.
            _printDialog.SetDefaultPrinter();
            _printDialog.PrintDocument();
            TrackReportPrint();
            hiddenWindow?.Close();
        }

        /// <summary>
        /// Always records ReportPrinted, adds AnonymousReportPrinted when the anonymous switch is
        /// checked, and records one of the two wysiwyg features depending on _isWysiwygEnabled.
        /// </summary>
        private void TrackReportPrint()
        {
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Print, Features.ReportPrinted));
            if (_anonymousSwitch.IsChecked)
            {
                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Print, Features.AnonymousReportPrinted));
            }
            _tracker.TrackFeature(_isWysiwygEnabled ? FeatureHelper.GetFeature(FeatureCategory.Print, Features.WysiwygReportPrintedCustomized) : FeatureHelper.GetFeature(FeatureCategory.Print, Features.WysiwygReportPrintedDesignerSetting));
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Reads strings from this class's embedded resources; GetText throws
            /// InvalidOperationException for a missing key instead of returning null.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Print.PrintPreviewViewModel", typeof(PrintPreviewViewModel).Assembly);

            public static string Title() { return GetText("Title"); }

            public static string DocumentTitle() { return GetText("DocumentTitle"); }

            public static string Print() { return GetText("Print"); }

            public static string SaveToPdf() { return GetText("SaveToPdf"); }

            public static string PrevPage() { return GetText("PrevPage"); }

            public static string NextPage() { return GetText("NextPage"); }

            public static string Per100() { return GetText("Per100"); }

            public static string PageWidth() { return GetText("PageWidth"); }

            public static string FullPage() { return GetText("FullPage"); }

            public static string Close() { return GetText("Close"); }

            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }

    /// <summary>
    /// Abstract explicit implementation of IPrintDialog with empty bodies; ShowDialog returns
    /// false.
    /// </summary>
    internal abstract class IPrintDialogContract : IPrintDialog, IDependency
    {
        bool IPrintDialog.ShowDialog()
        {
            return default(bool);
        }

        void IPrintDialog.SetDocumentAndTitle(DocumentPaginator paginator, string documentTitle)
        {
        }

        void IPrintDialog.PrintDocument()
        {
        }

        void IPrintDialog.SetDefaultPrinter()
        {
        }
    }

    /// <summary>
    /// Wraps the WPF PrintDialog and holds the paginator and title until PrintDocument is called.
    /// </summary>
    [RegisterType(typeof (IPrintDialog))]
    [ExcludeFromCodeCoverage]
    public class PrintDialogWrapper : IPrintDialog, IDependency
    {
        private readonly System.Windows.Controls.PrintDialog _printDialog;
        private DocumentPaginator _paginator;
        private string _documentTitle;

        public PrintDialogWrapper()
        {
            _printDialog = new System.Windows.Controls.PrintDialog();
        }

        public bool ShowDialog()
        {
            // A null dialog result counts as not confirmed.
            return _printDialog.ShowDialog() ?? false;
        }

        public void SetDocumentAndTitle(DocumentPaginator paginator, string documentTitle)
        {
            _paginator = paginator;
            _documentTitle = documentTitle;
            // The ticket is computed for the queue selected when this runs; a null result keeps
            // the dialog's current ticket.
            PrintTicket newTicket = SetupPrinterTicketToSelectedPageSize(_printDialog.PrintQueue, paginator);
            if (newTicket != null)
            {
                _printDialog.PrintTicket = newTicket;
            }
        }

        public void SetDefaultPrinter()
        {
            _printDialog.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();
        }

        public void PrintDocument()
        {
            _printDialog.PrintDocument(_paginator, _documentTitle);
        }

        /// <summary>
        /// Starts from the user ticket, or the queue default if there is none. When capabilities
        /// and a base ticket exist, it sets orientation and media size, merges them into the base
        /// ticket and returns the validated ticket. For landscape, width and height are swapped, so
        /// a 1123x794 page is matched as 794x1123.
        /// </summary>
        private PrintTicket SetupPrinterTicketToSelectedPageSize(PrintQueue queue, DocumentPaginator paginator)
        {
            PrintCapabilities printCapabilities = queue.GetPrintCapabilities();
            PrintTicket pt = new PrintTicket();

            PrintTicket ticket = queue.UserPrintTicket ?? queue.DefaultPrintTicket;

            if (printCapabilities != null && ticket != null)
            {
                pt.PageOrientation = PageHelper.GetPageOrientation(paginator.PageSize.Width, paginator.PageSize.Height);
                if (pt.PageOrientation == PageOrientation.Landscape)
                {
                    pt.PageMediaSize = PageHelper.GetPageMediaSize(paginator.PageSize.Height, paginator.PageSize.Width, printCapabilities.PageMediaSizeCapability, ticket.PageMediaSize);
                }
                else
                {
                    pt.PageMediaSize = PageHelper.GetPageMediaSize(paginator.PageSize.Width, paginator.PageSize.Height, printCapabilities.PageMediaSizeCapability, ticket.PageMediaSize);
                }
                var result = queue.MergeAndValidatePrintTicket(ticket, pt);
                return result.ValidatedPrintTicket;
            }

            // Without capabilities or a base ticket, the base ticket is returned unchanged,
            // possibly null.
            return ticket;
        }
    }
}
