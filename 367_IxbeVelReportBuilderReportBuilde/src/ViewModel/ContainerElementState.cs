/*
 * Keeps the scoped registry of report elements on the canvas. It builds each element's container
 * view model, matches the element to the current monochrome, preliminary and anonymous switches,
 * and hands flow-layout and cloneable elements to their coordinators. Three dictionaries keyed by
 * element id hold the shared state: top-level containers, multipage child containers, and the type
 * and instance id of each top-level element. Adding registers an element in these maps and with
 * its coordinator, and removing undoes that. Switch notifications from the messenger, design/print
 * mode changes and print conditions reach only top-level containers.
 */
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.CloneableContent;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PdfToImageElement;
using IxbeVel.ReportBuilder.ReportBuilder.Messages;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.ContextMenu;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
  /// <summary>
  /// Resolved as one shared instance per scope, so every consumer in that scope sees the same
  /// element maps.
  /// </summary>
  [RegisterType(typeof(IContainerElementState))]
  public class ContainerElementState : IContainerElementState, ISingletonInScopeDependency
  {
    private readonly IObjectFactory<IContainerElementViewModel> _containerFactory;
    private readonly IReportElementProvider _reportElementProvider;
    private readonly IReportElementSettingsReadModel _reportElementSettingsReadModel;
    private readonly IMonochromeSwitchInternal _monochromeSwitch;
    private readonly IPreliminaryModeSwitchInternal _preliminaryModeSwitch;
    private readonly IAnonymousSwitchInternal _anaonymousSwitch;
    private readonly IFlowCoordinator _flowCoordinator;
    private readonly IMultiPageElementCoordinator _multiPageElementCoordinator;
    private readonly ICurrentReportDocument _currentReportDocument;
    private readonly IGUIMessenger _messenger;
    private readonly ICloneableContentCoordinator _cloneableContentHandler;
    private IDialogService _dialogService;
    private ILogger _logger;
    /// <summary>
    /// Type and instance id for each top-level element; multipage children are never entered here,
    /// so instance-id lookups cannot find them.
    /// </summary>
    private readonly Dictionary<ReportElementId, ReportElementInfo> _elementInfoLookup = new Dictionary<ReportElementId, ReportElementInfo>();
    /// <summary>
    /// Top-level containers; these are the ones reached by mode switches, print conditions and
    /// TryGetElement.
    /// </summary>
    private readonly Dictionary<ReportElementId, IContainerElementViewModel> _knownElements = new Dictionary<ReportElementId, IContainerElementViewModel>();
    /// <summary>
    /// Containers of multipage elements that have a parent; Reset tears them down, but they receive
    /// no mode or switch broadcasts.
    /// </summary>
    private readonly Dictionary<ReportElementId, IContainerElementViewModel> _knownChildElements = new Dictionary<ReportElementId, IContainerElementViewModel>();    

    public ContainerElementState(IObjectFactory<IContainerElementViewModel> containerFactory,
                                 IReportElementProvider reportElementProvider, 
                                 IReportElementSettingsReadModel reportElementSettingsReadModel,
                                 IMonochromeSwitchInternal monochromeSwitch,
                                 IPreliminaryModeSwitchInternal preliminaryMode,
                                 IAnonymousSwitchInternal anonymousSwitch,
                                 IFlowCoordinator flowCoordinator,
                                 ICurrentReportDocument currentReportDocument,
                                 IGUIMessenger messenger,
                                 IMultiPageElementCoordinator multiPageElementCoordinator,
                                 IDialogService dialogService,
                                 ILogger logger,
                                 ICloneableContentCoordinator cloneableContentHandler)
    {
      _containerFactory = containerFactory;
      _reportElementProvider = reportElementProvider;
      _reportElementSettingsReadModel = reportElementSettingsReadModel;
      _monochromeSwitch = monochromeSwitch;
      _preliminaryModeSwitch = preliminaryMode;
      _anaonymousSwitch = anonymousSwitch;
      _flowCoordinator = flowCoordinator;
      _currentReportDocument = currentReportDocument;
      _dialogService = dialogService;
      _logger = logger;
      _cloneableContentHandler = cloneableContentHandler;
      _messenger = messenger;
      _multiPageElementCoordinator = multiPageElementCoordinator;

      // Each handler walks the current top-level map when its notification arrives, so elements
      // added after this registration are covered too.
      _messenger.Register<MonochromeSwitchChangedNotification>(this, HandleMonochromeSwitchChangedNotification);
      _messenger.Register<AnonymousSwitchChangedNotification>(this, HandleAnonymousSwitchChangedNotification);
      _messenger.Register<PreliminaryModeSwitchChangeNotification>(this, HandlePreliminaryModeSwitchChangedNotification);
    }

    /// <summary>
    /// Builds a container for an element id. The provider creates the element for the type name,
    /// stored settings initialize it, and the container pairs it with the document's model for that
    /// id. Any exception, including an unknown type, is logged and shown in a warning dialog, and
    /// null is returned, so callers must check for null. Adding an id that is already present
    /// overwrites its map entries without tearing down the earlier container.
    /// </summary>
    public IContainerElementViewModel AddElement(string elementType, ReportElementId elementId)
    {
      try
      {
        IReportElement reportElement;
        if (!_reportElementProvider.TryCreateReportElement(elementType, out reportElement))
        {
          throw new InvalidOperationException("Unknown element type: " + elementType);
        }

        ReportElementSettingsVO _settings = _reportElementSettingsReadModel.GetReportElementSettings(elementId);
        reportElement.Initialize(_settings);

        var elementModel = _currentReportDocument.ReportDocument.GetElementById(elementId);

        var container = _containerFactory.CreateInstance();
        container.Initialize(reportElement, elementModel);

        // Cloneable content gets no size-update event even when it has dynamic size; it is
        // registered with the cloneable coordinator below instead.
        if (reportElement is IDynamicSizeReportElement && !(reportElement is ICloneableContent))
        {
          _messenger.Send(new DynamicSizeElementDataUpdatedEvent(reportElement));
        }

        // Applies monochrome, preliminary and anonymous state, so a new element matches switches
        // that were set before it existed.
        SynchronizeElement(reportElement);

        // Flow layout is checked first: an element that is both flow-layout and cloneable is
        // registered only with the flow coordinator, and RemoveElement checks in the same order
        // when unregistering.
        if (container.Content is IFlowLayoutReportElement)
        {
          _flowCoordinator.RegisterFlowContainer(container);
        }
        else if (container.Content is ICloneableContent)
        {
          _cloneableContentHandler.RegisterCloneableContainer(container);
        }

        // Reached only after every step above has succeeded, so a load that throws leaves no map
        // entry.
        _elementInfoLookup[elementId] = new ReportElementInfo(elementType, reportElement.InstanceId);
        _knownElements[elementId] = container;

        return container;
      }
      catch (Exception e)
      {
        _logger.WriteError(string.Format(CultureInfo.InvariantCulture, "The element \"{0}\" did not load", elementType));
        _logger.TraceException(e);
        // The dialog text includes the full exception text and its stack trace.
        _dialogService.ShowWarningMessageBox("Error", String.Format("The element \"{0}\" did not load due to the following error {1}\n\nStackTrace = {2}", elementType, e.ToString(), e.StackTrace), JalvetroMessageBoxButtons.OK);
        return null;
      }
    }

    /// <summary>
    /// Monochrome synchronization also applies preliminary mode, so this one call covers all three
    /// switches.
    /// </summary>
    private void SynchronizeElement(IReportElement element)
    {
      SynchronizeMonochromeModeOnElementWithMonochromeSwitch(element);
      SynchronizeAnonymousModeOnElementWithAnounymousSwitch(element);
    }

    /// <summary>
    /// Builds a container for an element that the multipage coordinator already holds, instead of
    /// creating one through the provider. When inheritedWidth has a value, the model is resized to
    /// it while X, Y and height are kept; for example, an element 120 wide given 300 becomes 300
    /// wide at the same position. Only monochrome and preliminary state are applied here, and no
    /// flow or cloneable registration takes place.
    /// </summary>
    public IContainerElementViewModel AddMultiPageElement(string elementType, ReportElementId elementId, double? inheritedWidth)
    {
      var multiPageElement = _multiPageElementCoordinator.GetReportElementById(elementId);

      if (multiPageElement == null)
      {
        // IReportElement has been cut off although the model is stored in the model.
        return null;
      }

      var elementModel = _currentReportDocument.ReportDocument.GetElementById(elementId);

      // if possible inherit width
      if (inheritedWidth.HasValue)
      {
        ((IReportElementModelInternal)elementModel).Resize(elementModel.X, elementModel.Y, inheritedWidth.Value, elementModel.Height);
      }

      IContainerElementViewModel container = null;
      container = _containerFactory.CreateInstance();
      container.Initialize(multiPageElement, elementModel);

      SynchronizeMonochromeModeOnElementWithMonochromeSwitch(multiPageElement);

      // Top-level entries are multipage-type elements without a parent; all others are stored as
      // children and are left out of the instance-id lookup.
      if (IsMultiPageParent(elementType, multiPageElement))
      {
        _elementInfoLookup[elementId] = new ReportElementInfo(elementType, multiPageElement.InstanceId);
        _knownElements[elementId] = container;
      }
      else
      {
        _knownChildElements[elementId] = container;
      }

      return container;
    }

    public ReportElementSettingsVO GetElementSettingsVo(ReportElementId elementId)
    {
      return _reportElementSettingsReadModel.GetReportElementSettings(elementId);
    }

    /// <summary>
    /// Unregisters, disposes and tears down a top-level container, or only tears down a child
    /// container. An unknown id does nothing apart from the lookup cleanup. Coordinator
    /// unregistration and PDF disposal come before Teardown, and the map entry is removed last.
    /// </summary>
    public void RemoveElement(ReportElementId elementId)
    {
      IContainerElementViewModel container;
      if (_knownElements.TryGetValue(elementId, out container))
      {
        if (container.Content is IFlowLayoutReportElement)
        {
          _flowCoordinator.UnregisterFlowContainer(container);
        }
        else if (container.Content is ICloneableContent)
        {
          _cloneableContentHandler.UnRegisterCloneableContainer(container);
        }

        // PDF content is disposed here only for top-level containers.
        if (container.Content is IPdfElementViewModel)
        {
          ((IPdfElementViewModel)container.Content).Dispose();
        }

        container.Teardown();
        _knownElements.Remove(elementId);
      }
      else if (_knownChildElements.TryGetValue(elementId, out container))
      {
        container.Teardown();
        _knownChildElements.Remove(elementId);
      }

      // Cleared for any id, whether or not a container was found.
      if (_elementInfoLookup.ContainsKey(elementId))
        _elementInfoLookup.Remove(elementId);
    }

    public bool TryGetElement(ReportElementId elementId, out IContainerElementViewModel containerElement)
    {
      return _knownElements.TryGetValue(elementId, out containerElement);
    }

    public bool TryGetInstanceIdFromElementId(ReportElementId id, out Guid instanceId)
    {
      if (_elementInfoLookup.ContainsKey(id))
      {
        instanceId = _elementInfoLookup[id].InstanceId;
        return true;
      }
      instanceId = Guid.Empty;
      return false;
    }

    public bool TryGetChildElement(ReportElementId elementId, out IContainerElementViewModel containerElement)
    {
      return _knownChildElements.TryGetValue(elementId, out containerElement);
    }

    /// <summary>
    /// Reverse lookup by a linear scan over top-level entries. It returns the first matching pair;
    /// with no match it sets elementId to null and returns false.
    /// </summary>
    public bool TryGetElementInstanceId(Guid instanceId, out ReportElementId elementId)
    {
      elementId = null;
      foreach (var pair in _elementInfoLookup.Where(pair => pair.Value.InstanceId == instanceId))
      {
        elementId = pair.Key;
        return true;
      }

      return false;
    }

    public void Reset()
    {
      _elementInfoLookup.Clear();
      foreach (IContainerElementViewModel container in _knownElements.Values)
      {
        container.Teardown();
      }

      foreach (IContainerElementViewModel container in _knownChildElements.Values)
      {
        container.Teardown();
      }

      _knownElements.Clear();
      _knownChildElements.Clear();
    }

    /// <summary>
    /// Switches top-level containers first, then cloneable content, then repopulates the flow area
    /// with false; SetPrintMode follows the same order with true. Child containers are not switched
    /// directly.
    /// </summary>
    public void SetDesignMode()
    {
      foreach (IContainerElementViewModel container in _knownElements.Values)
      {
        container.SwitchToDesignMode();
      }

      _cloneableContentHandler.SetDesignMode();
      _flowCoordinator.RepopulateFlowArea(false);
    }

    public void SetPrintMode()      
    {
      foreach (IContainerElementViewModel container in _knownElements.Values)
      {
        container.SwitchToPrintMode();
      }

      _cloneableContentHandler.SetPrintMode();
      _flowCoordinator.RepopulateFlowArea(true);
    }

    /// <summary>
    /// Renders the flow area before cloneable content.
    /// </summary>
    public void DirectRenderFlowArea()      
    {
      _flowCoordinator.DirectRenderFlowArea();
      _cloneableContentHandler.DirectRenderContent();
    }

    /// <summary>
    /// The &amp;&amp; short-circuits, so the cast to IMultipageReportElement is made only for
    /// element types the coordinator reports as multipage.
    /// </summary>
    private bool IsMultiPageParent(string elementType, IReportElement element)
    {
      // ugly but it is due to the requirement that simple data elements loaded into multipages should be treated as multipage elements
      if (_multiPageElementCoordinator.IsMultipageElement(elementType) && ((IMultipageReportElement)element).Parent == null)
        return true;

      return false;
    }

    /// <summary>
    /// Sets the anonymous and preliminary switches from the condition, then passes the condition to
    /// each top-level container.
    /// </summary>
    public void PrintConditionChanged(IReportPrintCondition condition)
    {
      _anaonymousSwitch.IsChecked = condition.Anonymous;
      _preliminaryModeSwitch.IsChecked = condition.Preliminary;
      foreach (IContainerElementViewModel container in _knownElements.Values)
      {
        container.PrintConditionChanged(condition);
      }
    }

    /// <summary>
    /// Elements without monochrome support skip the colour step but still get the preliminary step
    /// at the end.
    /// </summary>
    private void SynchronizeMonochromeModeOnElementWithMonochromeSwitch(IReportElement element)
    {
      var attachable = element as IHandleMonochromeReportElement;

      if (attachable != null)
      {
        if (_monochromeSwitch.IsMonochrome)
          attachable.SwitchToMonochromeMode();
        else
          attachable.SwitchToColorMode();
      }

      SynchronizePreliminaryModeOnElementWithPreliminaryModeSwitch(element);
    }

    private void SynchronizePreliminaryModeOnElementWithPreliminaryModeSwitch(IReportElement element)
    {
      var attachable = element as IHandlePreliminaryReportElement;

      // Both the element capability and the switch are null-checked; without the switch, the
      // element keeps its current preliminary state.
      if ((attachable != null) && (_preliminaryModeSwitch != null))
        attachable.SetPreliminaryMode(_preliminaryModeSwitch.IsPreliminary);
    }

    private void SynchronizeAnonymousModeOnElementWithAnounymousSwitch(IReportElement element)
    {
      var attachable = element as IHandleAnonymousReportElement;

      if (attachable != null)
      {
        attachable.SetAnonymousMode(_anaonymousSwitch.IsAnonymous);
      }
    }
    
    /// <summary>
    /// The notification's content is not read; the current switch value picks monochrome or colour
    /// for every top-level element that supports it.
    /// </summary>
    private void HandleMonochromeSwitchChangedNotification(MonochromeSwitchChangedNotification notification)
    {
      if (_monochromeSwitch.IsMonochrome)
      {
        foreach (var handler in _knownElements.Values.Select(x=>x.Content).OfType<IHandleMonochromeReportElement>())
        {
          handler.SwitchToMonochromeMode();
        }
      }
      else
      {
        foreach (var handler in _knownElements.Values.Select(x => x.Content).OfType<IHandleMonochromeReportElement>())
        {
          handler.SwitchToColorMode();
        }
      }
    }

    private void HandlePreliminaryModeSwitchChangedNotification(PreliminaryModeSwitchChangeNotification obj)
    {
      foreach (var handler in _knownElements.Values.Select(x => x.Content).OfType<IHandlePreliminaryReportElement>())
      {
        // Unlike the other two handlers, this one takes the new value from the notification
        // instead of reading the switch.
        handler.SetPreliminaryMode(obj.IsNewPreliminarySwitch);
      }
    }

    /// <summary>
    /// Reads the switch when the notification arrives and applies it to every top-level element
    /// that supports anonymous mode.
    /// </summary>
    private void HandleAnonymousSwitchChangedNotification(AnonymousSwitchChangedNotification notification)
    {
      foreach (var handler in _knownElements.Values.Select(x => x.Content).OfType<IHandleAnonymousReportElement>())
      {
        handler.SetAnonymousMode(_anaonymousSwitch.IsAnonymous);
      }
    }
  }

  /// <summary>
  /// Immutable pair stored for each top-level element; the lookups in this file read only
  /// InstanceId.
  /// </summary>
  internal sealed class ReportElementInfo
  {
    public ReportElementInfo(string elementType, Guid instanceId)
    {
      ElementType = elementType;
      InstanceId = instanceId;
    }

    internal string ElementType { get; private set; }

    internal Guid InstanceId { get; private set; }
  }
}
