/*
 * Wraps one report element (Content) and its element model in a WPF view model that supplies the
 * designer with position, size, rotation, margin, selection state and a context menu. Initialize
 * must run once after construction. It copies geometry from the model, creates the commands and
 * the context menu, registers child elements with the shared container state, computes the rotated
 * bounding edges and makes this element the only selection. After that, changes arrive as domain
 * events through the GUI messenger subscriptions made in the constructor, and most handlers act
 * only on events for this element or its contained children. User actions are sent to the current
 * report document under a TransactionId and finished through the undo/redo mediator, and Teardown
 * undoes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Common;
using IxbeVel.ReportBuilder.ReportBuilder.Controls.Resizing;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ContextMenu;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement;
using IxbeVel.ReportBuilder.ReportBuilder.ReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// The GenerateLangTextAttribute entries pair each resource key with its default text, and the
    /// nested Lang class reads the same keys at runtime, so a new menu text needs both an attribute
    /// and a matching Lang method.
    /// </summary>
    [GenerateLangTextAttribute("Context_Properties", "Format element")]
    [GenerateLangTextAttribute("Context_BringToFront", "Bring to Front")]
    [GenerateLangTextAttribute("Context_BringForward", "Bring Forward")]
    [GenerateLangTextAttribute("Context_SendToBack", "Send to Back")]
    [GenerateLangTextAttribute("Context_SendBackwards", "Send Backward")]
    [GenerateLangTextAttribute("Context_RevertToOriginalSize", "Revert to original size")]
    [GenerateLangTextAttribute("Context_Cut", "Cut")]
    [GenerateLangTextAttribute("Context_Copy", "Copy")]
    [GenerateLangTextAttribute("Context_Paste", "Paste")]
    [GenerateLangTextAttribute("Context_Delete", "Delete")]
    [GenerateLangTextAttribute("Context_Group", "Group")]
    [GenerateLangTextAttribute("Context_Ungroup", "Ungroup")]
    [GenerateLangTextAttribute("Context_SaveCustomElement", "Save custom element")]
    [RegisterType(typeof(IContainerElementViewModel))]
    public class ContainerElementViewModel : ViewModelBase, ISelectableContainerElementViewModel
    {
        /// <summary>
        /// Tolerance used by IsValueApproxSame. A new ActualWidth or ActualHeight strictly within
        /// 0.5 of the stored value is dropped, which stops tiny layout changes from sending
        /// ContainerElementActualSizeChanged.
        /// </summary>
        private const double ACTUALSIZE_HYSTERESIS = 0.5;

        /// <summary>
        /// Tracks the current multi-selection; the selection, focus, editing and context-menu code
        /// all query or change it.
        /// </summary>
        private readonly IContainerElementSelectionHandler _selectionHandler;
        private readonly IModifierKeys _modifierKeys;
        private readonly IObjectFactory<IReportElementSettingsViewModel> _elementSettingsViewModelObjectFactory;

        /// <summary>
        /// Settings view model shown for this element. It is created on first selection by
        /// InitializeAndSendSelectedEvent and replaced on settings change or reset, and its
        /// listeners are unregistered before each replacement and in Teardown.
        /// </summary>
        private IReportElementSettingsViewModel _localSettingsViewModel;
        private readonly IGUIMessenger _messenger;
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IReportElementSettingsModel _settingsModel;
        private readonly IUndoRedoMediator _undoRedoMediator;
        /// <summary>
        /// Shared lookup of element view models by id. AddChildElement registers children in it,
        /// the layout-move handler resolves moved elements through it, and removal handlers delete
        /// entries from it.
        /// </summary>
        private readonly IContainerElementState _containerState;
        private readonly ISnapService _snapService;
        private readonly IContextMenuItemFactory _contextMenuItemFactory;

        /// <summary>
        /// Set only by Initialize. Until then ElementId dereferences a null model and throws.
        /// </summary>
        private IReportElementModel _model;
        /// <summary>
        /// Set once by CheckIfContentIsCloneable and never cleared. When true, most commands are
        /// disabled, the context menu stops after the z-order entries, and selection publishes a
        /// null settings view model.
        /// </summary>
        private bool _isTailElement;
        private readonly IReportElementSettingsReadModel _settingsReadModel;
        private readonly IGroupingHandler _groupingHandler;
        private readonly IElementIdentifier _elementIdentifier;

        /// <summary>
        /// Identity used to filter messenger events and to address the element in every report
        /// document call.
        /// </summary>
        public ReportElementId ElementId
        {
            get { return _model.Id; }
        }

        public ISnapService SnapService
        {
            get { return _snapService; }
        }

        public IModifierKeys ModifierKeys
        {
            get { return _modifierKeys; }
        }

        /// <summary>
        /// This and the other GetValue/SetValue properties keep their values in the base class's
        /// named value store, so each name string must match the property name.
        /// </summary>
        public bool IsSelected
        {
            get { return GetValue<bool>("IsSelected"); }
            private set { SetValue("IsSelected", value); }
        }

        public double Y
        {
            get { return GetValue<double>("Y"); }
            private set { SetValue("Y", value); }
        }

        public double X
        {
            get { return GetValue<double>("X"); }
            private set { SetValue("X", value); }
        }

        public double Width
        {
            get { return GetValue<double>("Width"); }
            private set { SetValue("Width", value); }
        }

        public double Height
        {
            get { return GetValue<double>("Height"); }
            private set { SetValue("Height", value); }
        }

        /// <summary>
        /// The setter stores a value and sends ContainerElementActualSizeChanged only when the
        /// value differs by 0.5 or more. For example, with 100 stored, 100.4 is ignored and 100.5
        /// is stored. NaN fails both comparisons, so it always counts as a change.
        /// </summary>
        public double ActualHeight
        {
            get { return GetValue<double>("ActualHeight"); }
            set
            {
                var oldValue = GetValue<double>("ActualHeight");
                if (IsValueApproxSame(value, oldValue))
                {
                        return;
                }

                SetValue("ActualHeight", value);
                _messenger.Send(new ContainerElementActualSizeChanged(ElementId));
            }
        }

        /// <summary>
        /// Same hysteresis rule as ActualHeight. CalculateEdges prefers this value over Width
        /// whenever it is above zero.
        /// </summary>
        public double ActualWidth
        {
            get { return GetValue<double>("ActualWidth"); }
            set
            {
                var oldValue = GetValue<double>("ActualWidth");
                if (IsValueApproxSame(value, oldValue))
                {
                    return;
                }

                SetValue("ActualWidth", value);
                _messenger.Send(new ContainerElementActualSizeChanged(ElementId));                
            }
        }

        /// <summary>
        /// True only inside the open interval (old − 0.5, old + 0.5). For old = 10, 10.49 is the
        /// same and 10.5 or 9.5 is not.
        /// </summary>
        private static bool IsValueApproxSame(double value, double oldValue)
        {
            return oldValue + ACTUALSIZE_HYSTERESIS > value && value > oldValue - ACTUALSIZE_HYSTERESIS;
        }

        /// <summary>
        /// Starts true in the constructor. SwitchToPrintMode clears it for every content except
        /// IHandlePreviewEditableReportElement.
        /// </summary>
        public bool IsDesignMode
        {
            get { return GetValue<bool>("IsDesignMode"); }
            private set { SetValue("IsDesignMode", value); }
        }

        public Thickness Margin
        {
            get { return GetValue<Thickness>("Margin"); }
            private set { SetValue("Margin", value); }
        }

        /// <summary>
        /// Rotation in degrees. CalculateEdges feeds it to a RotateTransform around the element's
        /// centre.
        /// </summary>
        public double Angle
        {
            get { return GetValue<double>("Angle"); }
            private set { SetValue("Angle", value); }
        }

        public ContextMenuItemCollection ContextMenuItems
        {
            get { return GetValue<ContextMenuItemCollection>("ContextMenuItems"); }
            private set { SetValue("ContextMenuItems", value); }
        }

        /// <summary>
        /// Cleared by SwitchToPrintMode and set again by SwitchToDesignMode and the constructor.
        /// </summary>
        public bool ShowSelectGrid
        {
            get { return GetValue<bool>("ShowSelectGrid"); }
            set { SetValue("ShowSelectGrid", value); }
        }

        /// <summary>
        /// Becomes true only in Initialize, when the content supports inline editing.
        /// </summary>
        public bool IsEditable { get; private set; }

        /// <summary>
        /// One-shot flag set through SetCustomChild. ExecuteGotFocus consumes it by resetting it to
        /// false and skipping selection that time.
        /// </summary>
        public bool IsChild { get; set; }

        /// <summary>
        /// False before Initialize, because the model is still null.
        /// </summary>
        public bool IsLayoutElement
        {
            get { return _model != null && _model.IsLayoutElement; }
        }

        public IReportElement Content { get; private set; }

        public ICommand SelectCommand { get; private set; }

        public ICommand GotFocusCommand { get; private set; }

        public ICommand OpenProperties { get; private set; }

        public ICommand BeginEditCommand { get; private set; }

        public ICommand RevertToOriginalSizeCommand { get; private set; }

        public ICommand SaveCustomElement { get; private set; }

        /// <summary>
        /// Menu entries built by CreateContextMenu. The bound ContextMenuItems collection is filled
        /// from these and may also get the content's own items.
        /// </summary>
        private readonly ObservableCollection<IContextMenuItem> _ownContextMenuItems =
            new ObservableCollection<IContextMenuItem>();

        /// <summary>
        /// Ids of children placed in a layout content. Move, remove and reorder handlers check this
        /// set so they only detach children that belong to this container.
        /// </summary>
        private readonly HashSet<ReportElementId> _containedElements = new HashSet<ReportElementId>();

        /// <summary>
        /// Only assigns dependencies and subscribes handlers; geometry and commands wait for
        /// Initialize. The subscriptions last until Teardown calls Unregister.
        /// </summary>
        public ContainerElementViewModel(IContainerElementSelectionHandler selectionHandler,
                                         IModifierKeys modifierKeys,
                                         IDialogService dialogService,
                                         IObjectFactory<IReportElementSettingsViewModel>
                                             elementSettingsViewModelObjectFactory,
                                         IContextMenuItemFactory contextMenuItemFactory,
                                         IGUIMessenger messenger,
                                         ICurrentReportDocument currentReportDocument,
                                         IReportElementSettingsModel settingsModel,
                                         IUndoRedoMediator undoRedoMediator,
                                         IReportElementSettingsReadModel settingsReadModel,
                                         IContainerElementState containerState,
                                         ISnapService snapService,
                                         IGroupingHandler groupingHandler,
                                         IElementIdentifier elementIdentifier)
        {
            _modifierKeys = modifierKeys;
            _selectionHandler = selectionHandler;
            _elementSettingsViewModelObjectFactory = elementSettingsViewModelObjectFactory;
            _messenger = messenger;
            _currentReportDocument = currentReportDocument;
            _settingsModel = settingsModel;
            _undoRedoMediator = undoRedoMediator;
            _settingsReadModel = settingsReadModel;
            _containerState = containerState;
            _snapService = snapService;
            _groupingHandler = groupingHandler;
            _elementIdentifier = elementIdentifier;
            // NaN means no explicit size until SetSize supplies one from the model or the
            // content's original size.
            Height = double.NaN;
            Width = double.NaN;
            IsEditable = false;
            IsDesignMode = true;

            ShowSelectGrid = true;

            _contextMenuItemFactory = contextMenuItemFactory;
            // Every handler below receives events for all elements, so each filters by id, by
            // contained children or by content.
            _messenger.Register<ElementMovedEvent>(this, HandleElementMovedEvent);
            _messenger.Register<ElementResizedEvent>(this, HandleElementResizedEvent);
            _messenger.Register<ElementSettingsChangedEvent>(this, HandleElementSettingsChangedEvent);
            _messenger.Register<ElementSettingsResetEvent>(this, HandleElementSettingsResetEvent);
            _messenger.Register<ElementMarginsUpdatedEvent>(this, HandleElementMarginsUpdatedEvent);
            _messenger.Register<ElementMovedToPageEvent>(this, HandleElementMovedIntoPageEvent);
            _messenger.Register<ElementMovedToFlowEvent>(this, HandleElementMovedIntoFlowEvent);
            _messenger.Register<ElementMovedToLayoutElementEvent>(this, HandleElementMovedIntoLayoutElementEvent);
            _messenger.Register<ElementRemovedEvent>(this, HandleElementRemovedEvent);
            _messenger.Register<ElementElementsReorderedEvent>(this, HandleElementElementsReorderedEvent);
            _messenger.Register<ElementRotatedEvent>(this, HandleElementRotatedEvent);
            _messenger.Register<DynamicSizeElementDataUpdatedEvent>(this, HandleDynamicSizeElementDataUpdatedEvent);
        }

        /// <summary>
        /// Commands are disabled for tail elements and for multipage content that has a Parent. The
        /// same multipage-with-parent test also stops Initialize before any commands are created.
        /// </summary>
        private bool CanChildExecute()
        {
            if (_isTailElement)
            {
                return false;
            }

            var page = Content as IMultipageReportElement;
            if (page != null && page.Parent != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Must run after Initialize has created OpenProperties, RevertToOriginalSizeCommand and
        /// SaveCustomElement, because the items capture those command references when they are
        /// built. Items are added in menu order, and tail elements get only the first block.
        /// </summary>
        private void CreateContextMenu()
        {
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_Properties(), OpenProperties,
                                                                    new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/settings.png",
                                                                        UriKind.Relative)));

            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_RevertToOriginalSize(),
                                                                    RevertToOriginalSizeCommand, new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Fit-To-Size.png",
                                                                        UriKind.Relative)));

            _ownContextMenuItems.Add(_contextMenuItemFactory.CreateSeparator());

            // The id set is the current selection plus this element, so a right-clicked element
            // that is not selected is still moved. The HashSet removes the duplicate when it is
            // selected.
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_BringToFront(),
                                                                    new DelegateCommand(() =>
                                                                        {
                                                                            if(Content != null)
                                                                            {
                                                                                var transactionId = new TransactionId();
                                                                                var elementIds =
                                                                                    new HashSet<ReportElementId>
                                                                                        (
                                                                                        _selectionHandler.
                                                                                            GetSelectedElements().
                                                                                            Select(x => x.ElementId));
                                                                                elementIds.Add(ElementId);
                        
                                                                                // All ids move under one transaction id, which
                                                                                // ActionComplete then finishes, so the reorder is
                                                                                // completed as one transaction.
                                                                                _currentReportDocument.ReportDocument.
                                                                                    BringElementsToFront(transactionId,
                                                                                                        elementIds);
        
                                                                                _undoRedoMediator.
                                                                                    ActionComplete(transactionId);
                                                                            }
                                                                        }), new Uri(
                                                                                 "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Bring-To-Front.png",
                                                                                 UriKind.Relative)));

            // Same selection-plus-self pattern as Bring to Front, without the null check on
            // Content.
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_BringForward(), new DelegateCommand(() =>
            {
                
                                                                        var transactionId = new TransactionId();
                                                                        var elementIds =
                                                                            new HashSet<ReportElementId>(
                                                                                _selectionHandler.GetSelectedElements()
                                                                                                 .Select(x => x.ElementId)
                                                                                );
                                                                        elementIds.Add(ElementId);

                                                                        _currentReportDocument.ReportDocument.
                                                                            BringElementsForward(transactionId,
                                                                                                 elementIds);

                                                                        _undoRedoMediator.ActionComplete(transactionId);
                                                                    }), new Uri(
                                                                             "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Bring-Forward.png",
                                                                             UriKind.Relative)));

            // Moves the selection plus this element one step back under a single transaction.
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_SendBackwards(), new DelegateCommand(() =>
            {
                var transactionId = new TransactionId();
                var elementIds = new HashSet<ReportElementId>(_selectionHandler.GetSelectedElements()
                                          .Select(x => x.ElementId)
                    );
                elementIds.Add(ElementId);

                _currentReportDocument.ReportDocument.BringElementsBackward(transactionId, elementIds);

                _undoRedoMediator.ActionComplete(transactionId);
            }), new Uri(
                                         "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Send-Backward.png",
                                         UriKind.Relative)));

            // Moves the selection plus this element to the back under a single transaction.
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_SendToBack(), new DelegateCommand(() =>
            {
                var transactionId = new TransactionId();
                var elementIds = new HashSet<ReportElementId>(_selectionHandler.GetSelectedElements()
                                          .Select(x => x.ElementId)
                    );
                elementIds.Add(ElementId);

                _currentReportDocument.ReportDocument.BringElementsToBack(transactionId, elementIds);

                _undoRedoMediator.ActionComplete(transactionId);
            }), new Uri(
                                         "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Send-To-Back.png",
                                         UriKind.Relative)));

            // Tail elements get only properties, revert and z-order entries, and skip grouping,
            // clipboard, delete and save.
            if (_isTailElement)
            {
                ContextMenuItems = new ContextMenuItemCollection();
                ContextMenuItems.AddCollection(_ownContextMenuItems);
                return;
            }

            // Group and ungroup use the shared grouping handler's commands, so their enabled state
            // and behaviour come from that handler rather than this view model.
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_Group(),
                                                                    _groupingHandler.GroupCommand, new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Group-ContextMenu.png",
                                                                        UriKind.Relative)));
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_Ungroup(),
                                                                    _groupingHandler.UngroupCommand, new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Ungroup-ContextMenu.png",
                                                                        UriKind.Relative)));

            _ownContextMenuItems.Add(_contextMenuItemFactory.CreateSeparator());
            // Cut, copy and paste are WPF routed ApplicationCommands, so whatever command bindings
            // are in scope handle them.
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_Cut(), ApplicationCommands.Cut,
                                                                    new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Cut.png",
                                                                        UriKind.Relative)));
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_Copy(), ApplicationCommands.Copy,
                                                                    new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Copy.png",
                                                                        UriKind.Relative)));
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_Paste(), ApplicationCommands.Paste,
                                                                    new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Paste.png",
                                                                        UriKind.Relative)));

            // Unlike the z-order entries, delete acts only on the selected elements and does not
            // add this element's own id.
            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_Delete(), new DelegateCommand(() =>
            {
                var transactionId = new TransactionId();
                // The ids are copied into a set before DeselectAll, so clearing the selection does
                // not affect the loop that follows.
                var elementIds = new HashSet<ReportElementId>(_selectionHandler.GetSelectedElements()
                                          .Select(x => x.ElementId)
                    );
                _selectionHandler.DeselectAll();

                foreach (var id in elementIds)
                {
                    _currentReportDocument.ReportDocument.RemoveElement(transactionId, id, false);
                }
                // All removals share one transaction, and afterwards a null SelectedElementChanged
                // clears the settings panel.
                _undoRedoMediator.ActionComplete(transactionId);

                _messenger.Send(new SelectedElementChanged(null));
            }), new Uri(
                                      "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Delete16x16.png",
                                      UriKind.Relative)));

            _ownContextMenuItems.Add(_contextMenuItemFactory.Create(Lang.Context_SaveCustomElement(), SaveCustomElement,
                                                                    new Uri(
                                                                        "/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/SaveCustomElement.png",
                                                                        UriKind.Relative)));

            // A fresh collection is built from the own items; Initialize may append the content's
            // items to it afterwards.
            ContextMenuItems = new ContextMenuItemCollection();
            ContextMenuItems.AddCollection(_ownContextMenuItems);
        }

        /// <summary>
        /// False for tail elements and otherwise the same as CanChildExecute.
        /// </summary>
        private bool CanExecuteOpenProperties()
        {
            if (_isTailElement)
            {
                return false;
            }
            return CanChildExecute();
        }

        /// <summary>
        /// Makes sure the settings view model exists and is announced before the
        /// PropertiesExpandedEvent for this document and element is sent.
        /// </summary>
        private void ExecuteOpenProperties()
        {
            InitializeAndSendSelectedEvent();

            var propertiesExpanded = new PropertiesExpandedEvent(_currentReportDocument.ReportDocument.Id, ElementId);
            _messenger.Send(propertiesExpanded);
        }

        /// <summary>
        /// Order matters: geometry first, then the early return for multipage children, then
        /// commands, tail detection, the menu, children and edges, and finally selection. Multipage
        /// content with a Parent keeps null commands and no menu. Tail elements are set up but
        /// never selected.
        /// </summary>
        public void Initialize(IReportElement reportElement, IReportElementModel elementModel)
        {
            _model = elementModel;

            Content = reportElement;

            // Preview-editable content stays in design mode here, and SwitchToPrintMode also
            // leaves it there.
            if (Content is IHandlePreviewEditableReportElement)
            {
                IsDesignMode = true;
            }

            // The model's width and height go through SetSize, which uses the content's original
            // size when either is null.
            SetSize(_model.X, _model.Y, _model.Width, _model.Height, reportElement);
            Margin = _model.Margin;
            Angle = _model.Angle;

            var page = Content as IMultipageReportElement;
            if (page != null && page.Parent != null)
            {
                return;
            }

            SelectCommand = new DelegateCommand(this, ExecuteSelectElement, CanExecuteSelectElement);
            GotFocusCommand = new DelegateCommand(this, ExecuteGotFocus, CanExecuteGotFocus);
            OpenProperties = new DelegateCommand(this, ExecuteOpenProperties, CanExecuteOpenProperties);
            BeginEditCommand = new DelegateCommand(this, BeginEdit);
            RevertToOriginalSizeCommand = new DelegateCommand(this, ExecuteRevertToOriginalSize,
                                                              CanExecuteRevertToOriginalSize);
            SaveCustomElement = new DelegateCommand(this, ExecuteSaveCustomElement,
                                                              CanExecuteSaveCustomElement);

            // Has to run before CreateContextMenu, which reads _isTailElement to decide how many
            // entries to build.
            CheckIfContentIsCloneable();
            CreateContextMenu();

            // Validate if reportElement is a IContainsContextMenu
            // If so, add its element context menu items
            var contextMenuContainer = reportElement as IContainsContextMenu;
            // Content that brings its own menu items gets a separator and those items after the
            // standard entries.
            if(contextMenuContainer != null)
            {
                ContextMenuItems.Add(_contextMenuItemFactory.CreateSeparator());
                ContextMenuItems.AddCollection(contextMenuContainer.ContextMenuItems);
            }

            if (reportElement is IHandleInlineEditingReportElement)
            {
                // The SettingsEdited subscription is removed again in Teardown.
                IsEditable = true;
                ((IHandleInlineEditingReportElement) reportElement).SettingsEdited += ReportElement_SettingsEdited;
            }

            // Children are registered for every model, but only layout content takes them; for
            // other content AddChildElement does nothing.
            foreach (IReportElementModel item in elementModel.Elements)
            {
                AddChildElement(item);
            }

            CalculateEdges();

            if (_isTailElement)
            {
                return;
            }
            // Runs the normal click logic, which also creates the settings view model.
            // AddMarginSettings below depends on that view model existing.
            ExecuteSelectElement();

            AddMarginSettings();

            // Leaves the newly initialized element as the only selected element.
            _selectionHandler.DeselectAll();
            _selectionHandler.SelectElement(this);
        }

        /// <summary>
        /// Only ever sets the tail flag to true, based on the element identifier's check of the
        /// content.
        /// </summary>
        private void CheckIfContentIsCloneable()
        {
            if(_elementIdentifier.IsTailElement(Content))
            {
                _isTailElement = true;
            }
        }

        /// <summary>
        /// The container state registers a view model for the child's type and id, and the returned
        /// value is handed to the layout content. The id is recorded so later move and remove
        /// events are recognized as concerning this container's children.
        /// </summary>
        private void AddChildElement(IReportElementModel item)
        {
            var model = Content as IHandleLayoutReportElement;
            if (model != null)
            {
                var id = _containerState.AddElement(item.ElementType, item.Id);
                model.AddElement(id);

                _containedElements.Add(item.Id);
            }
        }

        /// <summary>
        /// Inline edits become a settings update on the settings model, in their own transaction
        /// that is finished immediately.
        /// </summary>
        private void ReportElement_SettingsEdited(ReportElementSettingsVO settings)
        {
            var transactionId = new TransactionId();
            _settingsModel.Update(transactionId, ElementId, settings);
            _undoRedoMediator.ActionComplete(transactionId);
        }

        /// <summary>
        /// Only flow-layout content gets margin settings, and _localSettingsViewModel must already
        /// exist when this runs.
        /// </summary>
        private void AddMarginSettings()
        {
            if (Content is IFlowLayoutReportElement)
            {
                _localSettingsViewModel.AddMarginSettings();
            }
        }

        /// <summary>
        /// Sets the flag and publishes the settings view model. Deselect only clears the flag and
        /// sends nothing.
        /// </summary>
        public void Select()
        {
            IsSelected = true;
            InitializeAndSendSelectedEvent();
        }

        public void Deselect()
        {
            IsSelected = false;
        }

        /// <summary>
        /// Rejects any size that is not positive: for example, w = 0 or w = NaN both fail w &gt; 0.
        /// The transaction is not finished here; callers finish it, for example through
        /// ActionCompleted. This view model's own geometry changes only when an ElementResizedEvent
        /// for its id arrives.
        /// </summary>
        public void Resize(TransactionId transactionId, double x, double y, double width, double height,
                           HorizontalResize hResize, VerticalResize vResize)
        {
            var xIndex = x;
            var yIndex = y;
            var w = width;
            var h = height;

            if(!(w > 0 && h > 0))
            {
                return;
            }

            _currentReportDocument.ReportDocument.ResizeElement(transactionId, ElementId, xIndex, yIndex, w, h);
        }

        /// <summary>
        /// Like Resize, this only updates the document; Margin changes when
        /// ElementMarginsUpdatedEvent arrives.
        /// </summary>
        public void SetMarginForElement(TransactionId transactionId, Thickness margin)
        {
            _currentReportDocument.ReportDocument.SetMarginsOnElement(transactionId, ElementId, margin);
        }

        public bool TryGetElementPageCoordinates(out Point originalPagePosition)
        {
            return _currentReportDocument.ReportDocument.TryGetElementPageCoordinates(ElementId,
                                                                                      out originalPagePosition);
        }

        /// <summary>
        /// Passes the size to MoveElement as height and then width, in that order. X and Y here
        /// change only through the move handlers.
        /// </summary>
        public void MoveTo(TransactionId transactionId, double x, double y, Size size)
        {
            _currentReportDocument.ReportDocument.MoveElement(transactionId, ElementId, x, y, size.Height, size.Width);
        }

        /// <summary>
        /// Starts inline editing and adds this element to the selection without clearing the
        /// others. It does nothing for content that cannot be edited inline.
        /// </summary>
        public void BeginEdit()
        {
            var editable = Content as IHandleInlineEditingReportElement;
            if (editable != null)
            {
                editable.BeginEdit();
                _selectionHandler.SelectElement(this);
            }
        }

        /// <summary>
        /// Acts only while the content is actually editing, and then clears the whole selection.
        /// </summary>
        public void EndEdit()
        {
            var editable = Content as IHandleInlineEditingReportElement;
            if (editable != null && editable.IsEditing)
            {
                editable.EndEdit();
                _selectionHandler.DeselectAll();
            }
        }

        /// <summary>
        /// Turns the selection grid back on and passes the mode switch to content that handles
        /// design mode.
        /// </summary>
        public void SwitchToDesignMode()
        {
            IsDesignMode = true;
            ShowSelectGrid = true;
            var content = Content as IHandleDesignModeReportElement;
            if (content != null)
            {
                content.SwitchToDesignMode();
            }
        }

        /// <summary>
        /// The selection grid is always hidden. IsDesignMode stays true for preview-editable
        /// content, so those elements can still be edited in print mode.
        /// </summary>
        public void SwitchToPrintMode()
        {
            ShowSelectGrid = false;

            if( !(Content is IHandlePreviewEditableReportElement))
            { 
                IsDesignMode = false;
            }

            var content = Content as IHandleDesignModeReportElement;
            if (content != null)
            {
                content.SwitchToPrintMode();
            }
        }

        /// <summary>
        /// Sets the one-shot flag that makes the next ExecuteGotFocus skip selection.
        /// </summary>
        public void SetCustomChild(bool value)
        {
            IsChild = value;
        }

        /// <summary>
        /// Forwards only to content that implements the preliminary-mode interface; other content
        /// ignores the call.
        /// </summary>
        public void SetPreliminaryMode(bool isPreliminary)
        {
            var content = Content as IHandlePreliminaryReportElement;

            if (content != null)
            {
                content.SetPreliminaryMode(isPreliminary);
            }
        }

        /// <summary>
        /// Forwards only to content that implements the print-condition interface.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            var content = Content as IHandlePrintConditionReportElement;

            if (content != null)
            {
                content.PrintConditionChanged(condition);
            }
        }

        /// <summary>
        /// Lets callers finish transactions they passed to Resize, MoveTo, SetMarginForElement or
        /// DragCompleted.
        /// </summary>
        public void ActionCompleted(TransactionId transactionId)
        {
            _undoRedoMediator.ActionComplete(transactionId);
        }

        /// <summary>
        /// Detaches from the content, the settings view model and the messenger before clearing the
        /// menus and tearing down the content. Content is null afterwards, so the element must not
        /// be used again.
        /// </summary>
        public override void Teardown()
        {
            var content = Content as IHandleInlineEditingReportElement;
            if (content != null)
            {
                content.SettingsEdited -= ReportElement_SettingsEdited;
            }

            if (_localSettingsViewModel != null)
            {
                _localSettingsViewModel.UnregisterListeners();
            }

            _messenger.Unregister(this);

            _ownContextMenuItems?.Clear();
            ContextMenuItems?.ClearCollection();
            (Content as ViewModelBase)?.Teardown();
            Content = null;
            base.Teardown();
        }

        /// <summary>
        /// Only multipage content reacts to the end of a drag, and it passes the rendered
        /// ActualWidth rather than Width.
        /// </summary>
        public void DragCompleted(TransactionId transactionId)
        {
            if (Content is IMultipageReportElement)
            {
                _currentReportDocument.ReportDocument.ResizeMultiPageElement(transactionId, ElementId, X, Y,
                                                                             ActualWidth);
            }
        }

        private bool CanExecuteSelectElement()
        {
            return CanChildExecute();
        }

        /// <summary>
        /// With Ctrl or Shift held, a click toggles this element in the selection. A plain click
        /// adds it only if it is not selected and never clears the others, because ExecuteGotFocus
        /// handles clearing. In every case the settings panel is updated.
        /// </summary>
        private void ExecuteSelectElement()
        {
            var isSelected = _selectionHandler.IsSelected(this);

            if (_modifierKeys.IsCtrlPressed || _modifierKeys.IsShiftPressed)
            {
                if (!isSelected)
                {
                    _selectionHandler.SelectElement(this);
                }
                else
                {
                    _selectionHandler.DeselectElement(this);
                }
            }
            else if (!isSelected)
            {
                _selectionHandler.SelectElement(this);
            }

            InitializeAndSendSelectedEvent();
        }

        /// <summary>
        /// Creates the settings view model on first use and keeps it afterwards. Tail elements
        /// still get one, but a null settings view model is published for them.
        /// </summary>
        private void InitializeAndSendSelectedEvent()
        {
            if (_localSettingsViewModel == null)
            {
                _localSettingsViewModel = _elementSettingsViewModelObjectFactory.CreateInstance();
                _localSettingsViewModel.Initialize(_model.Id);
            }

            _messenger.Send(_isTailElement ? new SelectedElementChanged(null) : new SelectedElementChanged(_localSettingsViewModel));
        }

        private bool CanExecuteSaveCustomElement()
        {
            if (_isTailElement)
            {
                return false;
            }

            return CanChildExecute();
        }

        /// <summary>
        /// The event carries only the document id, not this element's id.
        /// </summary>
        private void ExecuteSaveCustomElement()
        {
            _messenger.Send(new AddCustomElementEvent(_currentReportDocument.ReportDocument.Id));
        }

        private bool CanExecuteGotFocus()
        {
            return CanChildExecute();
        }

        /// <summary>
        /// A plain focus on an unselected element makes it the only selection. An element that is
        /// already selected keeps the existing multi-selection. With Ctrl or Shift held, nothing
        /// changes.
        /// </summary>
        private void ExecuteGotFocus()
        {
            if (IsChild)
            {
                IsChild = false;
            }
            else if (!_modifierKeys.IsCtrlPressed && !_modifierKeys.IsShiftPressed)
            {
                if (!_selectionHandler.IsSelected(this))
                {
                    _selectionHandler.DeselectAll();
                }
                _selectionHandler.SelectElement(this);
            }
        }

        /// <summary>
        /// Sends null width and height to ResizeElement, and for multipage content also resizes it
        /// to Content.OriginalWidth. Both calls share one transaction, which is finished once.
        /// </summary>
        public void ExecuteRevertToOriginalSize()
        {
            var transactionId = new TransactionId();
            _currentReportDocument.ReportDocument.ResizeElement(transactionId, ElementId, X, Y, null, null);

            if (Content is IMultipageReportElement)
            {
                _currentReportDocument.ReportDocument.ResizeMultiPageElement(transactionId, ElementId, X, Y,
                                                                             Content.OriginalWidth);
            }

            _undoRedoMediator.ActionComplete(transactionId);
        }

        /// <summary>
        /// Unlike most other commands this one does not check the tail flag. It is disabled only
        /// for multipage children and ICannotResize content.
        /// </summary>
        public bool CanExecuteRevertToOriginalSize()
        {
            var page = Content as IMultipageReportElement;
            if (page != null && page.Parent != null)
            {
                return false;
            }

            return !(Content is ICannotResize);
        }

        /// <summary>
        /// Updates the position of this element only, then recomputes the edges.
        /// </summary>
        private void HandleElementMovedEvent(ElementMovedEvent ev)
        {
            if (ev.ElementId == ElementId)
            {
                X = ev.X;
                Y = ev.Y;
                CalculateEdges();
            }
        }

        /// <summary>
        /// Moving this element onto a page updates its position; moving one of its children onto a
        /// page detaches that child from the layout content.
        /// </summary>
        private void HandleElementMovedIntoPageEvent(ElementMovedToPageEvent ev)
        {
            if (ev.ElementId == ElementId)
            {
                X = ev.X;
                Y = ev.Y;
                CalculateEdges();
            }
            else if (_containedElements.Contains(ev.ElementId))
            {
                RemoveSubElement(ev.ElementId);
                CalculateEdges();
            }
        }

        /// <summary>
        /// Three cases: this element is the target layout, this element itself moved, or one of its
        /// children left. The move is added to the target only when the layout content exists, and
        /// an unknown element id throws. Edges are recalculated even for unrelated events.
        /// </summary>
        private void HandleElementMovedIntoLayoutElementEvent(ElementMovedToLayoutElementEvent ev)
        {
            if (ev.LayoutElementId == ElementId)
            {
                IContainerElementViewModel vm;
                if(_containerState.TryGetElement(ev.ElementId, out vm))
                {
                    var model = Content as IHandleLayoutReportElement;
                    if (model != null)
                    {
                        model.AddElement(vm);
                        _containedElements.Add(ev.ElementId);
                    }  
                }
                else
                {
                    throw new InvalidOperationException("Element does not exist!");
                }
            }
            else if (ev.ElementId == ElementId)
            {
                X = ev.X;
                Y = ev.Y;
            }
            else if (_containedElements.Contains(ev.ElementId))
            {
                RemoveSubElement(ev.ElementId);
            }

            CalculateEdges();
        }

        /// <summary>
        /// Only detaches children that moved into a flow; this element's own position is not
        /// updated here.
        /// </summary>
        private void HandleElementMovedIntoFlowEvent(ElementMovedToFlowEvent ev)
        {
            if (_containedElements.Contains(ev.ElementId))
            {
                RemoveSubElement(ev.ElementId);
                CalculateEdges();
            }
        }

        /// <summary>
        /// Does nothing unless the content is a layout element, so _containedElements keeps the id
        /// in that case.
        /// </summary>
        private void RemoveSubElement(ReportElementId id)
        {
            var model = Content as IHandleLayoutReportElement;
            if (model != null)
            {
                model.RemoveElement(id);
                _containedElements.Remove(id);
            }
        }

        /// <summary>
        /// Reacts only to removal of a contained child and also drops it from the shared container
        /// state. Removal of this element itself is not handled here.
        /// </summary>
        private void HandleElementRemovedEvent(ElementRemovedEvent ev)
        {
            if (_containedElements.Contains(ev.ElementId))
            {
                RemoveSubElement(ev.ElementId);
                _containerState.RemoveElement(ev.ElementId);
                CalculateEdges();
            }
        }

        /// <summary>
        /// Compares with Equals on the model id. Edges are recalculated even when the content
        /// cannot reorder.
        /// </summary>
        private void HandleElementElementsReorderedEvent(ElementElementsReorderedEvent ev)
        {
            if (_model.Id.Equals(ev.ReportElementId))
            {
                var model = Content as IHandleLayoutReportElement;
                if (model != null)
                {
                    model.ReorderElements(ev.ElementsOrder);
                }
                CalculateEdges();
            }
        }

        /// <summary>
        /// Takes the event's position and size as given; null sizes fall back to the content's
        /// original size in SetSize.
        /// </summary>
        private void HandleElementResizedEvent(ElementResizedEvent ev)
        {
            if (ev.ElementId != ElementId)
            {
                return;
            }

            SetSize(ev.X, ev.Y, ev.Width, ev.Height, Content);
        }

        /// <summary>
        /// Keeps the current Width and Height. They are passed as non-null values, so a NaN size
        /// stays NaN rather than falling back to the original size.
        /// </summary>
        public void ReArrange(double x, double y)
        {
            SetSize(x, y, Width, Height, Content);
        }

        /// <summary>
        /// A null size falls back to the original size; for example, w = null with OriginalWidth
        /// 200 gives Width 200. The fallback reads the reportElement argument, while the resize
        /// notification goes to Content.
        /// </summary>
        private void SetSize(double x, double y, double? w, double? h, IReportElement reportElement)
        {
            Width = w ?? reportElement.OriginalWidth;
            Height = h ?? reportElement.OriginalHeight;
            X = x;
            Y = y;
            var handleResize = Content as IHandleResizeReportElement;
            if (handleResize != null)
            {
                handleResize.Resize(Width, Height);
            }
            CalculateEdges();
        }

        /// <summary>
        /// The settings view model is rebuilt only if it exists, has not applied the settings
        /// itself and does not belong to a tail element. It is then published without checking
        /// IsSelected.
        /// </summary>
        private void HandleElementSettingsChangedEvent(ElementSettingsChangedEvent ev)
        {
            if (ev.ElementId == ElementId)
            {
                Content.SettingsUpdated(ev.Settings);

                if (_localSettingsViewModel != null && !_localSettingsViewModel.SettingsApplied && !_isTailElement)
                {
                    _localSettingsViewModel.UnregisterListeners();
                    _localSettingsViewModel = _elementSettingsViewModelObjectFactory.CreateInstance();
                    _localSettingsViewModel.Initialize(_model.Id);

                    AddMarginSettings();                    

                    _messenger.Send(new SelectedElementChanged(_localSettingsViewModel));
                }
            }
        }

        /// <summary>
        /// The event's contents are ignored: every instance re-reads its own settings, so one reset
        /// refreshes every element with stored settings. Unlike the change handler, the rebuilt
        /// view model is published only while this element is selected.
        /// </summary>
        private void HandleElementSettingsResetEvent(ElementSettingsResetEvent ev)
        {
            ReportElementSettingsVO settings;
            if (_settingsReadModel.TryGetReportElementSettings(ElementId, out settings))
            {
                Content.SettingsUpdated(settings);

                if (_localSettingsViewModel != null)
                {
                    _localSettingsViewModel.UnregisterListeners();
                    _localSettingsViewModel = _elementSettingsViewModelObjectFactory.CreateInstance();
                    _localSettingsViewModel.Initialize(_model.Id);

                    AddMarginSettings();

                    if (IsSelected && !_isTailElement)
                    {
                        _messenger.Send(new SelectedElementChanged(_localSettingsViewModel));
                    }
                }
            }
            CalculateEdges();
        }

        /// <summary>
        /// Only the bound Margin changes; the edges are not recalculated.
        /// </summary>
        private void HandleElementMarginsUpdatedEvent(ElementMarginsUpdatedEvent ev)
        {
            if (ev.ElementId == ElementId)
            {
                var margins = ev.NewMargin;
                Margin = margins;
            }
        }

        /// <summary>
        /// Rotation changes the bounding box, so the edges are recomputed.
        /// </summary>
        private void HandleElementRotatedEvent(ElementRotatedEvent ev)
        {
            if (ev.ElementId == ElementId)
            {
                Angle = ev.Angle;
                CalculateEdges();
            }
        }

        /// <summary>
        /// Matches by content equality rather than id. Setting Height to NaN drops the fixed
        /// height, so CalculateEdges uses ActualHeight when it is above zero.
        /// </summary>
        private void HandleDynamicSizeElementDataUpdatedEvent(DynamicSizeElementDataUpdatedEvent ev)
        {
            if (Content.Equals(ev.Element))
            {
                Height = double.NaN;
                CalculateEdges();
            }
        }

        /// <summary>
        /// Computes the axis-aligned box around the rotated element. Example: width 100, height 50,
        /// angle 90 around (50,25) maps the corners to (75,−25), (75,75), (25,75) and (25,−25).
        /// With X=10 and Y=20 this gives Left 35, Top −5, Right 85 and Bottom 95.
        /// </summary>
        public void CalculateEdges()
        {
            double actualWidth;
            // A rendered size of zero or less falls back to Width or Height, which may still be
            // NaN.
            if (ActualWidth <= 0)
            {
                actualWidth = Width;
            }
            else
            {
                actualWidth = ActualWidth;
            }
            double actualHeight;
            if (ActualHeight <= 0)
            {
                actualHeight = Height;
            }
            else
            {
                actualHeight = ActualHeight;
            }
            // Corners in clockwise order starting at the origin, relative to the element's
            // top-left.
            var edges = new List<Point>();
            edges.Add(new Point(0, 0));
            edges.Add(new Point(actualWidth, 0));
            edges.Add(new Point(actualWidth, actualHeight));
            edges.Add(new Point(0, actualHeight));
            // The WPF RotateTransform takes degrees and rotates around the given centre, matching
            // a render transform centred on the element.
            var rotater = new RotateTransform(Angle, actualWidth/2, actualHeight/2);

            for (int i = 0; i < edges.Count; i++)
            {
                edges[i] = rotater.Transform(edges[i]);
            }

            // Starting from the first corner, the min and max scan needs no sentinel values.
            double topEdge = edges[0].Y;
            double leftEdge = edges[0].X;
            double rightEdge = edges[0].X;
            double bottomEdge = edges[0].Y;

            foreach (var point in edges)
            { 
                if(point.Y < topEdge)
                {
                    topEdge = point.Y;
                }
                if(point.Y > bottomEdge)
                {
                    bottomEdge = point.Y;
                }
                if(point.X < leftEdge)
                {
                    leftEdge = point.X;
                }
                if(point.X > rightEdge)
                {
                    rightEdge = point.X;
                }
            }

            // NaN edges fall back to 0 for top and left and to Width or Height for right and
            // bottom. The offset by X and Y puts the box in the same coordinates as the position.
            Top = (double.IsNaN(topEdge) ? 0 : topEdge) + Y;
            Left = (double.IsNaN(leftEdge) ? 0 : leftEdge) + X;
            Right = (double.IsNaN(rightEdge) ? Width : rightEdge) + X;
            Bottom = (double.IsNaN(bottomEdge) ? Height : bottomEdge) + Y;

            // Only models that implement the internal interface get the edges back; for others the
            // values stay on this view model.
            var model = _model as IReportElementModelInternal;
            if(model != null)
            {
                model.UpdateEdges(Left, Top, Right, Bottom);
            }
        }

        /// <summary>
        /// Public setters, but CalculateEdges overwrites all four on every call.
        /// </summary>
        public double Top { get; set; }

        public double Left { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        /// <summary>
        /// Each method looks up its key through the ResourceManager, which uses the current UI
        /// culture, and throws InvalidOperationException when the key is missing rather than
        /// returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Label for the properties entry; the lookup fails hard if the resource file lacks the
            /// key.
            /// </summary>
            public static string Context_Properties()
            {
                string s = _rm.GetString("Context_Properties");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_Properties");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_BringToFront()
            {
                string s = _rm.GetString("Context_BringToFront");

                if (s == null)
                {
                    throw new InvalidOperationException(
                        "Could not find string resource with key: Context_BringToFront");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_BringForward()
            {
                string s = _rm.GetString("Context_BringForward");

                if (s == null)
                {
                    throw new InvalidOperationException(
                        "Could not find string resource with key: Context_BringForward");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_SendToBack()
            {
                string s = _rm.GetString("Context_SendToBack");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_SendToBack");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_SendBackwards()
            {
                string s = _rm.GetString("Context_SendBackwards");

                if (s == null)
                {
                    throw new InvalidOperationException(
                        "Could not find string resource with key: Context_SendBackwards");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_RevertToOriginalSize()
            {
                string s = _rm.GetString("Context_RevertToOriginalSize");

                if (s == null)
                {
                    throw new InvalidOperationException(
                        "Could not find string resource with key: Context_RevertToOriginalSize");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_Cut()
            {
                string s = _rm.GetString("Context_Cut");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_Cut");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_Copy()
            {
                string s = _rm.GetString("Context_Copy");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_Copy");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_Paste()
            {
                string s = _rm.GetString("Context_Paste");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_Paste");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_Delete()
            {
                string s = _rm.GetString("Context_Delete");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_Delete");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_Group()
            {
                string s = _rm.GetString("Context_Group");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_Group");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_Ungroup()
            {
                string s = _rm.GetString("Context_Ungroup");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Context_Ungroup");
                }
                else
                {
                    return s;
                }
            }

            public static string Context_SaveCustomElement()
            {
                string s = _rm.GetString("Context_SaveCustomElement");

                if (s == null)
                {
                    throw new InvalidOperationException(
                        "Could not find string resource with key: Context_SaveCustomElement");
                }
                else
                {
                    return s;
                }
            }

            /// <summary>
            /// Resources are found by this class's full name in its own assembly, so renaming or
            /// moving the class changes the lookup base name.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ViewModel.ContainerElementViewModel",
                typeof(ContainerElementViewModel).Assembly);
        }
    }
}
