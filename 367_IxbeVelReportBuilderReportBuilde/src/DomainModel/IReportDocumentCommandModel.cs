/*
 * Declares the command side of a report document keyed by ReportDocumentModelId. Page commands
 * (add, insert, remove, clear, size and margin), plus metadata, copy and rotate commands, arrive
 * through the typed ICommandModel interfaces. The methods below load events and add, move, resize,
 * group, layer and remove elements directly. Every method takes a TransactionId first.
 */
using System.Collections.Generic;
using System.Windows;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    /// Command interface to the report.
    /// </summary>
    public interface IReportDocumentCommandModel :
        ICommandModel<ReportDocumentModelId, IDomainCommand<ReportDocumentModelId>>,
        ICommandModel<ReportDocumentModelId, RemovePageCommand>,
        ICommandModel<ReportDocumentModelId, ClearPageCommand>,
        ICommandModel<ReportDocumentModelId, AddPageCommand>,
        ICommandModel<ReportDocumentModelId, InsertPageCommand>,
        ICommandModel<ReportDocumentModelId, SetPageSizeCommand>,
        ICommandModel<ReportDocumentModelId, SetPageMarginCommand>,
        ICommandModel<ReportDocumentModelId, SetReportMetaDataCommand>, 
        ICommandModel<ReportDocumentModelId, CopyElementsCommand>,
        ICommandModel<ReportDocumentModelId, RotateElementCommand>
    {
        /// <summary>
        /// Takes domain events as a params array, so zero, one or many can be passed.
        /// </summary>
        void Load(TransactionId transactionId, params IReportModelDomainEvent[] events);
        /// <summary>
        /// Takes the page, element type, position and settings and returns a ReportElementId.
        /// </summary>
        ReportElementId AddNewElement(TransactionId transactionId, ReportPageId pageId, string elementType, double x, double y, ReportElementSettingsVO settings);
        /// <summary>
        /// Like AddNewElement, but it also takes a parent element id.
        /// </summary>
        ReportElementId AddMultiPageParentElement(TransactionId transactionId, ReportElementId parentId, ReportPageId pageId, string elementType, double x, double y, ReportElementSettingsVO settings);

        void UpdateMultiPageElement(TransactionId transactionId, ReportPageId pageId, ReportElementSettingsVO settings,
            ElementResizedEvent ev);

        /// <summary>
        /// The multi-page resize overloads take a nullable width; ResizeMultipage also takes an
        /// optional nullable height that defaults to null.
        /// </summary>
        void ResizeMultiPageElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width);
        void ResizeMultipage(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width, double? height = null);
        void MoveMultiPageChildren(TransactionId transactionId, ReportElementId elementId, ReportPageId parentPageId, double x, double y);
        /// <summary>
        /// Both flags are required here, unlike RemoveElement, where isParentElementOnTrailingPage
        /// defaults to false.
        /// </summary>
        void RemoveMultiPageElement(TransactionId transactionId, ReportElementId elementId, bool isUpdating,bool isParentElementOnTrailingPage);
        /// <summary>
        /// Takes no page or position, only a type and settings.
        /// </summary>
        ReportElementId AddNewElementToFlow(TransactionId transactionId, string elementType, ReportElementSettingsVO settings);
        ReportElementId AddNewElementToElement(TransactionId transactionId, ReportElementId elementId, string elementType, double x, double y, ReportElementSettingsVO settings);
        /// <summary>
        /// Takes the settings and the ids of the elements to group; UngroupElements takes only the
        /// group's id.
        /// </summary>
        void GroupElements(TransactionId transactionId, ReportElementSettingsVO settings, 
            IEnumerable<ReportElementId> elements);
        void UngroupElements(TransactionId transactionId, ReportElementId groupElementId);
        /// <summary>
        /// Two overloads: this one also names a destination page, and the next has no page
        /// argument.
        /// </summary>
        void MoveElement(TransactionId transactionId, ReportElementId elementId, ReportPageId toPageId, double x, double y, double height, double width);
        void MoveElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double height, double width);
        void MoveElementToLayoutElement(TransactionId transactionId,ReportElementId elementId, ReportElementId containingElementId);
        /// <summary>
        /// Width and height are nullable, so a caller can pass null for either.
        /// </summary>
        void ResizeElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width, double? height);
        void RemoveElement(TransactionId transactionId, ReportElementId elementId, bool isParentElementOnTrailingPage = false);
        void SetMarginsOnElement(TransactionId transactionID, ReportElementId elementId, Thickness margin);
        /// <summary>
        /// The four layering methods each take a sequence of element ids.
        /// </summary>
        void BringElementsForward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds);
        void BringElementsBackward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds);
        void BringElementsToFront(TransactionId transactionId, IEnumerable<ReportElementId> elementIds);
        void BringElementsToBack(TransactionId transactionId, IEnumerable<ReportElementId> elementIds);
        void ShowPageTemplateOnFirstPage(TransactionId transactionId, bool show);
    }
}
