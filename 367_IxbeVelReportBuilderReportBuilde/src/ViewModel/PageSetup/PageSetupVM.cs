/*
 * Backs the page setup dialog: it holds margins, page width and height, orientation and paper
 * size, and pushes them to the current report document. Construction fills the paper and
 * orientation lists, then loads values from the saved user page setup if present, otherwise from
 * the document. It then matches those values back to a paper size and orientation. Paper or
 * orientation changes rewrite width and height, and width or height changes re-pick paper and
 * orientation; these cross-updates go through SetValue so they don't retrigger each other. Values
 * reach the document through Apply or OK, or from each setter when AutoSaveMode is on, and are
 * also saved as the user page setup.
 */
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.View.Helpers;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Input;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    [GenerateLangText("DialogTitle", "Page Setup")]
    [GenerateLangText("A4", "A4 (210 x 297 mm)")]
    [GenerateLangText("A5", "A5 (148 x 210 mm)")]
    [GenerateLangText("Letter", "Letter (8.5\" x 11\")")]
    [GenerateLangText("Legal", "Legal (8.5\" x 14\")")]
    [GenerateLangText("Executive", "Executive (7.25\" x 10.5\")")]
    [GenerateLangText("Custom", "Custom Size")]
    [RegisterType(typeof(IPageSetupVM))]
    [RegisterResource("ViewModel\\PageSetup\\Resources.xaml")]
    public class PageSetupVM : ViewModelBase, IPageSetupVM, IHandleMargins
    {
        /// <summary>
        /// The Custom Size entry, with null width and height; it is the fallback when no predefined
        /// size matches exactly.
        /// </summary>
        private readonly PageDefinition _customPageDefinition;
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IUndoRedoMediator _undoRedoMediator;
        private readonly IGUIMessenger _messenger;
        private readonly ITracking _tracker;
        private readonly IApplicationConfiguration _configuration;
        /// <summary>
        /// Set by RegisterWindowCloseDelegate and invoked by OK to close the dialog; it stays null
        /// until a delegate is registered.
        /// </summary>
        private System.Action _windowCloseDelegate;

        public PageSetupVM(
            ICurrentReportDocument currentReportDocuement,
            IRegionalSettingsService regionalSettingsService,
            IUndoRedoMediator undoRedoMediator,
            IGUIMessenger messenger,
            ITracking tracker,
            IApplicationConfiguration configuration)
        {
            // Read once here; a later change to the regional setting is not picked up by this
            // instance.
            this.IsLengthUnitMetric = regionalSettingsService.IsMetric;
            _currentReportDocument = currentReportDocuement;
            _undoRedoMediator = undoRedoMediator;
            _messenger = messenger;
            _tracker = tracker;
            _configuration = configuration;

            // Kept in a variable so that this exact list instance can be selected below.
            var portraitView = new OrientationDefinition(OrientationDefinition.Orientation.Portrait);
            
            this.Orientations = new ObservableCollection<OrientationDefinition>
            {
                new OrientationDefinition(OrientationDefinition.Orientation.Landscape),
                portraitView
            };

            // DIN A4 width and height are: 210 x 297 mm.
            // 210 mm = 210 mm * mm2inch = 210 mm * 1/(25,4 mm/inch) = 8.26 inch * 96 dots/inch = 793.70 dots
            // 297 mm = 297 mm * mm2inch = 297 mm * 1/(25,4 mm/inch) = 11.69 inch * 96 dots/inch = 1122.51 dots
            var a4PageDefinition = new PageDefinition(Lang.A4(), 793.70078740157481, 1122.519685039370);

            // DIN A5 width and height are: 148 x 210 mm.
            // 148 mm = 148 mm * mm2inch = 148 mm * 1/(25,4 mm/inch) = 5.82 inch * 96 dots/inch = 559.37 dots
            // 210 mm = 210 mm * mm2inch = 210 mm * 1/(25,4 mm/inch) = 8.26 inch * 96 dots/inch = 793.70 dots
            var a5PageDefinition = new PageDefinition( Lang.A5(), 559.37007874015751, 793.70078740157481);

            // US Letter width and height are: 8.5 x 11 inches
            // 8.5" = 8.5  inch * 96 dots/inch = 816 dots
            // 11" = 11 inch * 96 dots/inch = 1056 dots
            var letterPageDefinition = new PageDefinition(Lang.Letter(), 816, 1056);

            // US Legal width and height are: 8.5 x 14 inches
            // 8.5" = 8.5 inch * 96 dots/inch = 816 dots
            // 14" = 14 inch * 96 dots/inch = 1344 dots
            var legalPageDefinition = new PageDefinition(Lang.Legal(), 816, 1344);

            // US Executive width and height are: 7.25 x 10.5 inches
            // 7.25" = 7.25 inch * 96 dots/inch = 696 dots
            // 10.5" = 10.5 inch * 96 dots/inch = 1008 dots
            var executivePageDefinition = new PageDefinition(Lang.Executive(), 696, 1008);

            // Null sizes make UpdateSizes leave width and height as they are, and stop the exact
            // matching in SelectPageDefinitionFromSizes from ever picking this entry, so it is
            // reached only as the fallback or by direct selection.
            _customPageDefinition = new PageDefinition(Lang.Custom(), null, null);

            // The predefined entries have distinct width and height pairs, so the lookup by size
            // finds at most one of them, and Custom sits last.
            this.PageDefinitions = new ObservableCollection<PageDefinition>
            {
                a4PageDefinition, a5PageDefinition, letterPageDefinition, legalPageDefinition, executivePageDefinition, _customPageDefinition
            };

            // Orientation is set before paper size because its setter swaps the current width and
            // height; selecting A4 afterwards then writes 793.70 x 1122.52 in portrait order over
            // whatever the swap left.
            this.SelectedOrientation = portraitView;
            this.SelectedPageDefinition = a4PageDefinition;

            // With an open document, this overwrites the A4 portrait defaults with saved or
            // document values; with no document, the defaults remain.
            FetchDataFromConfiguration();
            this.ApplyCommand = new DelegateCommand(ApplyCommandExecute);
            this.OKCommand = new DelegateCommand(OKCommandExecute);
        }

        /// <summary>
        /// Sends the margin and size commands under one TransactionId and toggles the first-page
        /// template only if it differs from the document. It then saves the user page setup, calls
        /// ActionComplete with that same id and notifies others with
        /// PageSetupChangedFromDialogView. With no open document nothing happens, not even the
        /// configuration save.
        /// </summary>
        private void ApplyCommandExecute()
        {
            if (_currentReportDocument.ReportDocument != null)
            {
                var transactionId = new TransactionId();
                // SetPageMarginCommand takes margins in left, top, right, bottom order, unlike
                // SetPropertiesInternal, which takes top, bottom, left, right.
                _messenger.Send<SetPageMarginCommand>(new SetPageMarginCommand(transactionId, _currentReportDocument.ReportDocument.Id, this.LeftMargin, this.TopMargin, this.RightMargin, this.BottomMargin));
                _messenger.Send<SetPageSizeCommand>(new SetPageSizeCommand(transactionId, _currentReportDocument.ReportDocument.Id, this.PageWidth, this.PageHeight));
                if (this.IsPageTemplateChanged())
                {
                    _currentReportDocument.ReportDocument.ShowPageTemplateOnFirstPage(transactionId, IsPageTemplateShownOnFirstPage);
                }

                SaveToApplicationConfiguration();
                _undoRedoMediator.ActionComplete(transactionId);

                _messenger.Send(new PageSetupChangedFromDialogView());
            }
        }

        /// <summary>
        /// Replaces the whole user-defined page setup with the current six values and persists it.
        /// Because FetchDataFromConfiguration prefers this setup over document values, a later
        /// instance opened on a document starts from these values.
        /// </summary>
        private void SaveToApplicationConfiguration()
        {
            var pageSetup = new IxbeVel.Common.ApplicationConfiguration.Interface.PageSetup
            {
                TopMargin = this.TopMargin,
                BottomMargin = this.BottomMargin,
                LeftMargin = this.LeftMargin,
                RightMargin = this.RightMargin,
                PageHeight = this.PageHeight,
                PageWidth = this.PageWidth
            };

            _configuration.UserDefinedPageSetup = pageSetup;
            _configuration.SaveConfiguration();
        }

        /// <summary>
        /// True only when a document with at least one page exists and its first page's
        /// ShowReportPageTemplate differs from the dialog value; an unchanged template setting is
        /// therefore never re-sent.
        /// </summary>
        private bool IsPageTemplateChanged()
        {
            return _currentReportDocument.ReportDocument != null && _currentReportDocument.ReportDocument.Pages.Count >0 &&
                    !_currentReportDocument.ReportDocument.Pages.First().ShowReportPageTemplate.Equals(this.IsPageTemplateShownOnFirstPage);
        }

        /// <summary>
        /// Applies first, then closes the window if a close delegate was registered; the feature is
        /// tracked even when Apply did nothing because no document was open.
        /// </summary>
        private void OKCommandExecute()
        {
            this.ApplyCommandExecute();
            if (_windowCloseDelegate != null)
            {
                _windowCloseDelegate();
            }

            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Custom, Features.PageSetup));
        }


        /// <summary>
        /// A saved user page setup takes precedence over the document's own values. Values go in
        /// through SetPropertiesInternal, so setter side effects such as reselection and autosave
        /// commands are skipped, and UpdateSelectedPageDefinitionFromSizes runs once afterwards.
        /// When the saved setup was used, the document is brought in line through Process, with a
        /// fresh TransactionId for each command; unlike Apply, this path uses neither the messenger
        /// nor ActionComplete.
        /// </summary>
        private void FetchDataFromConfiguration()
        {
            bool bUseApplicationConfig;
            if (_currentReportDocument.ReportDocument != null)
            {
                if (_configuration.UserDefinedPageSetup == null)
                {
                    var reportDocument = _currentReportDocument.ReportDocument;
                    SetPropertiesInternal(
                        reportDocument.PageMarginTop,
                        reportDocument.PageMarginBottom,
                        reportDocument.PageMarginLeft,
                        reportDocument.PageMarginRight,
                        reportDocument.PageHeight,
                        reportDocument.PageWidth);

                    bUseApplicationConfig = false;
                }
                else
                {
                    bUseApplicationConfig = true;
                    var pageSetUp = _configuration.UserDefinedPageSetup;

                    SetPropertiesInternal(
                        pageSetUp.TopMargin,
                        pageSetUp.BottomMargin,
                        pageSetUp.LeftMargin,
                        pageSetUp.RightMargin,
                        pageSetUp.PageHeight,
                        pageSetUp.PageWidth);
                }

                // Example: a saved width of 1056 and height of 816 gives Landscape and, compared
                // as 816 x 1056, the Letter entry.
                UpdateSelectedPageDefinitionFromSizes();

                if (_currentReportDocument.ReportDocument.Pages.Count > 0)
                {
                    // Written through SetValue so that the property's autosave branch cannot send
                    // the value straight back to the document.
                    this.SetValue<bool>("IsPageTemplateShownOnFirstPage", 
                                        _currentReportDocument.ReportDocument.Pages[0].ShowReportPageTemplate);
                }

                // The properties are read back here, so the margins and size sent to the document
                // are exactly the values the dialog now shows.
                if (bUseApplicationConfig)
                {
                    _currentReportDocument.ReportDocument.Process(
                        new SetPageMarginCommand(new TransactionId(),
                                                    _currentReportDocument.ReportDocument.Id,
                                                    this.LeftMargin,
                                                    this.TopMargin,
                                                    this.RightMargin, 
                                                    this.BottomMargin));

                    _currentReportDocument.ReportDocument.Process(
                        new SetPageSizeCommand(
                            new TransactionId(),
                            _currentReportDocument.ReportDocument.Id,
                            this.PageWidth,
                            this.PageHeight));
                }
            }
        }

        /// <summary>
        /// Reloads from the document alone, ignoring the saved user setup, and sends nothing back;
        /// when no document is open, every value stays unchanged.
        /// </summary>
        public void UpdateValuesFromModel()
        {
            var reportDocument = _currentReportDocument.ReportDocument;
            if (reportDocument != null)
            {
                SetPropertiesInternal(
                        reportDocument.PageMarginTop,
                        reportDocument.PageMarginBottom,
                        reportDocument.PageMarginLeft,
                        reportDocument.PageMarginRight,
                        reportDocument.PageHeight,
                        reportDocument.PageWidth);

                UpdateSelectedPageDefinitionFromSizes();

                if (reportDocument.Pages.Count > 0)
                {
                    this.SetValue<bool>("IsPageTemplateShownOnFirstPage",
                                        reportDocument.Pages[0].ShowReportPageTemplate);
                }


            }
        }


        /// <summary>
        /// Callers must pass height before width to match this parameter order. SetValue bypasses
        /// the property setters, so no reselection or autosave command follows.
        /// </summary>
        private void SetPropertiesInternal(double topMargin, double bottomMargin, double leftMargin, double rightMargin, double pageHeight, double pageWidth)
        {
            this.SetValue<double>("TopMargin", topMargin);
            this.SetValue<double>("BottomMargin", bottomMargin);
            this.SetValue<double>("LeftMargin", leftMargin);
            this.SetValue<double>("RightMargin", rightMargin);
            this.SetValue<double>("PageHeight", pageHeight);
            this.SetValue<double>("PageWidth", pageWidth);
        }

        /// <summary>
        /// Writes the chosen paper's dimensions in the current orientation: Landscape swaps them,
        /// so A4 becomes width 1122.52 and height 793.70. A null definition does nothing, and
        /// Custom's null sizes leave both values untouched.
        /// </summary>
        private void UpdateSizes(PageDefinition selectedDefinition)
        {
            if (selectedDefinition != null)
            {
                switch (GetCurrrentOrientation())
                {
                    case OrientationDefinition.Orientation.Portrait:
                        UpdateSizes(selectedDefinition.Width, selectedDefinition.Height);
                        break;
                    case OrientationDefinition.Orientation.Landscape:
                        UpdateSizes(selectedDefinition.Height, selectedDefinition.Width);
                        break;
                }
            }
        }

        /// <summary>
        /// Exchanges the current width and height rather than rereading the paper entry, which also
        /// works for Custom: 816 x 1056 becomes 1056 x 816.
        /// </summary>
        private void SwapWidthAndHeight()
        {
            UpdateSizes(PageHeight, PageWidth);
        }

        /// <summary>
        /// A null dimension is skipped. Values go straight to SetValue, so the PageWidth and
        /// PageHeight setters do not re-pick paper and orientation from a half-updated pair after
        /// the width is written and before the height is.
        /// </summary>
        private void UpdateSizes(double? width, double? height)
        {
            if (width.HasValue)
            {
                this.SetValue<double>("PageWidth", width.Value);
            }

            if(height.HasValue)
            {
                this.SetValue<double>("PageHeight", height.Value);
            }
        }

        /// <summary>
        /// Derives orientation from the sizes and puts them in portrait order to compare them with
        /// the portrait-order paper entries. It then stores the orientation through SetValue, so
        /// the SelectedOrientation setter does not swap width and height again.
        /// </summary>
        private void UpdateSelectedPageDefinitionFromSizes()
        {
            OrientationDefinition.Orientation orientation = GetSizeDeterminedOrientation(PageWidth, PageHeight);
            
            switch (orientation)
            {
                case OrientationDefinition.Orientation.Portrait:
                    SelectPageDefinitionFromSizes(PageWidth, PageHeight);              
                    break;
                case OrientationDefinition.Orientation.Landscape:
                    SelectPageDefinitionFromSizes(PageHeight, PageWidth);             
                    break;
            }

            OrientationDefinition selectedOrientation = Orientations.FirstOrDefault(x => x.Value == orientation);
            this.SetValue<OrientationDefinition>("SelectedOrientation", selectedOrientation);
        }

        private void SelectPageDefinitionFromSizes(double pageWidth, double pageHeight)
        {
            // Matching uses exact double equality on both dimensions. Comparing with a null Height
            // or Width gives false, so Custom never matches, and a width of 793.7 instead of
            // 793.70078740157481 falls to Custom.
            var selectedDefinition = PageDefinitions.FirstOrDefault(x => pageHeight.Equals(x.Height) && pageWidth.Equals(x.Width));
            if (selectedDefinition == null)
            {
                selectedDefinition = _customPageDefinition;
            }

            this.SetValue<PageDefinition>("SelectedPageDefinition", selectedDefinition);
        }

        /// <summary>
        /// Only a strictly wider page is Landscape; a square page counts as Portrait.
        /// </summary>
        private static OrientationDefinition.Orientation GetSizeDeterminedOrientation(double pageWidth, double pageHeight)
        {
            var orientation = OrientationDefinition.Orientation.Portrait;
            if (pageWidth > pageHeight)
            {
                orientation = OrientationDefinition.Orientation.Landscape;
            }

            return orientation;
        }

        /// <summary>
        /// Falls back to Portrait when nothing is selected.
        /// </summary>
        private OrientationDefinition.Orientation GetCurrrentOrientation()
        {
            var orientation = OrientationDefinition.Orientation.Portrait;
            if (this.SelectedOrientation != null)
            {
                orientation = this.SelectedOrientation.Value;
            }

            return orientation;
        }

        /// <summary>
        /// Autosave path for a margin change: sends one margin command under its own TransactionId,
        /// saves the user setup, completes the transaction and tracks the feature. Unlike Apply, it
        /// sends no PageSetupChangedFromDialogView.
        /// </summary>
        private void SendMarginChangedEvent()
        {
            var transactionId = new TransactionId();
            _messenger.Send<SetPageMarginCommand>(new SetPageMarginCommand(transactionId, _currentReportDocument.ReportDocument.Id, this.LeftMargin, this.TopMargin, this.RightMargin, this.BottomMargin));
            SaveToApplicationConfiguration();
            _undoRedoMediator.ActionComplete(transactionId);
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Custom, Features.PageSetup));
        }
        /// <summary>
        /// Same sequence as the margin version, but it sends the current width and height as a size
        /// command.
        /// </summary>
        private void SendPageSizeChangedEvent()
        {
            var transactionId = new TransactionId();
            _messenger.Send<SetPageSizeCommand>(new SetPageSizeCommand(transactionId, _currentReportDocument.ReportDocument.Id, this.PageWidth, this.PageHeight));
            SaveToApplicationConfiguration();
            _undoRedoMediator.ActionComplete(transactionId);
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Custom, Features.PageSetup));
        }

        /// <summary>
        /// gets and sets a value indicating whether changes are applied to the report immediately
        /// </summary>
        public bool AutoSaveMode
        {
            get
            {
                return this.GetValue<bool>("AutoSaveMode");
            }
            // Turning autosave on sends nothing by itself; only later changes made through the
            // setters are pushed.
            set
            {
                this.SetValue<bool>("AutoSaveMode", value);
            }
        }

        /// <summary>
        /// gets a value indicating whether or not the length units should be given in inches or millimeters.
        /// </summary>
        public bool IsLengthUnitMetric { get; private set; }

        /// <summary>
        /// gets and sets the left margin
        /// </summary>
        public double LeftMargin
        {
            get
            {
                return this.GetValue<double>("LeftMargin");
            }
            set
            {
                // Autosave sends a margin command only when SetValue reports a change; the right,
                // top and bottom margins follow the same pattern.
                if (this.SetValue<double>("LeftMargin", value))
                {
                    if (AutoSaveMode)
                    {
                        SendMarginChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// gets and sets the right margin
        /// </summary>
        public double RightMargin
        {
            get
            {
                return this.GetValue<double>("RightMargin");
            }
            set
            {
                if (this.SetValue<double>("RightMargin", value))
                {
                    if (AutoSaveMode)
                    {
                        SendMarginChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// gets and sets the top margin
        /// </summary>
        public double TopMargin
        {
            get
            {
                return this.GetValue<double>("TopMargin");
            }
            set
            {
                if (this.SetValue<double>("TopMargin", value))
                {
                    if (AutoSaveMode)
                    {
                        SendMarginChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// gets and sets the bottom margin
        /// </summary>
        public double BottomMargin
        {
            get
            {
                return this.GetValue<double>("BottomMargin");
            }
            set
            {
                if (this.SetValue<double>("BottomMargin", value))
                {
                    if (AutoSaveMode)
                    {
                        SendMarginChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// gets and sets the width of the page,portrait view
        /// </summary>
        public double PageWidth
        {
            get
            {
                return this.GetValue<double>("PageWidth");
            }
            set
            {
                // After a change, paper and orientation are re-picked from the new pair. Example:
                // with height 816, typing width 1056 yields Landscape and Letter, and no swap
                // follows because the orientation is stored through SetValue.
                if (this.SetValue<double>("PageWidth", value))
                {
                    UpdateSelectedPageDefinitionFromSizes();
                    if (AutoSaveMode)
                    {
                        SendPageSizeChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// gets and sets the height of the page,portrait view
        /// </summary>
        public double PageHeight
        {
            get
            {
                return this.GetValue<double>("PageHeight");
            }
            set
            {
                if (this.SetValue<double>("PageHeight", value))
                {
                    // Same reselection as PageWidth; a value that matches no predefined size
                    // switches the choice to Custom.
                    UpdateSelectedPageDefinitionFromSizes();
                    if (AutoSaveMode)
                    {
                        SendPageSizeChangedEvent();
                    }
                }
                
            }
        }

        /// <summary>
        /// gets and sets the selected page orientation
        /// </summary>
        public OrientationDefinition SelectedOrientation
        {
            get
            {
                return this.GetValue<OrientationDefinition>("SelectedOrientation");

            }
            set
            {

                // A real change swaps width and height; the swap writes through SetValue, so the
                // paper selection stays as it was, and autosave sends the new size.
                if (this.SetValue<OrientationDefinition>("SelectedOrientation", value))
                {
                    this.SwapWidthAndHeight();
                    if (AutoSaveMode)
                    {
                        SendPageSizeChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// gets or sets an orientation collection
        /// </summary>
        public ObservableCollection<OrientationDefinition> Orientations { get; private set; }

        /// <summary>
        /// gets and sets the selected page definition 
        /// </summary>
        public PageDefinition SelectedPageDefinition
        {
            get
            {
                return this.GetValue<PageDefinition>("SelectedPageDefinition");

            }
            set
            {

                // Only a real change rewrites the sizes, through SetValue, so the PageWidth and
                // PageHeight setters do not override this selection.
                if (this.SetValue<PageDefinition>("SelectedPageDefinition", value))
                {
                    UpdateSizes(value);
                    if (AutoSaveMode)
                    {
                        SendPageSizeChangedEvent();
                    }
                }
            }
        }

        /// <summary>
        /// gets and sets a boolean value whether or not to show the reportpage template on the current showing first page.
        /// </summary>
        public bool IsPageTemplateShownOnFirstPage
        {
            get
            {
                return this.GetValue<bool>("IsPageTemplateShownOnFirstPage");
            }
            set
            {
                // Reaches the document only when autosave is on and the value differs from the
                // first page. It uses a fresh TransactionId and, unlike the margin and size paths,
                // makes no ActionComplete call or configuration save.
                if (this.SetValue<bool>("IsPageTemplateShownOnFirstPage", value) && AutoSaveMode && IsPageTemplateChanged())
                {
                    _currentReportDocument.ReportDocument.ShowPageTemplateOnFirstPage(new TransactionId(), IsPageTemplateShownOnFirstPage);
                }
            }
        }

        /// <summary>
        /// gets or sets a collection of PageDefinitions
        /// </summary>
        public ObservableCollection<PageDefinition> PageDefinitions { get; private set; }

        /// <summary>
        /// gets the click command for the OK button
        /// </summary>
        public ICommand OKCommand { get; private set; }

        /// <summary>
        /// gets or sets the click command for apply button
        /// </summary>
        public ICommand ApplyCommand { get; private set; }

        #region IDialogViewModel

        /// <summary>
        /// Indicates if the Window is resizable or not
        /// </summary>
        public bool CanResize
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the icon Uri
        /// </summary>
        public string IconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/PageLayout.png"; }
        }

        /// <summary>
        /// Gets the initial height of the dialog.
        /// </summary>
        public double InitialHeight
        {
            // The dialog opens 400 wide by 500 high and can shrink to 300 by 400, as MinWidth and
            // MinHeight give.
            get { return 500; }
        }

        /// <summary>
        /// Gets the initial width of the dialog.
        /// </summary>
        public double InitialWidth
        {
            get { return 400; }
        }

        /// <summary>
        /// Gets the minimum height of the page setup dialog
        /// </summary>
        public double MinHeight
        {
            get
            {
                return 400;
            }
        }

        /// <summary>
        /// Gets the minimum width of the page setup dialog
        /// </summary>
        public double MinWidth
        {
            get
            {
                return 300;
            }
        }

        /// <summary>
        /// Gets the title of the dialog
        /// </summary>
        public string Title
        {
            get
            {
               // Localized through Lang, which throws if the DialogTitle resource is missing.
               return Lang.DialogTitle();
            }
        }

        /// <summary>
        /// Registers the window close action which will be invoked by the view model when closing
        /// </summary>
        /// <param name="windowCloseDelegate"></param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "1",
            Justification = "This is intented")]
        public void RegisterWindowCloseDelegate(System.Action windowCloseDelegate)
        {
            // Replaces any earlier delegate; a null value only means that OK will not close the
            // window.
            _windowCloseDelegate = windowCloseDelegate;
        }

        /// <summary>
        /// Indicates if window can be closed
        /// </summary>
        public bool CanWindowClose()
        {
            // Closing is never vetoed.
            return true;
        }

        #endregion

        /// <summary>
        /// Each accessor reads one key from the PageSetupVM resources and throws
        /// InvalidOperationException when it is missing. The constructor calls every accessor
        /// except DialogTitle, so a missing paper-name resource makes construction fail.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup.PageSetupVM", typeof(PageSetupVM).Assembly);
            public static string DialogTitle()
            {
                string val = _rm.GetString("DialogTitle");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: DialogTitle");
                return val;
            }
            public static string A4()
            {
                string val = _rm.GetString("A4");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: A4");
                return val;
            }
            public static string A5()
            {
                string val = _rm.GetString("A5");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: A5");
                return val;
            }
            public static string Letter()
            {
                string val = _rm.GetString("Letter");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Letter");
                return val;
            }
            public static string Legal()
            {
                string val = _rm.GetString("Legal");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Legal");
                return val;
            }
            public static string Executive()
            {
                string val = _rm.GetString("Executive");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Executive");
                return val;
            }
            public static string Custom()
            {
                string val = _rm.GetString("Custom");
                if (val == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Custom");
                return val;
            }
        }
    }
}
