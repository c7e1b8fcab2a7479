/*
 * Tracks the live multi-page report elements behind ReportElementIds and answers layout questions
 * about them. GetElements creates and initializes a parent element the first time it is asked for,
 * then registers each of its children under new ids. The other lookups, height measurements and
 * page messages only find elements that passed through GetElements first. Heights come from
 * rendering the element through the injected render container, and page breaks are announced on
 * the messenger. RemoveElement and Reset drop registrations, while the contract class returns
 * fixed neutral values instead of tracking anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement
{
    /// <summary>
    /// Should only be used for testing purposes and if class IMultiPageElementCoordinator is not defined for containers levels 
    /// </summary>
    public class MultiPageElementCoordinatorContract : IMultiPageElementCoordinator
    {
        public IList<ReportElementId> GetElements(ReportElementId parentId, string elementType, ReportElementSettingsVO settings)
        {
            return null;
        }

        public double GetElementHeight(ReportElementId elementId)
        {
            return 0.0;
        }

        public double GetElementHeight(ReportElementId elementId, double? savedWidth, double? savedHeight)
        {
            return 0.0;
        }

        public IReportElement GetReportElementById(ReportElementId elementId)
        {
            return null;
        }

        public double SendChildCreatedOnNewPageMessage(ReportElementId elementId, bool showHeader)
        {
            return 0.0;
        }

        public bool IsMultipageElement(string elementType)
        {
            return false;
        }

        public ReportElementId GetParentById(Guid elementGuid)
        {
            return null;
        }

        /// <summary>
        /// new Guid() equals Guid.Empty, which matches the real coordinator's result for an unknown
        /// id.
        /// </summary>
        public Guid RemoveElement(ReportElementId parentElementId)
        {
            return new Guid();
        }
    }

    [RegisterType(typeof(IMultiPageElementCoordinator))]
    public class MultiPageElementCoordinator : IMultiPageElementCoordinator
    {
        private readonly IReportElementProvider _reportElementProvider;
        private readonly IMessenger _messenger;
        private readonly IRenderContainerElement _renderContainerElement;
        /// <summary>
        /// Maps ids to the elements created or collected by GetElements. Every other public method
        /// looks entries up here and falls back to a neutral result when the id is absent.
        /// </summary>
        private readonly Dictionary<ReportElementId, IMultipageReportElement> _multipageReportElements;

        public MultiPageElementCoordinator(IReportElementProvider reportElementProvider, IMessenger messenger, IRenderContainerElement renderContainer)
        {
            _reportElementProvider = reportElementProvider;
            _messenger = messenger;
            _renderContainerElement = renderContainer;
            _multipageReportElements = new Dictionary<ReportElementId, IMultipageReportElement>();
        }

        public IList<ReportElementId> GetElements(ReportElementId parentId, string elementType, ReportElementSettingsVO settings)
        {
            // The parent id always comes first in the result, followed by one id per child; for
            // example, a parent with two children yields three ids.
            var resultId = new List<ReportElementId> { parentId };
            IMultipageReportElement parentElement;
            // Only an unknown parent is created and initialized with the given settings. A parent
            // that is already registered keeps its existing state, and the settings passed in are
            // ignored.
            if (!_multipageReportElements.TryGetValue(parentId, out parentElement))
            {
                parentElement = CreateReportElement(elementType);
                parentElement.Initialize(settings);
                AddMultipageReportElement(parentId, parentElement);
            }
            if (parentElement.Children != null && parentElement.Children.Any())
            {
                foreach (var child in parentElement.Children)
                {
                    // Each call registers the children again under freshly constructed ids rather
                    // than reusing ids from earlier calls.
                    var newChildId = new ReportElementId();
                    AddMultipageReportElement(newChildId, child);
                    resultId.Add(newChildId);
                }
            }
            return resultId;
        }

        public double SendChildCreatedOnNewPageMessage(ReportElementId elementId, bool showHeader)
        {
            // NaN is the result whenever no height is measured: the id is unknown, showHeader is
            // false, or the element is not an IMultipageReportElementFixedSize.
            var headerSize = double.NaN;
            IMultipageReportElement reportElement;
            if (_multipageReportElements.TryGetValue(elementId, out reportElement))
            {
                // The message is sent before any measuring, for every registered element, whether
                // or not a header is shown.
                var message = new NewPageInsertedEvent(reportElement.InstanceId, showHeader);
                _messenger.Send(message);
                if (showHeader && reportElement is IMultipageReportElementFixedSize)
                {
                    headerSize = GetElementHeight(elementId);
                }

            }
            return headerSize;
        }

        public IReportElement GetReportElementById(ReportElementId elementId)
        {
            IMultipageReportElement reportElement;
            if (_multipageReportElements.TryGetValue(elementId, out reportElement))
            {
                return reportElement;
            }
            return null;
        }

        public double GetElementHeight(ReportElementId elementId)
        {
            IMultipageReportElement reportElement;
            if (_multipageReportElements.TryGetValue(elementId, out reportElement))
            {
                var size = _renderContainerElement.RenderElement(reportElement);
                // Renders again while the height is zero but the element is shown, until the
                // rendered size stops changing. Elements
                // without IHandleShowOnlyIfContent count as hidden, so a zero height is accepted
                // for them at once.
                var previousSize = size;
                while(size.Height.Equals(0.0) && IsElementVisible(reportElement))
                {
                    size = _renderContainerElement.RenderElement(reportElement);
                    if (size.Equals(previousSize))
                    {
                        break;
                    }
                    previousSize = size;
                }
                return size.Height;
            }
            // Unregistered ids report a height of 0.0.
            return 0.0;
        }

        public double GetElementHeight(ReportElementId elementId, double? savedWidth, double? savedHeight)
        {
            IMultipageReportElement reportElement;
            if (_multipageReportElements.TryGetValue(elementId, out reportElement))
            {
                Size size;
                // A saved width or height skips the retry loop and renders once, passing NaN for
                // the missing dimension; for example, savedWidth 200 with no savedHeight renders
                // with (200, NaN).
                if (savedWidth.HasValue || savedHeight.HasValue)
                {
                    size = _renderContainerElement.RenderElement(reportElement, savedWidth ?? Double.NaN, savedHeight ?? Double.NaN);
                }
                else
                {
                    // Without saved dimensions this branch repeats the render-until-stable loop of
                    // the single-argument overload.
                    size = _renderContainerElement.RenderElement(reportElement);
                    var previousSize = size;
                    while (size.Height.Equals(0.0) && IsElementVisible(reportElement))
                    {
                        size = _renderContainerElement.RenderElement(reportElement);
                        if (size.Equals(previousSize))
                        {
                            break;
                        }
                        previousSize = size;
                    }
                }
                return size.Height;
            }
            return 0.0;
        }

        private bool IsElementVisible(IMultipageReportElement element)
        {
            // Only elements implementing IHandleShowOnlyIfContent can count as visible, and only
            // while HideElement is false. For all other elements the render loops stop after the
            // first render.
            var showOnlyIfContent = element as IHandleShowOnlyIfContent;
            if(showOnlyIfContent == null)
            {
                return false;
            }
            return !showOnlyIfContent.HideElement;
        }

        private IMultipageReportElement CreateReportElement(string elementType)
        {
            IReportElement newReportElement;
            // An unregistered type name throws InvalidOperationException. A created element that
            // is not an IMultipageReportElement throws InvalidCastException at the cast.
            if (!_reportElementProvider.TryCreateReportElement(elementType, out newReportElement))
            {
                throw new InvalidOperationException("Unknown element type: " + elementType);
            }
            return (IMultipageReportElement)newReportElement;
        }

        public bool IsMultipageElement(string elementType)
        {
            // Null or empty names are rejected before the provider is asked. A type counts as
            // multi-page only when its definition provider implements
            // IMultipageElementDefinitionProvider.
            if (String.IsNullOrEmpty(elementType))
            {
                return false;
            }
            IReportElementDefinitionProvider providerType;
            if (_reportElementProvider.TryGetReportElementProviderType(elementType, out providerType))
            {
                if (providerType as IMultipageElementDefinitionProvider != null)
                {
                    return true;
                }
            }
            return false;
        }

        public Guid RemoveElement(ReportElementId parentElementId)
        {
            if (_multipageReportElements.ContainsKey(parentElementId))
            {
                // Reads the element and its InstanceId before removing the entry, so the id can
                // still be returned afterwards.
                var id = _multipageReportElements[parentElementId];
                var reportId = _multipageReportElements[parentElementId].InstanceId;
                RemoveMultipageReportElement(parentElementId);

                // A top-level element, one with no Parent, also has its Children collection
                // cleared. The children's own registrations under their separate ids stay in the
                // dictionary.
                if (id.Parent == null)
                {
                    id.Children.Clear();
                }
                return reportId;
            }
            // Guid.Empty signals that nothing was registered under the id.
            return Guid.Empty;
        }

        private void AddMultipageReportElement(ReportElementId id, IMultipageReportElement element)
        {
            _multipageReportElements.Add(id, element);
        }

        private void RemoveMultipageReportElement(ReportElementId id)
        {
            _multipageReportElements.Remove(id);
        }

        public void Reset()
        {
            // Drops every registration, so all lookups return their neutral results until
            // GetElements runs again.
            _multipageReportElements.Clear();
        }
    }
}
