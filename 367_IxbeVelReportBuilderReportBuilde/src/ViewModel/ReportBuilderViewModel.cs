/*
 * Acts as the view model of the report designer surface. It holds the page view models, the format
 * pane state and the commands that add, move, nudge, copy, paste and remove elements and pages.
 * User commands become calls on the current document model, grouped under a TransactionId that is
 * then closed through the undo/redo mediator with ActionComplete. The model reports its changes
 * back as messenger events, and the handlers here keep the pages, the flow area and the selection
 * in step with it; most of these handlers ignore events whose report model id is not the current
 * document's. ReloadModel rebuilds all view state from the model whenever the document changes or
 * is reset. TryGetTargetPage decides whether an add or paste goes to a page or to the page
 * template.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Common;
using IxbeVel.ReportBuilder.ReportBuilder.Controls;
using IxbeVel.ReportBuilder.ReportBuilder.CopyPaste;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.CloneableContent;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.GroupElement;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement;
using IxbeVel.ReportBuilder.ReportBuilder.Storage;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.Tracking.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    // Each GenerateLangText entry pairs a resource key with a default text; the nested Lang class
    // reads the same keys from the resource manager and throws if a key is missing.
    [GenerateLangText("Error_UnknownElementDefinition_Title", "Error")]
    [GenerateLangText("Error_UnknownElementDefinition_Description", "Unknown element definition id '{0}', cannot add element.")]
    [GenerateLangText("Prompt_ClearPage_Title", "Clear Document")]
    [GenerateLangText("Prompt_ClearPage_Description", "Are you sure you wish to clear the document?")]
    [GenerateLangText("Prompt_RemovePage_Title", "Remove Page")]
    [GenerateLangText("Prompt_RemovePage_Description", "Are you sure you want to remove this page?")]
    [GenerateLangText("Error_IllegalElementMovedToFlow", "Element could not be added to flow area.")]
    [GenerateLangText("Error_IllegalElementAddToHeaderFooter1stPage", "Element could not be added to header/footer, no header/footer on current page.")]
    [GenerateLangText("Error_IllegalElementPastedToHeaderFooter1stPage", "Element could not be pasted to header/footer, no header/footer on current page.")]
    [GenerateLangText("Error_ElementAddedOrMovedToTrailingPage", "Element  could not added in Trailing Page.")]
    [GenerateLangText("Context_SaveCustomElement", "Save custom element")]
    [GenerateLangText("DefaultElementDisplayName", "Format element")]
    [GenerateLangText("Format", "Format")]
    [GenerateLangText("PageSetup", "Page Setup Settings")]
    [GenerateLangText("ErrorMsg_SaveCustomElement", "This element cannot be used to create custom element.")]
    [GenerateLangText("ErrorMsg_FooterElement", "This element cannot be added to Header/Footer section")]
    [GenerateLangText("ErrorMsg_CommentField", "Comment Field cannot be added to layout element")]
    [RegisterResource("Resources.xaml")]
    [RegisterType(typeof(IReportBuilderViewModel))]
    [RegisterType(typeof(IPageProvider))]
    [RegisterType(typeof(ICopyPasteService))]
    public class ReportBuilderViewModel : ViewModelBase, IReportBuilderViewModel, ISingletonInScopeDependency, IPageProvider, ICopyPasteService
    {
        // Default page margins that CreateDefaultModel passes to SetPageMarginCommand, alternating
        // the sides value and the top/bottom value.
        private const double DEFAULT_MARGIN_SIDES_DIP = 48.0;
        private const double DEFAULT_MARGIN_TOPBOTTOM_DIP = 96.0;
        // Step for offsetting repeated pastes onto the page that was copied from. The nth paste
        // shifts elements by n times this value, so the second paste after a copy moves them 30
        // right and 30 down.
        private const int COPY_PASTE_ELEMENT_MARGIN = 15;

        private const double HORIZONTAL_PADDING_DIP = 80.0;
        private const double VERTICAL_PADDING_DIP = 50.0;

        private readonly IObjectFactory<IReportFixedPageViewModel> _reportFixedPageViewModelFactory;
        // Owns the mutable page list, and Pages exposes its read-only view. Pages are therefore
        // only added or removed through PageCollection, which rejects duplicate page ids.
        private readonly PageCollection _documentPages;
        private readonly IReportElementProvider _reportElementProvider;
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private readonly IDialogService _dialogService;
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IGUIMessenger _messenger;
        private readonly IUndoRedoMediator _undoRedoMediator;
        private readonly IFlowCoordinator _flowCoordinator;
        private readonly IContainerElementState _containerElementState;
        private readonly ICloneableContentCoordinator _cloneableContentCoordinator;
        private readonly IGroupingHandler _groupingHandler;
        private readonly IPageTemplateVM _pageTemplateVM;
        private readonly IEditingPageTemplateSwitch _editingTemplateSwitch;
        // Selection saved at the last switch between page editing and template editing. The next
        // switch restores it, so each mode gets its own selection back.
        private readonly List<IContainerElementViewModel> _selectionBeforeTemplateEditingSwitch;
        private readonly ISnapService _snapService;
        private readonly IModifierKeys _modifierKeys;
        private readonly ICopyPasteHandler _copyPasteHandler;

        private IDefinitionListVM _definitionList;
        private IApplicationConfiguration _configuration;
        // Width the format pane had after the last splitter drag. OnExpanderExpanded restores it,
        // and it starts at 285.
        private GridLength _gridLength = new GridLength(285);
        // Multiplier for paste offsets. Copy and cut reset it to 1, and each paste onto the page
        // copied from raises it by one.
        private int _pasteCount;
        // Page that was current at copy or cut time. Pastes onto that same page are shifted so
        // they do not sit exactly on top of the originals.
        private ReportPageId _pageIdCopiedFrom;
        private readonly IReportTemplateCommands _reportTemplateCommands;
        private readonly ICustomElementHandler _customElementHandler;
        private readonly IMultiPageElementCoordinator _multiPageElementCoordinator;
        private readonly ILazyResolve _lazyResolver;
        private readonly ILogger _logger;
        private readonly IActionObserver _actionObserver;
        // True only while ReloadModel rebuilds the view, and UpdateMultiPageElementByInstanceId
        // returns early while it is set. The finally block in ReloadModel clears it before
        // updating the multi-page elements.
        private bool _documentIsReloadingFromIntegration = false;
        private readonly IElementIdentifier _elementIdentifier;
        private ITracking _tracker;
        private readonly IObjectFactory<IPageSetupVM> _pageSetupVmFactory;
        // Created only by SetPageSettingsToFormatPane. Until then, ResetFormatPane and
        // SetSelection put null into SettingViewModel, and HandlePageSetupChanged does nothing.
        private IPageSetupVM _pageSetupVmInstance;

        // Page the commands act on: copy, cut, quick add, paste, multi-page child nudging and
        // group selection all read it, and ResetCurrentPage replaces it.
        public IReportFixedPageViewModel CurrentPage { get; set; }
        // Y position at which quick add places non-custom elements, at x 0. ResetCurrentPage sets
        // it back to 0 whenever the current page changes.
        public double CurrentPageTopVisibleCutoff { get; set; }
        public ReadOnlyObservableCollection<IReportFixedPageViewModel> Pages { get; private set; }
        public ReadOnlyObservableCollection<IOverflowPageVM> OverflowPages => _flowCoordinator.OverflowPages;
        public ReadOnlyObservableCollection<IOverflowPageVM> TailOverflowPages => _cloneableContentCoordinator.TailOverflowPages;

        public ISnapService SnapService => _snapService;

        // Snapping is on unless Alt is held. When it is off, the nudge commands move by a fixed 1
        // unit instead of to the next snap position.
        public bool IsSnapping => !_modifierKeys.IsAltPressed;

        // Title of the format pane: the page setup title, the Format prefix plus the selected
        // element's name, or the default element name.
        public string ElementDisplayName
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public string PageSetupDisplayName => Lang.PageSetup();

        // Banner error shown to the user. Each error assigns a new ErrorMsgVM, which starts out
        // visible.
        public ErrorMsgVM ErrorMsg
        {
            get { return GetValue<ErrorMsgVM>(); }
            set { SetValue(value); }
        }

        // Resolves the definition list on first access, then loads the previews of saved custom
        // elements into it and logs how long this took. Later reads return the cached list. A null
        // resolve throws instead of caching null, so the next read tries again.
        public IDefinitionListVM Definitions
        {
            get
            {
                if (_definitionList == null)
                {
                    var stopWatch = new Stopwatch();
                    stopWatch.Start();
                    _definitionList = _lazyResolver.Resolve<IDefinitionListVM>();
                    if (_definitionList == null)
                    {
                        throw new NullReferenceException("Unable to resolve IDefinitionListVM");
                    }
                    
                    // Runs only on the first resolve. Previews of custom elements saved afterwards
                    // are filled by HandleAddCustomElementEvent instead.
                    LoadCustomElementsPreview();
                    stopWatch.Stop();
                    _logger.WriteVerbose($"Time took on loading elements : {stopWatch.ElapsedMilliseconds} milliseconds");
                }

                return _definitionList;
            }
        }

        // View model shown in the format pane: either the settings of the selected element or the
        // page setup view model.
        public IDependency SettingViewModel
        {
            get { return GetValue<IDependency>(); }
            private set { SetValue(value); }
        }

        public IZoomHandler ZoomHandler
        {
            get { return GetValue<IZoomHandler>(); }
            private set { SetValue(value); }
        }

        public DelegateCommand RemoveSelectedElementsCommand { get; private set; }

        public DelegateCommand EditSelectedElementCommand { get; private set; }

        public DelegateCommand DeselectAllElementsCommand { get; private set; }

        public DelegateCommand SelectAllElementsCommand { get; private set; }

        public DelegateCommand AddPageCommand { get; private set; }

        public DelegateCommand<IReportFixedPageViewModel> RemovePageCommand { get; private set; }

        public ICommand UndoCommand { get; private set; }

        public ICommand RedoCommand { get; private set; }

        // Width of the format pane column. The expander commands switch it between the saved width
        // and Auto.
        public GridLength GridWidth
        {
            get { return GetValue<GridLength>(); }
            set { SetValue(value); }
        }

        public double GridMinWidth
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public Visibility GridSplitterVisibility
        {
            get { return GetValue<Visibility>(); }
            set { SetValue(value); }
        }

        // Set to true after undo, redo and document reloads.
        public bool PushFocus
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public ICommand GroupCommand { get; private set; }

        public ICommand UngroupCommand { get; private set; }

        public DelegateCommand NudgeUpCommand { get; private set; }

        public DelegateCommand NudgeDownCommand { get; private set; }

        public DelegateCommand NudgeLeftCommand { get; private set; }

        public DelegateCommand NudgeRightCommand { get; private set; }

        public ICommand ExpanderOnCollapsed { get; set; }

        public ICommand ExpanderOnExpanded { get; set; }

        public ICommand GridSplitterDragCompleted { get; set; }

        public ICommand NewZoomCommand { get; private set; }

        public ICommand CopyCommand { get; private set; }
        public ICommand CutCommand { get; private set; }
        public ICommand PasteCommand { get; private set; }
        public ICommand QuickAddCommand { get; private set; }

        public ICommand SaveTemplateCommand { get; private set; }
        public ICommand OpenTemplateCommand { get; private set; }
        public ICommand NewTemplateCommand { get; private set; }
        public ICommand ShowHelpCommand { get; private set; } 

        // Written only through the callback given to the page number coordinator in the
        // constructor.
        public int TotalPages
        {
            get { return GetValue<int>(); }
            private set { SetValue(value); }
        }

        public bool IsExpanded
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool IsEditingPageTemplate => _editingTemplateSwitch.IsEditingPageTemplate;

        private IMessagePreProcessor<object> _resizeMultipageOnLoad;

        // Stores the dependencies, then builds a default document and makes it current. It also
        // wires the commands and messenger handlers, and queues background work to check the page
        // setup configuration and open the format pane.
        public ReportBuilderViewModel(
            IReportElementProvider reportElementProvider,
            IContainerElementSelectionHandler selectionHandler,
            IDialogService dialogService,
            IObjectFactory<IReportFixedPageViewModel> reportFixedPageViewModelFactory,
            ICurrentReportDocument currentReportDocument,
            IGUIMessenger messenger,
            IReportDocumentService reportDocumentService,
            IUndoRedoMediator undoRedoMediator,
            IFlowCoordinator flowCoordinator,
            IContainerElementState containerElementState,
            IZoomHandler zoomHandler,
            IGroupingHandler groupingHandler,
            IPageTemplateVM pageTemplateVM,
            IEditingPageTemplateSwitch editingTemplateSwitch,
            IDomainCommandProcessor docCommandProcessor,
            ISnapService snapService,
            IModifierKeys modifierKeys,
            ICopyPasteHandler copyPasteHandler,
            IPageNumberCoordinator pageNumberCoordinator,
            ILazyResolve lasyResolver,
            IReportTemplateCommands reportTemplateCommands,
            ICustomElementHandler customElementHandler,
            IMultiPageElementCoordinator multiPageElementCoordinator,
            ILogger logger,
            ITracking tracker,
            IObjectFactory<IPageSetupVM> pageSetupVmFactory,
            IMessagePreProcessorFactory preProcessorFactory,
            ICloneableContentCoordinator cloneableContentHandler,
            IActionObserver actionObserver,
            IElementIdentifier elementIdentifier,
            IApplicationConfiguration configuration)
        {
            _reportElementProvider = reportElementProvider;
            _selectionHandler = selectionHandler;
            _dialogService = dialogService;
            _reportFixedPageViewModelFactory = reportFixedPageViewModelFactory;
            _currentReportDocument = currentReportDocument;
            _messenger = messenger;
            _undoRedoMediator = undoRedoMediator;
            _flowCoordinator = flowCoordinator;
            _containerElementState = containerElementState;
            _groupingHandler = groupingHandler;
            _pageTemplateVM = pageTemplateVM;
            _editingTemplateSwitch = editingTemplateSwitch;
            _selectionBeforeTemplateEditingSwitch = new List<IContainerElementViewModel>();
            _snapService = snapService;
            _modifierKeys = modifierKeys;
            _copyPasteHandler = copyPasteHandler;
            _lazyResolver = lasyResolver;
            _reportTemplateCommands = reportTemplateCommands;
            _customElementHandler = customElementHandler;
            _multiPageElementCoordinator = multiPageElementCoordinator;
            _logger = logger;
            _tracker = tracker;
            _pageSetupVmFactory = pageSetupVmFactory;
            _cloneableContentCoordinator = cloneableContentHandler;
            _actionObserver = actionObserver;
            _elementIdentifier = elementIdentifier;
            ZoomHandler = zoomHandler;
            _configuration = configuration;

            // No pages exist yet, so there is no current page until a page is added or the model
            // is reloaded.
            ResetCurrentPage(null);
            QuickAddCommand = new DelegateCommand<ReportElementDefinition>(ExecuteQuickAddCommand);
            RemoveSelectedElementsCommand = new DelegateCommand(ExecuteRemoveSelectedElements);
            EditSelectedElementCommand = new DelegateCommand(ExecuteEditSelectedElement);
            DeselectAllElementsCommand = new DelegateCommand(ExecuteDeselectAllElementsCommand);
            SelectAllElementsCommand = new DelegateCommand(ExecuteSelectAllElementsCommand);
            AddPageCommand = new DelegateCommand(ExecuteAddPage);
            RemovePageCommand = new DelegateCommand<IReportFixedPageViewModel>(this, ExecuteRemovePage, CanExecuteRemovePage);
            // Created before any page event handler is registered, since those handlers add to it.
            _documentPages = new PageCollection();
            Pages = _documentPages.Collection;

            // Registered before the default document is made current, so any
            // CurrentReportDocumentChangedNotification sent for it is already handled by a reload.
            _messenger.Register<CurrentReportDocumentChangedNotification>(this, HandleCurrentReportDocumentChanged);
            _messenger.Register<EditingPageTemplateSwitchChangedNotification>(this, HandleEditingPageTemplateSwitchChanged);

            // The default model gets a fixed page size and the default margins; see
            // CreateDefaultModel.
            var reportDocumentModel = CreateDefaultModel(reportDocumentService);

            _currentReportDocument.SetReportDocument(reportDocumentModel);

            // CanExecute delegates to the mediator's own undo and redo commands, so these commands
            // follow the state of the undo history.
            UndoCommand = new DelegateCommand(this, ExecuteUndoCommand, CanExecuteUndoCommand);
            RedoCommand = new DelegateCommand(this, ExecuteRedoCommand, CanExecuteRedoCommand);

            GroupCommand = _groupingHandler.GroupCommand;
            UngroupCommand = _groupingHandler.UngroupCommand;

            _messenger.Register<PageAddedEvent>(this, HandlePageAddedEvent);
            _messenger.Register<PageInsertedEvent>(this, HandlePageInsertedEvent);
            _messenger.Register<PageRemovedEvent>(this, HandlePageRemovedEvent);
            _messenger.Register<PageClearedEvent>(this, HandlePageClearedEvent);
            _messenger.Register<DocumentResetEvent>(this, HandleDocumentResetEvent);

            _messenger.Register<ElementMovedToFlowEvent>(this, HandleElementMovedIntoFlowEvent);
            _messenger.Register<ElementMovedToPageEvent>(this, HandleElementMovedIntoPageEvent);
            _messenger.Register<ElementRemovedEvent>(this, HandleElementRemovedEvent);
            _messenger.Register<ElementsPastedEvent>(this, HandleElementsPastedEvent);
            _messenger.Register<FlowElementsReorderedEvent>(this, HandleFlowElementsReorderedEvent);
            _messenger.Register<NewElementAddedToFlowEvent>(this, HandleNewElementAddedToFlowEvent);
            _messenger.Register<IllegalElementMovedToFlowEvent>(this, HandleIllegalElementMovedToFlowEvent);
            _messenger.Register<MultiPageDataUpdatedEvent>(this, HandleMultiPageElementDataUpdatedEvent);

            _messenger.Register<SelectedElementChanged>(this, HandleSelectedElementChangedHandler);
            _messenger.Register<PropertiesExpandedEvent>(this, HandlePropertiesExpandedEvent);

            _messenger.Register<PageClearedEvent>(this, HandlePageClearedEvent);
            _messenger.Register<AddCustomElementEvent>(this, HandleAddCustomElementEvent);
            _messenger.Register<PageSetupChangedFromDialogView>(this, HandlePageSetupChanged);

            NudgeUpCommand = new DelegateCommand(ExecuteNudgeUpCommand);
            NudgeDownCommand = new DelegateCommand(ExecuteNudgeDownCommand);
            NudgeLeftCommand = new DelegateCommand(ExecuteNudgeLeftCommand);
            NudgeRightCommand = new DelegateCommand(ExecuteNudgeRightCommand);

            CopyCommand = new DelegateCommand(this, ExecuteCopyCommand, CanExecuteCutCopyCommand);
            PasteCommand = new DelegateCommand(ExecutePasteCommand);
            CutCommand = new DelegateCommand(this, ExecuteCutCommand, CanExecuteCutCopyCommand);

            ExpanderOnCollapsed = new DelegateCommand(OnExpanderCollapsed);
            ExpanderOnExpanded = new DelegateCommand(OnExpanderExpanded);

            GridSplitterVisibility = Visibility.Collapsed;
            GridSplitterDragCompleted = new DelegateCommand(OnGridSplitterDragComplete);

            SaveTemplateCommand = _reportTemplateCommands.SaveCommand;
            OpenTemplateCommand = _reportTemplateCommands.OpenCommand;
            NewTemplateCommand = _reportTemplateCommands.NewCommand;
            ShowHelpCommand = _reportTemplateCommands.ShowHelpCommand;

            // Hands the page, overflow page and tail overflow page collections to the page number
            // coordinator. The coordinator reports the total count back through the callback into
            // TotalPages.
            pageNumberCoordinator.Initialize(Pages, OverflowPages, TailOverflowPages, (total) => { TotalPages = total; });
            // Keeps a throttled preprocessor that calls ResizeMultiPageElementInternal when it
            // processes a message.
            _resizeMultipageOnLoad = preProcessorFactory.ThrottleToGUIBackground<object>(x =>
            {
                ResizeMultiPageElementInternal();
            });

            // Both calls queue their work through the preprocessor factory instead of running it
            // inside the constructor.
            VerifyPageSetupConfiguration(preProcessorFactory);
            ExapndByDefault(preProcessorFactory);
        }

        // Opens the format pane once through a throttled GUI preprocessor: it expands the pane,
        // sets a minimum width of 250, shows the splitter and puts page setup into the pane. If
        // the factory returns null, the null-conditional call skips all of this.
        private void ExapndByDefault(IMessagePreProcessorFactory preProcessorFactory)
        {
            preProcessorFactory.ThrottleToGUIBackground<object>(x =>
            {
                IsExpanded = true;
                GridMinWidth = 250;
                GridSplitterVisibility = Visibility.Visible;
                SetPageSettingsToFormatPane();
            })?.Process(null);
        }

        // Sends MissingPageSetupConfigurationEvent if the configuration has no user-defined page
        // setup. Like ExapndByDefault, it runs through a preprocessor and does nothing if none is
        // returned.
        private void VerifyPageSetupConfiguration(IMessagePreProcessorFactory preProcessorFactory)
        {
            preProcessorFactory.ThrottleToGUIBackground<object>(x =>
            {
                if (_configuration.UserDefinedPageSetup == null)
                {
                    _messenger.Send(new MissingPageSetupConfigurationEvent());
                }
            })?.Process(null);
        }

        // Saves the current selection as a custom element for the current document. An empty
        // selection does nothing. A selection that contains a multi-page element or cloneable
        // content shows an error box instead. After a successful save, the last definition's group
        // preview is filled and the feature is tracked.
        private void HandleAddCustomElementEvent(AddCustomElementEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            //get currently selected containers
            var selectedElementIds = new HashSet<ReportElementId>(_selectionHandler.GetSelectedElements().Select(x => x.ElementId));
            if (selectedElementIds.Count > 0)
            {
                if (IsValidCustomElement())
                {
                    if (_customElementHandler.SaveElement(selectedElementIds))
                    {
                        // The last entry of AllDefinitions is taken as the definition just saved.
                        // Only a GroupElementVM preview is filled.
                        var lastOrDefault = Definitions.AllDefinitions.LastOrDefault();
                        if (lastOrDefault != null)
                        {
                            var groupElementVm = lastOrDefault.Preview as GroupElementVM;
                            if (groupElementVm != null)
                            {
                                LoadPreview(lastOrDefault, groupElementVm);
                            }
                        }

                        _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.ContextMenu, Features.SaveCustomElement));
                    }
                }
                else
                {
                    _dialogService.ShowMessageBox(Lang.Context_SaveCustomElement(), Lang.ErrorMsg_SaveCustomElement());
                }
            }
        }

        /// <summary>
        /// Load custom preview
        /// </summary>
        private void LoadCustomElementsPreview()
        {
            foreach (var definition in
                _definitionList.AllDefinitions.Where(x => x.ElementType == "JalvetroReportBuilder.ElementDefinitions.Custom")
                    .ToList())
            {
                var groupElementVm = definition.Preview as IGroupElement;

                if (groupElementVm != null)
                {
                    try
                    {
                        LoadPreview(definition, groupElementVm);
                    }
                    catch (Exception)
                    {
                        _logger.WriteError($"Custom Element Not Loaded: {definition.ElementType}");
                    }
                }
            }

        }

        /// <summary>
        /// Load preview element
        /// </summary>
        private void LoadPreview(ReportElementDefinitionViewModel customDefinition, IGroupElement groupElementVm)
        {
            //Read custom element
            var customElementId = customDefinition.ElementDefinition.DefaultSettings.GetStringSetting("CUSTOMELEMENTID");
            var element = _customElementHandler.TryGetElement(customElementId);
            if (element != null)
            {
                if (element.SubElement == null || !element.SubElement.Any())
                {
                    var groupCustomElement = CreateCustomGroupElement(element);
                    groupElementVm.AddElement(groupCustomElement);
                    return;
                }

                //add all group elements
                foreach (var retVal in element.SubElement.Select(CreateCustomGroupElement))
                {
                    groupElementVm.AddElement(retVal);
                }
            }
        }

        // Builds one preview child from a stored element. It creates the report element for the
        // stored type, initializes it with the migrated settings and places it at the stored X and
        // Y with the stored margin. It returns null when the type cannot be created.
        private GroupCustomElement CreateCustomGroupElement(Element subElement)
        {
            IReportElement reportElement;
            if (_reportElementProvider.TryCreateReportElement(subElement.Type, out reportElement))
            {
                IReportElementDefinitionProvider providerType;
                _reportElementProvider.TryGetReportElementProviderType(subElement.Type, out providerType);
                var reportElementSettingsVo = _customElementHandler.MigrateSubElementSettings(subElement);
                reportElement.Initialize(reportElementSettingsVo);

                // A fixed size counts only when it is flagged as set and valid. For example,
                // FixedWidth 120 flagged as set gives 120, while 0, NaN or an unflagged width
                // falls back to OriginalWidth.
                var newWidth = GetNullableSize(subElement.FixedWidth, subElement.FixedWidthSpecified);
                var newheight = GetNullableSize(subElement.FixedHeight, subElement.FixedHeightSpecified);
                if (!newWidth.HasValue)
                {
                    newWidth = (double)reportElement.OriginalWidth;
                }

                if (!newheight.HasValue)
                {

                    newheight = (double)reportElement.OriginalHeight;
                }

                return new GroupCustomElement(subElement.X, subElement.Y, (double)newWidth, (double)newheight, reportElement, MarginHelper.GetMarginFromString(subElement.Margin));
            }

            return null;
        }

        // Returns the value only when it is flagged as set, non-null, greater than zero and not
        // NaN. Otherwise it returns null, which makes CreateCustomGroupElement use the element's
        // original size.
        private double? GetNullableSize(double? v, bool isSet)
        {
            double? fixWidth = null;
            if (isSet && v != null && v > 0 && !double.IsNaN(v.Value))
            {
                fixWidth = v;
            }

            return fixWidth;
        }

        private bool CanExecuteRedoCommand()
        {
            return _undoRedoMediator.RedoCommand.CanExecute(null);
        }

        // Marks the action observer as in a stream around the mediator's redo. Multi-page updates
        // and ResizeMultiPageElementInternal return early while IsInStream is true, so they do not
        // run in the middle of a redo. Afterwards PushFocus is set and the feature is tracked.
        private void ExecuteRedoCommand()
        {
            // Set transactions to be in the same stream
            // in the event that multiple transactions are being executed.
            _actionObserver.SetIsInStream(true);

            _undoRedoMediator.RedoCommand.Execute(null);

            // Reset
            _actionObserver.SetIsInStream(false);

            PushFocus = true;
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.MenuRibbon, Features.Undo));
        }

        private bool CanExecuteUndoCommand()
        {
            return _undoRedoMediator.UndoCommand.CanExecute(null);
        }

        // Uses the same stream bracketing as redo, so restoring the model does not trigger
        // multi-page recalculation partway through.
        private void ExecuteUndoCommand()
        {
            // Set transactions to be in the same stream
            // in the event that multiple transactions are being executed.
            _actionObserver.SetIsInStream(true);

            _undoRedoMediator.UndoCommand.Execute(null);

            // Reset
            _actionObserver.SetIsInStream(false);

            PushFocus = true;
            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.MenuRibbon, Features.Undo));
        }

        // Clearing a page puts the page setup back into the format pane through ResetFormatPane.
        private void HandlePageClearedEvent(PageClearedEvent obj)
        {
            ResetFormatPane();
        }

        // Keeps the width the user dragged the pane to, so OnExpanderExpanded can restore it after
        // a collapse.
        private void OnGridSplitterDragComplete()
        {
            //Store the users last set fixed width.
            _gridLength = GridWidth;
        }

        // Restores the saved pane width and minimum width and shows the splitter. Zoom is adjusted
        // for the pane width only when both zoom scales are exactly 1.0, so a zoom already changed
        // by the user is left alone.
        private void OnExpanderExpanded()
        {
            GridWidth = _gridLength;
            GridMinWidth = 250.0;
            GridSplitterVisibility = Visibility.Visible;

            if (ZoomHandler.ZoomScaleX.Equals(1.0) && ZoomHandler.ZoomScaleY.Equals(1.0))
            {
                ZoomHandler.ZoomWithExpanderCommand.Execute(GridWidth.Value);
            }

            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.MenuRibbon, Features.Expander));
        }

        // Auto width lets the collapsed pane size to its content, and a minimum width of 0 with a
        // hidden splitter removes the drag handle.
        private void OnExpanderCollapsed()
        {
            GridWidth = new GridLength(1, GridUnitType.Auto);
            GridMinWidth = 0;
            GridSplitterVisibility = Visibility.Collapsed;

            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.MenuRibbon, Features.Expander));
        }

        // Sets IsExpanded only when it is false, so a pane that is already open is not touched.
        private void HandlePropertiesExpandedEvent(PropertiesExpandedEvent obj)
        {
            if (!IsExpanded)
            {
                IsExpanded = true;
            }
        }

        // Shows the element's settings view model in the format pane. The title becomes the Format
        // prefix plus the selected content's display name. With no selected content and a null
        // view model, the title falls back to the default name; in any other case the old title
        // stays.
        private void HandleSelectedElementChangedHandler(SelectedElementChanged obj)
        {
            SettingViewModel = obj.ViewModel;
            if (_selectionHandler.SelectedElement != null && _selectionHandler.SelectedElement.Content != null)
            {
                ElementDisplayName = $"{Lang.Format()} {_selectionHandler.SelectedElement.Content.DisplayName}";
            }
            else if (obj.ViewModel == null)
            {
                ElementDisplayName = Lang.DefaultElementDisplayName();
            }
        }

        // Refreshes the page setup pane from the model after the dialog changed it. Does nothing
        // if the pane was never created.
        private void HandlePageSetupChanged(PageSetupChangedFromDialogView ev)
        {
            _pageSetupVmInstance?.UpdateValuesFromModel();
        }

        private void HandleMultiPageElementDataUpdatedEvent(MultiPageDataUpdatedEvent ev)
        {
            UpdateMultiPageElementByInstanceId(ev.Id);
        }

        // Maps an element id to its instance id through the container state and updates that
        // element. Unknown ids are ignored.
        private void UpdateMultiPageElementByElementId(ReportElementId elementId)
        {
            Guid instanceId;
            if (_containerElementState.TryGetInstanceIdFromElementId(elementId, out instanceId))
            {
                UpdateMultiPageElementByInstanceId(instanceId);
            }
        }

        // Rebuilds one multi-page element from its current view state. The element's model record
        // is removed in one transaction, then the element and its children are recreated from the
        // stored settings in a second transaction, which carries a resize event built from the
        // view's position and size. It returns early during an undo/redo stream, during
        // ReloadModel, for an unknown instance id, or when no container view model exists.
        private void UpdateMultiPageElementByInstanceId(Guid instanceId)
        {
            if (_actionObserver.IsInStream)
            {
                return;
            }
            if (_documentIsReloadingFromIntegration)
            {
                return;
            }

            ReportElementId elementId;
            if (_containerElementState.TryGetElementInstanceId(instanceId, out elementId))
            {
                _logger.WriteInfo("Multipage Update Started");

                using (new WaitCursor())
                {
                    // force the element at old position to be removed
                    IContainerElementViewModel containerElementViewModel;
                    // The view model is read before the removal because its X, Y, width and height
                    // feed the resize message that follows.
                    _containerElementState.TryGetElement(elementId, out containerElementViewModel);
                    if (containerElementViewModel == null)
                    {
                        return;
                    }

                    ReportPageId pageId;
                    // The page is found before the removal so that UpdateMultiPageElement
                    // recreates the element on the same page. That page's trailing-page flag is
                    // passed to the removal.
                    _currentReportDocument.ReportDocument.TryGetPageOfElement(elementId, out pageId);
                    var removeMultipageParentTransactionId = new TransactionId();

                    var page = _currentReportDocument.ReportDocument.GetPageById(pageId);
                    _currentReportDocument.ReportDocument.RemoveMultiPageElement(removeMultipageParentTransactionId, elementId, true, page.IsTrailingPage);

                    // Removal and recreation are closed with the mediator as two separate
                    // transactions.
                    _undoRedoMediator.ActionComplete(removeMultipageParentTransactionId);

                    // message for UI update
                    var resizeMultiPageParentMessage = new ElementResizedEvent(_currentReportDocument.ReportDocument.Id,
                        elementId, containerElementViewModel.X, containerElementViewModel.Y,
                        containerElementViewModel.Width, containerElementViewModel.Height);

                    // create new element record and children (multi-page and parent)
                    var updateMultipageParentTransactionId = new TransactionId();

                    // The settings come from the container state, not from the model record that
                    // was just removed.
                    var elementSettingsVo = _containerElementState.GetElementSettingsVo(elementId);

                    _currentReportDocument.ReportDocument.UpdateMultiPageElement(updateMultipageParentTransactionId, pageId, elementSettingsVo, resizeMultiPageParentMessage);

                    _undoRedoMediator.ActionComplete(updateMultipageParentTransactionId);
                    _logger.WriteVerbose("MultiPage Element updated successfully");
                }
            }
        }

        // A selection can become a custom element only if none of its contents is a multi-page
        // element or cloneable content.
        private bool IsValidCustomElement()
        {
            var cloneableContentviewModelFound = _selectionHandler.GetSelectedElements().FirstOrDefault(x => x.Content is IMultipageReportElement || x.Content is ICloneableContent);
            return cloneableContentviewModelFound == null;
        }


        // Null pages and trailing pages cannot be removed through the command.
        private bool CanExecuteRemovePage(IReportFixedPageViewModel arg)
        {
            if (arg == null)
            {
                return false;
            }

            return CanAddOrMoveElement(arg.PageId);
        }

        // Shift is passed to the selection handler inverted: true without Shift, false with it. An
        // empty set of elements also puts page setup into the format pane.
        public void SetSelection(IEnumerable<ISelectableContainerElementViewModel> elements)
        {
            _selectionHandler.SetSelection(elements, !_modifierKeys.IsShiftPressed);

            if (!elements.Any())
            {
                SettingViewModel = _pageSetupVmInstance;
                ElementDisplayName = Lang.PageSetup();
            }
        }

        // Creates a new document model with the multi-page coordinator and gives it a fixed page
        // size and the default margins, each in its own transaction. Neither transaction is passed
        // to the undo mediator.
        private IReportDocumentModel CreateDefaultModel(IReportDocumentService reportDocumentService)
        {
            _logger.WriteVerbose("Creating default document model");

            var documentModel = reportDocumentService.New(_multiPageElementCoordinator);

            documentModel.DebugString = GetDebugStringForReportDocumentModel();

            // Width then height of the default page.
            documentModel.Process(new SetPageSizeCommand(new TransactionId(), documentModel.Id, 793.7007874015748, 1122.51968503937));

            documentModel.Process(new SetPageMarginCommand(new TransactionId(), documentModel.Id,
                DEFAULT_MARGIN_SIDES_DIP,
                DEFAULT_MARGIN_TOPBOTTOM_DIP,
                DEFAULT_MARGIN_SIDES_DIP,
                DEFAULT_MARGIN_TOPBOTTOM_DIP));

            return documentModel;
        }

        private string GetDebugStringForReportDocumentModel()
        {
            return
                "Created by a ReportBuilderViewModel";
        }

        // Shows the flow-area error banner, for the current document only.
        private void HandleIllegalElementMovedToFlowEvent(IllegalElementMovedToFlowEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            ErrorMsg = new ErrorMsgVM(Lang.Error_IllegalElementMovedToFlow());
        }

        // Creates the container view model for an element the model added to the flow, then hands
        // it to the flow coordinator.
        private void HandleNewElementAddedToFlowEvent(NewElementAddedToFlowEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }
            var containerVm = _containerElementState.AddElement(ev.ElementType, ev.ElementId);
            _flowCoordinator.AddElement(containerVm);
        }

        private void HandleFlowElementsReorderedEvent(FlowElementsReorderedEvent ev)
        {
            if (ev.ReportModelId == _currentReportDocument.ReportDocument.Id)
            {
                _flowCoordinator.ReorderElements(ev.ElementsOrder);
            }
        }

        // Rebuilds the view after a reset while keeping the selection. The selected element ids
        // are saved, ReloadModel recreates every container view model, and each saved id that
        // still exists and is selectable is selected again on its new view model. Ids are kept
        // instead of view models because ReloadModel resets the container state.
        private void HandleDocumentResetEvent(DocumentResetEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            var containersToReselect = new HashSet<ReportElementId>();

            foreach (var container in _selectionHandler.GetSelectedElements())
            {
                containersToReselect.Add(container.ElementId);
            }

            ReloadModel();

            foreach (var elementId in containersToReselect)
            {
                IContainerElementViewModel containerVm = null;
                if (_containerElementState.TryGetElement(elementId, out containerVm) && containerVm != null)
                {
                    var selectableVm = containerVm as ISelectableContainerElementViewModel;

                    if (selectableVm != null)
                    {
                        _selectionHandler.SelectElement(selectableVm);
                    }
                }
            }
        }

        // Swaps selections between page editing and template editing. The current selection is
        // saved and cleared, the selection saved at the previous switch is restored, and the saved
        // list is replaced with the one just taken. For example, select A on a page, switch to the
        // template, select B and switch back: A is selected again and B is stored.
        private void HandleEditingPageTemplateSwitchChanged(EditingPageTemplateSwitchChangedNotification msg)
        {
            // ToArray takes a snapshot of the selection before DeselectAll changes it.
            var selectedElements = _selectionHandler.GetSelectedElements().ToArray();

            if (selectedElements.Any())
            {
                _selectionHandler.DeselectAll();
            }

            foreach (var container in _selectionBeforeTemplateEditingSwitch)
            {
                var selectableVm = container as ISelectableContainerElementViewModel;

                if (selectableVm != null)
                {
                    _selectionHandler.SelectElement(selectableVm);
                }
            }

            // Set selection values for template
            _selectionBeforeTemplateEditingSwitch.Clear();
            _selectionBeforeTemplateEditingSwitch.AddRange(selectedElements);
        }

        // Reloads the view and sets PushFocus, but only when the notification names the id of this
        // current document object.
        private void HandleCurrentReportDocumentChanged(CurrentReportDocumentChangedNotification msg)
        {
            _logger.WriteVerbose("HandleCurrentReportDocumentChanged says hello");

            if (msg.CurrentReportDocumentId != _currentReportDocument.Id)
            {
                _logger.WriteVerbose("HandleCurrentReportDocumentChanged says goodbye (1)");
                return;
            }

            ReloadModel();

            PushFocus = true;

            _logger.WriteVerbose("HandleCurrentReportDocumentChanged says goodbye (2)");
        }

        // Clears all view state, then creates page view models for the model pages in order and
        // adds the flow-layout elements in model order. The last page becomes current, or null if
        // the document has no pages. The reload flag blocks multi-page updates during the rebuild;
        // the finally block clears it and then updates every multi-page element, even if the
        // rebuild threw.
        private void ReloadModel()
        {

            _documentIsReloadingFromIntegration = true;

            try
            {
                // Pages are torn down first. Flow, selection, cloneable content and container
                // state are then reset, so no view state refers to the old model.
                _documentPages.Clear();
                _flowCoordinator.Reset();
                _selectionHandler.DeselectAll();
                _cloneableContentCoordinator.Reset();
                _containerElementState.Reset();
                ResetFormatPane();

                _pageTemplateVM.Initialize(_currentReportDocument.ReportDocument.PageTemplate, _currentReportDocument.ReportDocument.Id);

                IReportFixedPageViewModel lastPage = null;

                foreach (var page in _currentReportDocument.ReportDocument.Pages)
                {
                    lastPage = CreateNewPage(page);
                    _documentPages.Add(lastPage);
                }

                foreach (var element in _currentReportDocument.ReportDocument.OrderedFlowLayoutElements)
                {
                    var addedElementVm = _containerElementState.AddElement(element.ElementType, element.Id);
                    _flowCoordinator.AddElement(addedElementVm);
                }

                ResetCurrentPage(lastPage);
            }
            finally
            {
                _documentIsReloadingFromIntegration = false;
                // ToList takes a snapshot of the ids first, because each update removes and
                // recreates model records.
                foreach (ReportElementId id in _currentReportDocument.ReportDocument.GetMultiPageElements().ToList())
                {
                    UpdateMultiPageElementByElementId(id);
                }
            }
        }

        // Resizes every multi-page element that has a container view model, using the view's
        // actual size and the model's position, each in its own transaction that is not passed to
        // the undo mediator. Skipped when the document's page collection is null or an undo/redo
        // stream is running.
        private void ResizeMultiPageElementInternal()
        {
            if (_currentReportDocument.ReportDocument.Pages == null || _actionObserver.IsInStream)
            {
                return;
            }

            foreach (var page in _currentReportDocument.ReportDocument.Pages)
            {
                foreach (var element in page.Elements)
                {
                    IContainerElementViewModel containerElementViewModel;
                    if (_multiPageElementCoordinator.IsMultipageElement(element.ElementType) && _containerElementState.TryGetElement(element.Id, out containerElementViewModel))
                        ResizeMultiPageElementOnUpdate(new TransactionId(), element.Id, containerElementViewModel.ActualWidth, 
                            containerElementViewModel.ActualHeight, element.X, element.Y);
                }
            }
        }
        
        // A width or height that is NaN or 0 falls back to the model's stored size; if the model
        // has none, the value is passed on unchanged. For example, an ActualWidth of NaN with a
        // model width of 300 resizes to width 300.
        private void ResizeMultiPageElementOnUpdate(TransactionId transactionId, ReportElementId newParentId, double oldWidth, double oldHeight, double x, double y)
        {
            var parent = _currentReportDocument.ReportDocument.GetElementById(newParentId);
            if (double.IsNaN(oldWidth) || oldWidth.Equals(0))
            {
                if (parent.Width != null)
                    oldWidth = parent.Width.Value;
            }
            if (double.IsNaN(oldHeight) || oldHeight.Equals(0))
            {
                if (parent.Height != null)
                    oldHeight = parent.Height.Value;
            }

            _currentReportDocument.ReportDocument.ResizeMultipage(transactionId, newParentId, x, y, oldWidth, oldHeight);
        }

        // Shows page setup in the format pane. The view model is the instance created by
        // SetPageSettingsToFormatPane, or null if that has not run yet.
        private void ResetFormatPane()
        {
            SettingViewModel = _pageSetupVmInstance;
            ElementDisplayName = Lang.PageSetup();
        }

        // Creates a fresh page setup view model in auto-save mode and shows it. This is the only
        // place it is created; ResetFormatPane and SetSelection reuse it.
        private void SetPageSettingsToFormatPane()
        {
            _pageSetupVmInstance = _pageSetupVmFactory.CreateInstance();
            _pageSetupVmInstance.AutoSaveMode = true;
            SettingViewModel = _pageSetupVmInstance;
            ElementDisplayName = Lang.PageSetup();
        }

        // The IPageProvider members return the same live read-only collections as the
        // corresponding properties.
        public ReadOnlyObservableCollection<IReportFixedPageViewModel> GetAllPages()
        {
            return Pages;
        }

        public ReadOnlyObservableCollection<IOverflowPageVM> GetOverflowPages()
        {
            return OverflowPages;
        }

        public ReadOnlyObservableCollection<IOverflowPageVM> GetTailOverflowPages()
        {
            return TailOverflowPages;
        }

        private void ExecuteDeselectAllElementsCommand()
        {
            _selectionHandler.DeselectAll();
        }

        // Replaces the selection with every selectable element of the active editing mode. On
        // pages, it takes the elements of every page plus every flow element, and page elements
        // pass through AddToSelectionList. In template editing, it takes only the template
        // elements of the first page showing the template, and selects nothing if no page shows
        // it.
        private void ExecuteSelectAllElementsCommand()
        {
            var selectAll = new List<ISelectableContainerElementViewModel>();

            if (!_editingTemplateSwitch.IsEditingPageTemplate)
            {
                //add all elements from all pages page
                foreach (var page in Pages)
                {
                    foreach (var element in page.PageElements
                        .OfType<ISelectableContainerElementViewModel>())
                    {
                        AddToSelectionList(element, selectAll);
                    }
                }

                //add all flow elements from all pages
                foreach (var element in _flowCoordinator.GetAllElementsInFlow()
                    .OfType<ISelectableContainerElementViewModel>())
                {
                    selectAll.Add(element);
                }
            }
            else
            {
                var currentPage = Pages.FirstOrDefault(x => x.ShowReportPageTemplate);

                if (currentPage != null)
                {
                    foreach (var element in currentPage.PageTemplate.PageElements
                        .OfType<ISelectableContainerElementViewModel>())
                    {
                        AddToSelectionList(element, selectAll);
                    }
                }
            }
            
            _selectionHandler.SetSelection(selectAll, true);
        }

        // Content that is a multi-page element is added only if the document reports its id as a
        // multi-page element; all other content is always added.
        private void AddToSelectionList(ISelectableContainerElementViewModel item, List<ISelectableContainerElementViewModel> selectAll)
        {
            if (item.Content is IMultipageReportElement)
            {
                if (_currentReportDocument.ReportDocument.IsMultiPageElement(item.ElementId))
                {
                    selectAll.Add(item);
                }
            }
            else
            {
                selectAll.Add(item);
            }
        }

        // Multi-page elements may always move. Any other element is refused when its target page
        // is a trailing page.
        private bool CanParentMoveOnTrailingPage(MoveContainerArgs elementArgs)
        {
            if (_currentReportDocument.ReportDocument.IsMultiPageElement(elementArgs.ContainerViewModel.ElementId))
            {
                return true;
            }
            return CanAddOrMoveElement(elementArgs.ReportFixedPageViewModel.PageId);
        }

        // Applies a drag as one transaction. Every page move is checked first, so one
        // non-multi-page element headed for a trailing page aborts everything with an error before
        // any change. Each container is then moved once, and multi-page elements also move their
        // children. Finally, containers dropped into layout elements are moved into them, stopping
        // at the first tail element with an error, and the transaction is closed.
        public void MoveContainers(IEnumerable<MoveContainerArgs> moveContainerArgs, IEnumerable<MoveContainerIntoLayoutArgs> moveContainerIntoLayoutArgs)
        {
            foreach (MoveContainerArgs pageArgs in moveContainerArgs)
            {
                // Args without a target page view model skip this check.
                if (pageArgs.ReportFixedPageViewModel != null && !CanParentMoveOnTrailingPage(pageArgs))
                {
                    ErrorMsg = new ErrorMsgVM(Lang.Error_ElementAddedOrMovedToTrailingPage());
                    return;
                }
            }
            
            var visitedContainers = new HashSet<IContainerElementViewModel>();

            var moveTransactionId = new TransactionId();

            foreach (var container in moveContainerArgs)
            {
                // HashSet.Add returns false for a container already handled, so a container listed
                // twice is moved only once.
                if (visitedContainers.Add(container.ContainerViewModel))
                {
                    var newPoint = new Point(container.NewX, container.NewY);
                    var updateHeight = container.ContainerViewModel.ActualHeight;
                    var updateWidth = container.ContainerViewModel.ActualWidth;
                    // Vertical distance the parent moves, passed on so multi-page children shift
                    // by the same amount. For example, a move from Y 100 to Y 140 gives 40.
                    var parentOffset = newPoint.Y - container.ContainerViewModel.Y;

                    // In template editing, a move onto a page targets the page template id instead
                    // of the page where the drop landed.
                    if (_editingTemplateSwitch.IsEditingPageTemplate)
                    {
                        if (!container.IsMoveToPage)
                        {
                            _currentReportDocument.ReportDocument.MoveElement(
                                moveTransactionId,
                                container.ContainerViewModel.ElementId,
                                newPoint.X,
                                newPoint.Y,
                                updateHeight,
                                updateWidth);
                        }
                        else
                        {
                            _currentReportDocument.ReportDocument.MoveElement(
                               moveTransactionId,
                               container.ContainerViewModel.ElementId,
                               _currentReportDocument.ReportDocument.PageTemplate.Id,
                               newPoint.X,
                               newPoint.Y,
                               updateHeight,
                               updateWidth);
                        }

                        if (_currentReportDocument.ReportDocument.IsMultiPageElement(container.ContainerViewModel.ElementId))
                        {
                            _currentReportDocument.ReportDocument.MoveMultiPageChildren(
                                moveTransactionId,
                                container.ContainerViewModel.ElementId,
                                container.ReportFixedPageViewModel.PageId,
                                newPoint.X,
                                parentOffset);
                        }

                    }
                    else
                    {
                        // Outside template editing, IsMoveToPage moves the element onto the drop
                        // page's id; otherwise the overload without a page id is used.
                        if (!container.IsMoveToPage)
                        {
                            _currentReportDocument.ReportDocument.MoveElement(
                               moveTransactionId,
                               container.ContainerViewModel.ElementId,
                               newPoint.X,
                               newPoint.Y,
                               updateHeight,
                               updateWidth);
                        }
                        else
                        {
                            _currentReportDocument.ReportDocument.MoveElement(
                              moveTransactionId,
                              container.ContainerViewModel.ElementId,
                              container.ReportFixedPageViewModel.PageId,
                              newPoint.X,
                              newPoint.Y,
                              updateHeight,
                              updateWidth);
                        }

                        if (_currentReportDocument.ReportDocument.IsMultiPageElement(container.ContainerViewModel.ElementId))
                        {
                            _currentReportDocument.ReportDocument.MoveMultiPageChildren(
                                moveTransactionId,
                                container.ContainerViewModel.ElementId,
                                container.ReportFixedPageViewModel.PageId,
                                newPoint.X,
                                parentOffset);
                        }
                    }
                }
            }

            // Moves into layout elements share the same transaction as the page moves.
            foreach (var container in moveContainerIntoLayoutArgs)
            {
                if (_elementIdentifier.IsTailElement(container.ContainerViewModel))
                {
                    ErrorMsg = new ErrorMsgVM(Lang.ErrorMsg_CommentField());
                    break;
                }
                _currentReportDocument.ReportDocument.MoveElementToLayoutElement(
                  moveTransactionId,
                  container.ContainerViewModel.ElementId,
                  container.LayoutContainer.ElementId);
            }
            
            // Closed even when no layout move happened, because the page moves share this
            // transaction.
            _undoRedoMediator.ActionComplete(moveTransactionId);
        }


        // Returns false only for a page found among the model's pages that is a trailing page. Ids
        // that are not among the model's pages pass.
        private bool CanAddOrMoveElement(ReportPageId pageId)
        {
            //This is to avoid moving element to trailing page
            var pageModel = _currentReportDocument.ReportDocument.Pages.FirstOrDefault(x => x.Id == pageId);
            return !(pageModel != null && pageModel.IsTrailingPage);
        }

        // Adds the existing container view model to the flow when the model moved its element
        // there. Unknown ids are ignored.
        private void HandleElementMovedIntoFlowEvent(ElementMovedToFlowEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }
            IContainerElementViewModel containerVm;
            if (_containerElementState.TryGetElement(ev.ElementId, out containerVm))
            {
                _flowCoordinator.AddElement(containerVm);
            }
        }

        // Takes the element out of the flow when the model moved it onto a page. Its container
        // view model is not touched here.
        private void HandleElementMovedIntoPageEvent(ElementMovedToPageEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }
            if (_flowCoordinator.IsElementInFlow(ev.ElementId))
            {
                _flowCoordinator.RemoveElement(ev.ElementId);
            }
        }

        // Selects the pasted elements that have selectable container view models, replacing the
        // current selection. If none qualify, the selection is left as it is.
        private void HandleElementsPastedEvent(ElementsPastedEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            var selectedContainers = new List<ISelectableContainerElementViewModel>();

            foreach (var elementId in ev.PastedElements)
            {
                IContainerElementViewModel containerVm;
                if (_containerElementState.TryGetElement(elementId, out containerVm))
                {
                    var selectable = containerVm as ISelectableContainerElementViewModel;

                    if (selectable != null)
                    {
                        selectedContainers.Add(selectable);
                    }
                }
            }

            if (selectedContainers.Any())
            {
                _selectionHandler.SetSelection(selectedContainers, true);
            }
        }

        // Drops the container view model only when the element was in the flow. Elements removed
        // from pages are not removed from the container state here.
        private void HandleElementRemovedEvent(ElementRemovedEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            if (_flowCoordinator.RemoveElement(ev.ElementId))
            {
                _containerElementState.RemoveElement(ev.ElementId);
            }
        }

        // Chooses the target of an add or paste. In template editing, the target is the page
        // template, but only if the current page shows it; otherwise the given error is shown
        // (when it is not null) and false is returned. Outside template editing, the given page is
        // the target, and a null page returns false without a message.
        private bool TryGetTargetPage(out ReportPageId targetPageId, IReportFixedPageViewModel lookAtPage, string errorMsg)
        {
            if (_editingTemplateSwitch.IsEditingPageTemplate)
            {
                if (CurrentPage.ShowReportPageTemplate)
                {
                    targetPageId = _currentReportDocument.ReportDocument.PageTemplate.Id;
                    return true;
                }
                else
                {
                    if (errorMsg != null)
                    {
                        ErrorMsg = new ErrorMsgVM(errorMsg);
                    }
                    targetPageId = null;
                    return false;
                }
            }
            else if (lookAtPage != null)
            {
                targetPageId = lookAtPage.PageId;
                return true;
            }
            else
            {
                targetPageId = null;
                return false;
            }
        }

        // Adds an element from a definition to the flow area. Custom definitions are loaded
        // through the custom element handler at 0,0 with no page. Multi-page and cloneable types
        // are refused with an error. Other types are added only if their settings can be prepared.
        // Each path closes its transaction only when the change succeeded.
        public void AddElementToFlow(ReportElementDefinition def)
        {
            //If definition type is custom then load custom definition
            if (def.ElementType == "JalvetroReportBuilder.ElementDefinitions.Custom")
            {
                var transactionId = new TransactionId();
                var customElementId = def.DefaultSettings.GetStringSetting("CUSTOMELEMENTID");
                if (_customElementHandler.TryLoadElement(customElementId, transactionId, null, 0.0, 0.0, true))
                {
                    _undoRedoMediator.ActionComplete(transactionId);
                }

                return;
            }
            if (_multiPageElementCoordinator.IsMultipageElement(def.ElementType))
            {
                ErrorMsg = new ErrorMsgVM(Lang.Error_IllegalElementMovedToFlow());
                return;
            }

            if (_elementIdentifier.IsCloneableContent(def.ElementType))
            {
                ErrorMsg = new ErrorMsgVM(Lang.ErrorMsg_CommentField());
                return;
            }

            ReportElementSettingsVO elementSettings;
            if (_reportElementProvider.PrepareReportElementSettings(def, out elementSettings))
            {
                var transactionId = new TransactionId();
                var elementType = def.ElementType;

                _currentReportDocument.ReportDocument.AddNewElementToFlow(transactionId, elementType, elementSettings);

                _undoRedoMediator.ActionComplete(transactionId);
            }
        }

        // Adds a dropped definition at x and y. The checks run in this order: types not allowed
        // while editing the template, then a trailing target page, then the target chosen by
        // TryGetTargetPage. Custom definitions go through AddNewCustomElement and all others
        // through AddInternal.
        public void AddElement(ReportElementDefinition def, ReportPageId pageId, double x, double y)
        {
            if (!CanAddThisElementToHeaderFooter(def))
            {
                return;
            }

            // Null when pageId is not one of the view's pages; outside template editing,
            // TryGetTargetPage then returns false.
            var pageFound = Pages.FirstOrDefault(p => p.PageId == pageId);

            if (!CanAddOrMoveElement(pageId))
            {
                ErrorMsg = new ErrorMsgVM(Lang.Error_ElementAddedOrMovedToTrailingPage());
                return;
            }

            ReportPageId targetPageId;
            if (TryGetTargetPage(out targetPageId, pageFound, Lang.Error_IllegalElementAddToHeaderFooter1stPage()))
            {
                if (def.ElementType == "JalvetroReportBuilder.ElementDefinitions.Custom")
                {
                    AddNewCustomElement(def, x, y, targetPageId);
                }
                else
                {
                    AddInternal(def, x, y, targetPageId);
                }
            }
        }

        // Restricts only template editing: flow area, multi-page and cloneable content types are
        // refused there with an error. Everything is allowed outside template editing.
        private bool CanAddThisElementToHeaderFooter(ReportElementDefinition def)
        {
            if (_editingTemplateSwitch.IsEditingPageTemplate)
            {
                if (def.ElementType == "JalvetroReportBuilder.ElementDefinitions.FlowAreaElement"
                    || _multiPageElementCoordinator.IsMultipageElement(def.ElementType)
                    || _elementIdentifier.IsCloneableContent(def.ElementType))
                {
                    ErrorMsg = new ErrorMsgVM(Lang.ErrorMsg_FooterElement());
                    return false;
                }
            }

            return true;
        }

        // Loads the saved custom element onto the target page at x,y. On success, the new group is
        // selected before the transaction is closed.
        private void AddNewCustomElement(ReportElementDefinition def, double x, double y, ReportPageId targetPageId)
        {
            var transactionId = new TransactionId();
            var customElementId = def.DefaultSettings.GetStringSetting("CUSTOMELEMENTID");
            if (_customElementHandler.TryLoadElement(customElementId, transactionId, targetPageId, x, y))
            {
                SetSelectionOnGroupElement();
                _undoRedoMediator.ActionComplete(transactionId);
            }
        }

        /// <summary>
        /// Sets selection on the last added group element for favourites and toolbox
        /// </summary>
        private void SetSelectionOnGroupElement()
        {
            var lastAddedGroupElemenViewModel = CurrentPage.PageElements.LastOrDefault(x1 => x1.Content is IGroupElement);
            IContainerElementViewModel containerVm;
            if (lastAddedGroupElemenViewModel != null && _containerElementState.TryGetElement(lastAddedGroupElemenViewModel.ElementId, out containerVm))
            {
                _selectionHandler.DeselectAll();

                //marks all group element children as custom so that user cannot be edit them
                var modelVm = _currentReportDocument.ReportDocument.GetElementById(lastAddedGroupElemenViewModel.ElementId);
                foreach (var model in modelVm.Elements)
                {
                    IContainerElementViewModel child;
                    if (_containerElementState.TryGetElement(model.Id, out child))
                    {
                        child.SetCustomChild(true);
                    }
                }

                var selectableVm = (ISelectableContainerElementViewModel)containerVm;
                _selectionHandler.SelectElement(selectableVm);
                selectableVm.Select();
            }
        }

        // Prepares the settings from the definition. If that fails, nothing is added and no
        // transaction is closed.
        private void AddInternal(ReportElementDefinition elementDefinition, double x, double y, ReportPageId pageToAddTo)
        {
            ReportElementSettingsVO elementSettings;
            if (_reportElementProvider.PrepareReportElementSettings(elementDefinition, out elementSettings))
            {
                //Create element from definition
                var transactionId = new TransactionId();
                var elementType = elementDefinition.ElementType;

                _currentReportDocument.ReportDocument.AddNewElement(transactionId, pageToAddTo, elementType, x, y,
                    elementSettings);

                _undoRedoMediator.ActionComplete(transactionId);

                _logger.WriteVerbose($"Element of type '{elementType}' added on page successfully");
            }
        }

        // Adds the chosen definition without a drop point. A null definition is ignored, and the
        // target and trailing-page checks are the same as for a drop. Custom elements load at 0,0;
        // other elements are placed at x 0 and y CurrentPageTopVisibleCutoff.
        private void ExecuteQuickAddCommand(ReportElementDefinition elementDefinition)
        {
            if (elementDefinition != null)
            {
                ReportPageId targetPageId;
                if (!TryGetTargetPage(out targetPageId, CurrentPage, Lang.Error_IllegalElementAddToHeaderFooter1stPage()))
                {
                    return;
                }

                if (!CanAddOrMoveElement(targetPageId))
                {
                    ErrorMsg = new ErrorMsgVM(Lang.Error_ElementAddedOrMovedToTrailingPage());
                    return;
                }

                var transactionId = new TransactionId();
                if (elementDefinition.ElementType == "JalvetroReportBuilder.ElementDefinitions.Custom")
                {
                    // Loaded at the page origin, where a saved custom element's position was reset to.
                    if (_customElementHandler.TryLoadElement(elementDefinition.DefaultSettings.GetStringSetting("CUSTOMELEMENTID"), transactionId, targetPageId, 0, 0))
                    {
                        _undoRedoMediator.ActionComplete(transactionId);
                    }
                }
                else
                {
                    AddInternal(elementDefinition, 0, CurrentPageTopVisibleCutoff, targetPageId);
                }
            }
        }

        // Creates a page view model from the factory and binds it to the page model and the
        // current document's id.
        private IReportFixedPageViewModel CreateNewPage(IReportPageModel pageModel)
        {
            var page = _reportFixedPageViewModelFactory.CreateInstance();
            page.Initialize(pageModel, _currentReportDocument.ReportDocument.Id);

            return page;
        }

        // Sends AddPageCommand with a fresh page id inside a transaction, then tracks the feature.
        // The view gains the page when HandlePageAddedEvent handles the resulting event.
        private void ExecuteAddPage()
        {
            var transactionId = new TransactionId();
            _messenger.Send(new AddPageCommand(transactionId, _currentReportDocument.ReportDocument.Id, new ReportPageId()));
            _undoRedoMediator.ActionComplete(transactionId);

            _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Toolbox, Features.AddPage));
        }

        // Appends a view model for the added page and makes it current. PageCollection throws if
        // that page id already has a view model.
        public void HandlePageAddedEvent(PageAddedEvent ev)
        {
            _logger.WriteVerbose("Entering in Page added event handler.");
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            var pageModel = _currentReportDocument.ReportDocument.GetPageById(ev.PageId);
            var newPage = CreateNewPage(pageModel);
            _documentPages.Add(newPage);
            ResetCurrentPage(newPage);
            _logger.WriteVerbose("Exiting Page added event handler.");
        }

        // Inserts the new page after the page given by PreviousPageId and makes it current; see
        // PageCollection.Insert for the index rules.
        public void HandlePageInsertedEvent(PageInsertedEvent ev)
        {
            _logger.WriteVerbose("Entering in Page Inserted event handler.");
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            var newPage = CreateNewPage(_currentReportDocument.ReportDocument.GetPageById(ev.PageId));
            _documentPages.Insert(ev.PreviousPageId, newPage);
            ResetCurrentPage(newPage);
            _logger.WriteVerbose("Exiting Page Inserted event handler.");
        }

        // Asks for confirmation, then clears or removes the page in one transaction. When the view
        // has one page, or the model has one non-trailing page, the page and its page template are
        // cleared instead of removed. Multi-page elements on the page are removed first in both
        // cases, and the tracked feature follows the action taken.
        private void ExecuteRemovePage(IReportFixedPageViewModel fixedPageViewModel)
        {
            var removalFeature = Features.RemovePage;

            var pageId = fixedPageViewModel.PageId;

            // Counted before the dialog. Trailing pages do not count, so a document with one
            // normal page plus trailing pages is cleared, not shrunk.
            var nonTrailingPages =
                _currentReportDocument.ReportDocument.Pages.Where(p => !p.IsTrailingPage).ToList();

            string title;
            string description;

            if (Pages.Count == 1 || nonTrailingPages.Count == 1)
            {
                title = Lang.Prompt_ClearPage_Title();
                description = Lang.Prompt_ClearPage_Description();
                removalFeature = Features.ClearPage;
            }
            else
            {
                title = Lang.Prompt_RemovePage_Title();
                description = Lang.Prompt_RemovePage_Description();
            }

            if (_dialogService.ShowMessageBox(title, description, JalvetroMessageBoxButtons.YesNo) ==
                JalvetroMessageBoxResult.Yes)
            {
                var transactionId = new TransactionId();

                RemoveTrailingPagesIfPresent(pageId, transactionId);

                if (Pages.Count == 1 || nonTrailingPages.Count == 1)
                {
                    _messenger.Send<ClearPageCommand>(new ClearPageCommand(transactionId,
                        _currentReportDocument.ReportDocument.Id, pageId));
                     _messenger.Send<ClearPageCommand>(new ClearPageCommand(transactionId,
                        _currentReportDocument.ReportDocument.Id, fixedPageViewModel.PageTemplate.PageId));
                }
                else
                {
                    _messenger.Send(new RemovePageCommand(transactionId,
                        _currentReportDocument.ReportDocument.Id, pageId));
                }

                _undoRedoMediator.ActionComplete(transactionId);

                _tracker.TrackFeature(FeatureHelper.GetFeature(FeatureCategory.Toolbox, removalFeature.ToString()));
            }
        }

        // Removes every multi-page element on the page's view model within the given transaction.
        // The ids are collected first and removed afterwards, so the page's element list is not
        // changed while it is being read.
        private void RemoveTrailingPagesIfPresent(ReportPageId pageId,
            TransactionId transactionId)
        {
            var multiPageElementIdsOnTheCurrentPage = new List<ReportElementId>();
            var currentPageObj =
                Pages.FirstOrDefault(p => p.PageId == pageId);
            if (currentPageObj != null)
            {
                foreach (var pageElement in currentPageObj.PageElements)
                {
                    if (_currentReportDocument.ReportDocument.IsMultiPageElement(pageElement.ElementId))
                        multiPageElementIdsOnTheCurrentPage.Add(pageElement.ElementId);
                }
                foreach (var multiPageElementId in multiPageElementIdsOnTheCurrentPage)
                {
                    _currentReportDocument.ReportDocument.RemoveElement(transactionId, multiPageElementId);
                }
            }
        }

        // Removes the view model of a page the model removed. Unknown page ids are ignored.
        private void HandlePageRemovedEvent(PageRemovedEvent ev)
        {
            if (ev.ReportModelId != _currentReportDocument.ReportDocument.Id)
            {
                return;
            }

            var pageFound = _documentPages.GetPageById(ev.PageId);

            if (pageFound == null)
            {
                return;
            }

            // The current page is moved to the first remaining page before removal. If no other
            // page remains, CurrentPage becomes null.
            if (CurrentPage == pageFound)
            {
                ResetCurrentPage(_documentPages.Collection.FirstOrDefault(p => p != pageFound));
            }

            _documentPages.Remove(pageFound);
        }

        // Takes a snapshot of the selection and clears it before removal, so no removed element
        // stays selected. All elements are removed in one transaction, then the format pane is
        // reset and an empty selection is announced.
        private void ExecuteRemoveSelectedElements()
        {
            var selected = _selectionHandler.GetSelectedElements().ToList();
            _selectionHandler.DeselectAll();

            var transactionId = new TransactionId();

            foreach (var element in selected)
            {
                _currentReportDocument.ReportDocument.RemoveElement(transactionId, element.ElementId);
            }

            ResetFormatPane();

            _undoRedoMediator.ActionComplete(transactionId);
            _messenger.Send(new SelectedElementChanged(null));
        }

        // Starts in-place editing of the primary selected element, but only if it reports itself
        // as editable.
        private void ExecuteEditSelectedElement()
        {
            var selected = _selectionHandler.SelectedElement;

            if (selected != null && selected.IsEditable)
            {
                selected.BeginEdit();
            }
        }

        // Moves the whole selection up. With Alt held, the step is -1. Otherwise the offset runs
        // from the primary selected element's page Y to the snap position above it and is applied
        // to every selected element. For example, at Y 37 with SnapUp(37) returning 30, every
        // element moves by -7.
        private void ExecuteNudgeUpCommand()
        {
            var moveElementArgs = _selectionHandler.GetSelectedElements().ToList();
            if (moveElementArgs.Any() && _selectionHandler.SelectedElement != null)
            {
                double offset = 0.0;

                if (!IsSnapping)
                {
                    offset = -1.0;
                }
                else
                {
                    var currentPagePoint = GetActualCoordinates(_selectionHandler.SelectedElement);
                    var currentPagePointY = currentPagePoint.Y;
                    offset = _snapService.SnapUp(currentPagePointY) - currentPagePointY;
                }

                OffsetElements(moveElementArgs, 0.0, offset);
            }
        }

        // Mirrors the up command: +1 with Alt held, otherwise SnapDown of the primary element's
        // page Y minus that Y.
        private void ExecuteNudgeDownCommand()
        {
            var moveElementArgs = _selectionHandler.GetSelectedElements().ToList();
            if (moveElementArgs.Any() && _selectionHandler.SelectedElement != null)
            {
                double offset = 0.0;

                if (!IsSnapping)
                {
                    offset = 1.0;
                }
                else
                {
                    var currentPagePoint = GetActualCoordinates(_selectionHandler.SelectedElement);
                    var currentPagePointY = currentPagePoint.Y;
                    offset = _snapService.SnapDown(currentPagePointY) - currentPagePointY;
                }

                OffsetElements(moveElementArgs, 0.0, offset);
            }
        }

        // Horizontal version of the up command: -1 with Alt held, otherwise SnapLeft of the
        // primary element's page X minus that X.
        private void ExecuteNudgeLeftCommand()
        {
            var moveElementArgs = _selectionHandler.GetSelectedElements().ToList();
            if (moveElementArgs.Any() && _selectionHandler.SelectedElement != null)
            {
                double offset = 0.0;

                if (!IsSnapping)
                {
                    offset = -1.0;
                }
                else
                {
                    var curentPagePoint = GetActualCoordinates(_selectionHandler.SelectedElement);
                    var currentPagePointX = curentPagePoint.X;
                    offset = _snapService.SnapLeft(currentPagePointX) - currentPagePointX;
                }

                OffsetElements(moveElementArgs, offset, 0.0);
            }
        }

        // Horizontal version of the down command: +1 with Alt held, otherwise SnapRight of the
        // primary element's page X minus that X.
        private void ExecuteNudgeRightCommand()
        {
            var moveElementArgs = _selectionHandler.GetSelectedElements().ToList();
            if (moveElementArgs.Any() && _selectionHandler.SelectedElement != null)
            {
                double offset = 0.0;

                if (!IsSnapping)
                {
                    offset = 1.0;
                }
                else
                {
                    var currentPagePoint = GetActualCoordinates(_selectionHandler.SelectedElement);

                    var currentPagePointX = currentPagePoint.X;
                    offset = _snapService.SnapRight(currentPagePointX) - currentPagePointX;
                }

                OffsetElements(moveElementArgs, offset, 0.0);
            }
        }

        // Uses the element's page coordinates from the model when they can be resolved, otherwise
        // the view model's own X and Y.
        private Point GetActualCoordinates(IContainerElementViewModel element)
        {
            Point point;
            if (!_currentReportDocument.ReportDocument.TryGetElementPageCoordinates(element.ElementId, out point))
            {
                point = new Point(element.X, element.Y);
            }

            return point;
        }

        // Sends the selected ids to the clipboard handler and remembers the current page with a
        // paste count of 1, so the first paste onto this page is shifted by 15.
        private void ExecuteCopyCommand()
        {
            _pasteCount = 1;
            _pageIdCopiedFrom = CurrentPage.PageId;
            var selectedElements = _selectionHandler.GetSelectedElements().Select(x => x.ElementId).ToList();
            _copyPasteHandler.CopyToClipboard(selectedElements);
        }
        // Copy and cut are enabled only while something is selected.
        private bool CanExecuteCutCopyCommand()
        {
            if (_selectionHandler.GetSelectedElements().Any())
            {
                return true;
            }

            return false;
        }
        // Sets the same paste state as copy, then removes the copied elements in one transaction.
        // The selection is cleared before copying and removing. An empty selection changes only
        // the paste state.
        private void ExecuteCutCommand()
        {
            _pasteCount = 1;
            _pageIdCopiedFrom = CurrentPage.PageId;
            var selectedElementIds = _selectionHandler.GetSelectedElements().Select(x => x.ElementId).ToList();

            if (selectedElementIds.Count > 0)
            {
                _selectionHandler.DeselectAll();
                _copyPasteHandler.CopyToClipboard(selectedElementIds);

                var transactionId = new TransactionId();
                foreach (var element in selectedElementIds)
                {
                    _currentReportDocument.ReportDocument.RemoveElement(transactionId, element);
                }

                _undoRedoMediator.ActionComplete(transactionId);

                _messenger.Send(new SelectedElementChanged(null));
            }
        }
        // Pastes clipboard content onto the target page in one transaction. After the target
        // checks, the handler fills a payload per page. Pasting onto the page copied from shifts
        // each element by the paste count times 15. Multi-page elements are created here, resized
        // to any stored size, and taken out of the payload; the handler pastes the rest. An
        // unreadable payload shows a version message box.
        private void ExecutePasteCommand()
        {
            ReportPageId targetPageId;
            if (!TryGetTargetPage(out targetPageId, CurrentPage, Lang.Error_IllegalElementPastedToHeaderFooter1stPage()))
            {
                return;
            }

            if (!CanAddOrMoveElement(targetPageId))
            {
                ErrorMsg = new ErrorMsgVM(Lang.Error_ElementAddedOrMovedToTrailingPage());
                return;
            }

            TransactionId transactionId = new TransactionId();
            ModelPayload modelPayload;
            if (_copyPasteHandler.GetElementsToPasteFromClipboard(targetPageId, transactionId, out modelPayload))
            {
                for (int i = 0; i < modelPayload.ElementsInPages.Count; i++)
                {
                    List<ElementDescriptor> elementList = modelPayload.ElementsInPages[i];

                    // The loop runs backwards because multi-page entries are removed by index;
                    // going forward would skip the entry after each removal.
                    for (int j = elementList.Count - 1; j >= 0; j--)
                    {
                        var elementDescriptor = elementList[j];
                        // The shift grows with each paste: with _pasteCount at 2, an element
                        // stored at X 100 lands at X 130.
                        if (_pageIdCopiedFrom != null && _pageIdCopiedFrom.StringId.Equals(targetPageId.StringId))
                        {
                            elementDescriptor.SetLocation(elementDescriptor.X + _pasteCount * COPY_PASTE_ELEMENT_MARGIN,
                                elementDescriptor.Y + _pasteCount * COPY_PASTE_ELEMENT_MARGIN);
                        }

                        if (elementDescriptor.IsMultiPageElement)
                        {
                            var parentElementId = new ReportElementId();
                            // The id returned by the model replaces the fresh one passed in and is
                            // used for the resize.
                            parentElementId = _currentReportDocument.ReportDocument.AddMultiPageParentElement(transactionId, parentElementId,
                                targetPageId, elementDescriptor.ElementType,
                                elementDescriptor.X, elementDescriptor.Y,
                                elementDescriptor.Settings);


                            double? newWidth = null;
                            double? newheight = null;

                            if (elementDescriptor.Width.HasValue)
                            {
                                newWidth = elementDescriptor.Width.Value;
                            }
                            if (elementDescriptor.Height.HasValue)
                            {
                                newheight = elementDescriptor.Height.Value;
                            }

                            // The resize runs only when at least one stored dimension exists; a
                            // missing dimension is passed as null.
                            if (newWidth.HasValue || newheight.HasValue)
                            {
                                _currentReportDocument.ReportDocument.ResizeMultipage(transactionId, parentElementId,
                                    elementDescriptor.X, elementDescriptor.Y, newWidth, newheight);
                            }

                            elementList.RemoveAt(j);
                        }
                    }
                }

                // Raised only after pastes onto the source page, so repeated pastes there step
                // further out instead of stacking on one spot.
                if (targetPageId != null && _pageIdCopiedFrom != null && _pageIdCopiedFrom.StringId.Equals(targetPageId.StringId))
                {
                    _pasteCount++;
                }

                // Closed only if the handler reports a successful paste; the multi-page elements
                // created above share this transaction.
                if (_copyPasteHandler.PasteFromClipboard(targetPageId, transactionId, modelPayload))
                {
                    _undoRedoMediator.ActionComplete(transactionId);
                }
            }
            else
            {
                _dialogService.ShowMessageBox("Cannot Paste", "Could not paste elements. Data in clipboard is from a different version of the application.");
            }
        }

        // Moves each element by the offsets in one transaction, keeping its actual size.
        // Multi-page elements also move their children on CurrentPage, with the new X and the
        // vertical offset.
        private void OffsetElements(List<IContainerElementViewModel> selection, double xOffset, double yOffset)
        {
            var transactionId = new TransactionId();
            foreach (var container in selection)
            {
                var newX = container.X + xOffset;
                _currentReportDocument.ReportDocument.MoveElement(
                    transactionId,
                    container.ElementId,
                    container.X + xOffset,
                    container.Y + yOffset,
                    container.ActualHeight,
                    container.ActualWidth);

                if (_currentReportDocument.ReportDocument.IsMultiPageElement(container.ElementId))
                {
                    _currentReportDocument.ReportDocument.MoveMultiPageChildren(transactionId, container.ElementId,
                        CurrentPage.PageId, newX, yOffset);
                }
            }

            _undoRedoMediator.ActionComplete(transactionId);
        }

        // Every change of current page also resets the top cutoff used by quick add to 0.
        private void ResetCurrentPage(IReportFixedPageViewModel fixedPage)
        {
            CurrentPage = fixedPage;
            CurrentPageTopVisibleCutoff = 0;
        }

        // Wraps the mutable page list behind a read-only view and keeps page ids unique; Add and
        // Insert both throw InvalidOperationException on a duplicate id.
        private class PageCollection
        {
            private readonly ObservableCollection<IReportFixedPageViewModel> _documentPages;

            public PageCollection()
            {
                _documentPages = new ObservableCollection<IReportFixedPageViewModel>();
                Collection = new ReadOnlyObservableCollection<IReportFixedPageViewModel>(_documentPages);
            }

            public ReadOnlyObservableCollection<IReportFixedPageViewModel> Collection { get; private set; }

            public void Add(IReportFixedPageViewModel page)
            {
                if (_documentPages.Any(x => x.PageId == page.PageId))
                {
                    throw new InvalidOperationException("Id already exists: " + page.PageId);
                }

                _documentPages.Add(page);
            }

            /// <summary>
            /// Places the page right after the page with insertAfterPageId, so after the page at
            /// index 2 it goes to index 3. If that page is not found, the new page goes first, at
            /// index 0.
            /// </summary>
            public void Insert(ReportPageId insertAfterPageId, IReportFixedPageViewModel page)
            {
                if (_documentPages.Any(x => x.PageId == page.PageId))
                {
                    throw new InvalidOperationException("Id already exists: " + page.PageId);
                }

                var index = 0;

                var insertAfterPage = GetPageById(insertAfterPageId);
                if (insertAfterPage != null)
                {   
                    index = _documentPages.IndexOf(insertAfterPage);
                    if (_documentPages.Count > 0)
                    {
                        index += 1;
                    }
                }

                _documentPages.Insert(index, page);
            }

            public void Remove(IReportFixedPageViewModel page)
            {
                _documentPages.Remove(page);
            }

            public IReportFixedPageViewModel GetPageById(ReportPageId pageId)
            {
                return _documentPages.FirstOrDefault(x => x.PageId == pageId);
            }

            /// <summary>
            /// Tears down every page before emptying the list.
            /// </summary>
            public void Clear()
            {
                foreach (var page in _documentPages)
                {
                    page.Teardown();
                }

                _documentPages.Clear();
            }
        }

        // Each method reads its key from this class's resource manager and throws
        // InvalidOperationException when the key is missing, so a missing text fails where it is
        // used instead of showing null.
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm =
                new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.ReportBuilderViewModel",
                    typeof(ReportBuilderViewModel).Assembly);
            public static string Error_UnknownElementDefinition_Title()
            {
                string translation = _rm.GetString("Error_UnknownElementDefinition_Title");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Error_UnknownElementDefinition_Title");
                }

                return translation;
            }

            /// <summary>
            /// Formats the text with p0 filling the {0} placeholder.
            /// </summary>
            public static string Error_UnknownElementDefinition_Description(object p0)
            {
                string translation = _rm.GetString("Error_UnknownElementDefinition_Description");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Error_UnknownElementDefinition_Description");
                }

                return string.Format(translation, p0);
            }

            public static string Prompt_ClearPage_Title()
            {
                string translation = _rm.GetString("Prompt_ClearPage_Title");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Prompt_ClearPage_Title");
                }

                return translation;
            }

            public static string Prompt_ClearPage_Description()
            {
                string translation = _rm.GetString("Prompt_ClearPage_Description");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Prompt_ClearPage_Description");
                }

                return translation;
            }

            public static string Prompt_RemovePage_Title()
            {
                string translation = _rm.GetString("Prompt_RemovePage_Title");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Prompt_RemovePage_Title");
                }

                return translation;
            }

            public static string Prompt_RemovePage_Description()
            {
                string translation = _rm.GetString("Prompt_RemovePage_Description");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Prompt_RemovePage_Description");
                }

                return translation;
            }

            public static string Error_IllegalElementMovedToFlow()
            {
                string translation = _rm.GetString("Error_IllegalElementMovedToFlow");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Error_IllegalElementMovedToFlow");
                }

                return translation;
            }

            public static string Error_IllegalElementAddToHeaderFooter1stPage()
            {
                string translation = _rm.GetString("Error_IllegalElementAddToHeaderFooter1stPage");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Error_IllegalElementAddToHeaderFooter1stPage");
                }

                return translation;
            }

            public static string Error_IllegalElementPastedToHeaderFooter1stPage()
            {
                string translation = _rm.GetString("Error_IllegalElementPastedToHeaderFooter1stPage");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Error_IllegalElementPastedToHeaderFooter1stPage");
                }

                return translation;
            }

            public static string Error_ElementAddedOrMovedToTrailingPage()
            {
                string translation = _rm.GetString("Error_ElementAddedOrMovedToTrailingPage");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Error_ElementAddedOrMovedToTrailingPage");
                }

                return translation;
            }

            public static string Context_SaveCustomElement()
            {
                string translation = _rm.GetString("Context_SaveCustomElement");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_SaveCustomElement");
                }

                return translation;
            }

            public static string DefaultElementDisplayName()
            {
                string translation = _rm.GetString("DefaultElementDisplayName");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DefaultElementDisplayName");
                }

                return translation;
            }

            public static string Format()
            {
                string translation = _rm.GetString("Format");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Format");
                }

                return translation;
            }

            public static string PageSetup()
            {
                string translation = _rm.GetString("PageSetup");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: PageSetup");
                }

                return translation;
            }

            public static string ErrorMsg_SaveCustomElement()
            {
                string translation = _rm.GetString("ErrorMsg_SaveCustomElement");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ErrorMsg_SaveCustomElement");
                }

                return translation;
            }

            public static string ErrorMsg_FooterElement()
            {
                string translation = _rm.GetString("ErrorMsg_FooterElement");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ErrorMsg_FooterElement");
                }

                return translation;
            }

            public static string ErrorMsg_CommentField()
            {
                string translation = _rm.GetString("ErrorMsg_CommentField");
                if (translation == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ErrorMsg_CommentField");
                }

                return translation;
            }
        }

        // A single banner message: DisplayError starts true when the instance is created, and
        // CloseErrorCommand sets it to false. ErrorMsg gets a new instance for each error instead
        // of reusing one.
        public class ErrorMsgVM : ViewModelBase
        {
            public string ErrorText { get; private set; }

            public bool DisplayError
            {
                get { return GetValue<bool>(); }
                set { SetValue(value); }
            }

            public DelegateCommand CloseErrorCommand { get; private set; }

            public ErrorMsgVM(string errorText)
            {
                ErrorText = errorText;
                DisplayError = true;
                CloseErrorCommand = new DelegateCommand(ExecuteCloseErrorCommand);
            }

            private void ExecuteCloseErrorCommand()
            {
                DisplayError = false;
            }
        }
    }
}
