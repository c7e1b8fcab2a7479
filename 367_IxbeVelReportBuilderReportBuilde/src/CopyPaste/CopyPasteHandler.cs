/*
 * Copies report elements of the current document to the clipboard as a serialized payload, and
 * pastes such a payload back as a single copy command. Copying describes each element recursively,
 * with its geometry, its settings from the settings read model and its multi-page flag. Flow
 * elements and page elements are stored separately. Getting the elements to paste deserializes the
 * clipboard and checks every element's settings. Pasting then sends them all to the document under
 * one transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    /// <summary>
    /// Copies report elements of the current document to the clipboard, with their position,
    /// size, margins, settings and sub-elements, and pastes them into a page of the document as one
    /// copy command. Elements of the page template and of the pages keep their page order from the
    /// first page holding a copied element; flow elements keep their flow order.
    /// </summary>
    [RegisterType(typeof(ICopyPasteHandler))]
    public class CopyPasteHandler : ICopyPasteHandler
    {
        private readonly ICurrentReportDocument _currentReportDocument;
        private readonly IReportElementSettingsReadModel _settingsReadModel;
        private readonly IModelSerializer _modelSerializer;
        private readonly IClipboardService _clipboardService;
        private readonly ISettingsValidator _settingsValidator;

        public CopyPasteHandler(ICurrentReportDocument currentReportDocument, IReportElementSettingsReadModel settingsReadModel,
            IModelSerializer modelSerializer, IClipboardService clipboardService, ISettingsValidator settingsValidator)
        {
            _currentReportDocument = currentReportDocument;
            _settingsReadModel = settingsReadModel;
            _modelSerializer = modelSerializer;
            _clipboardService = clipboardService;
            _settingsValidator = settingsValidator;
        }

        public void CopyToClipboard(IEnumerable<ReportElementId> elementsToCopy)
        {
            var document = _currentReportDocument.ReportDocument;
            var ids = elementsToCopy.ToList();
            var payload = new ModelPayload();

            // Filtering the document's ordered flow elements, and not the given ids, keeps the
            // flow order whatever order the ids come in.
            payload.AddFlowElements(document.OrderedFlowLayoutElements.Where(x => ids.Contains(x.Id)).Select(x => Describe(document, x)).ToList());

            // Index 0 is the page template and index 1 onward are the pages in document order, so
            // one index space covers both.
            var pageIds = new[] { document.PageTemplate.Id }.Concat(document.Pages.Select(x => x.Id)).ToList();
            var elementsByPage = new Dictionary<int, List<ElementDescriptor>>();
            foreach (var id in ids)
            {
                ReportPageId pageId;
                // Ids on no page, such as flow elements, are skipped here.
                if (document.TryGetPageOfElement(id, out pageId))
                {
                    // Pages are matched by StringId.
                    var pageIndex = pageIds.FindIndex(x => x.StringId == pageId.StringId);
                    if (!elementsByPage.ContainsKey(pageIndex))
                    {
                        elementsByPage[pageIndex] = new List<ElementDescriptor>();
                    }
                    elementsByPage[pageIndex].Add(Describe(document, document.GetElementById(id)));
                }
            }
            if (elementsByPage.Any())
            {
                // Runs from the lowest to the highest used index, adding an empty list for each
                // gap, so relative page positions survive. For example, elements at indexes 2 and
                // 4 give three entries: [page 2 elements], [], [page 4 elements].
                for (var pageIndex = elementsByPage.Keys.Min(); pageIndex <= elementsByPage.Keys.Max(); pageIndex++)
                {
                    payload.AddPage(elementsByPage.ContainsKey(pageIndex) ? elementsByPage[pageIndex] : new List<ElementDescriptor>());
                }
            }

            _clipboardService.ToClipboard(_modelSerializer.Serialize(payload));
        }

        /// <summary>
        /// False when the clipboard holds no copied elements, or elements whose settings are of
        /// another version than their element's here.
        /// </summary>
        public bool GetElementsToPasteFromClipboard(ReportPageId toPageId, TransactionId transactionId, out ModelPayload elementDescriptors)
        {
            var data = _clipboardService.FromClipboard();
            // A missing or unreadable clipboard payload gives false and a null payload.
            if (data == null || !_modelSerializer.TryDeserialize(data, out elementDescriptors))
            {
                elementDescriptors = null;
                return false;
            }
            // Every element at every depth must pass validation. A payload with no elements gives
            // true.
            return elementDescriptors.ElementsInPages.SelectMany(x => x).Concat(elementDescriptors.ElementsInFlow).All(IsValid);
        }

        public bool PasteFromClipboard(ReportPageId toPageId, TransactionId transactionId, ModelPayload elementDescriptors)
        {
            var document = _currentReportDocument.ReportDocument;
            // All page and flow elements go in one CopyElementsCommand under the caller's
            // transaction, targeting the given page.
            document.Process(new CopyElementsCommand(transactionId, document.Id, toPageId, elementDescriptors.ElementsInPages, elementDescriptors.ElementsInFlow));
            return true;
        }

        private bool IsValid(ElementDescriptor element)
        {
            // Recurses into sub-elements, so one invalid nested element rejects the whole payload.
            return _settingsValidator.IsValid(element.Settings) && element.Elements.All(IsValid);
        }

        private ElementDescriptor Describe(IReportDocumentModel document, IReportElementModel element)
        {
            // Sub-elements are described recursively with the same document, so the descriptor
            // tree mirrors the element tree.
            return new ElementDescriptor(element.ElementType, element.X, element.Y, element.Width, element.Height, element.Angle, element.Margin,
                element.IsLayoutElement, _settingsReadModel.GetReportElementSettings(element.Id),
                element.Elements.Select(x => Describe(document, x)).ToList(), document.IsMultiPageElement(element.Id));
        }
    }
}
