/*
 * Implements the report document command model with no behaviour. It has ten explicit
 * ICommandModel Process handlers, one for each command type plus the generic IDomainCommand
 * handler, and the IReportDocumentCommandModel methods, all with empty bodies; the methods that
 * create elements return null. Every method other than the Process handlers takes a TransactionId
 * as its first argument. All members except AddMultiPageParentElement are explicit interface
 * implementations, so they can be called only through an interface-typed reference, and the class
 * is abstract.
 */
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>
    ///     Internal abstract class Implementation of <see cref="ICommandModel{Id,Command}" />
    ///     with <see cref="ReportDocumentModelId" />
    ///     and all the specific DomainCommands.
    /// </summary>
    internal abstract class IReportDocumentCommandModelContract : IReportDocumentCommandModel,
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
        /// A call made through a specific ICommandModel interface for one command type goes to that
        /// interface's own handler below. This handler is reached only through the
        /// IDomainCommand&lt;ReportDocumentModelId&gt; interface.
        /// </summary>
        void ICommandModel<ReportDocumentModelId, IDomainCommand<ReportDocumentModelId>>.Process(IDomainCommand<ReportDocumentModelId> cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, RemovePageCommand>.Process(RemovePageCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, ClearPageCommand>.Process(ClearPageCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, AddPageCommand>.Process(AddPageCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, InsertPageCommand>.Process(InsertPageCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, SetPageSizeCommand>.Process(SetPageSizeCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, SetPageMarginCommand>.Process(SetPageMarginCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, SetReportMetaDataCommand>.Process(SetReportMetaDataCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, CopyElementsCommand>.Process(CopyElementsCommand cmd)
        {
        }

        void ICommandModel<ReportDocumentModelId, RotateElementCommand>.Process(RotateElementCommand cmd)
        {
        }

        /// <summary>
        /// Events arrive as a params array, so a caller may pass none at all; the empty body
        /// applies nothing in either case.
        /// </summary>
        void IReportDocumentCommandModel.Load(TransactionId transactionId, params IReportModelDomainEvent[] events)
        {
        }

        /// <summary>
        /// Returns null instead of a new ReportElementId, so a caller gets no id back.
        /// AddMultiPageParentElement, AddNewElementToFlow and AddNewElementToElement do the same.
        /// </summary>
        ReportElementId IReportDocumentCommandModel.AddNewElement(TransactionId transactionId, ReportPageId pageId, string elementType, double x, double y, ReportElementSettingsVO settings)
        {
            return null;
        }

        /// <summary>
        /// This member is public and not an explicit interface implementation, so it can also be
        /// called on a class-typed reference.
        /// </summary>
        public ReportElementId AddMultiPageParentElement(TransactionId transactionId, ReportElementId parentId, ReportPageId pageId, string elementType, double x,
                                                         double y, ReportElementSettingsVO settings)
        {
            return null;
        }

        /// <summary>
        /// Takes a page id, settings and an ElementResizedEvent, and the body reads none of them.
        /// </summary>
        void IReportDocumentCommandModel.UpdateMultiPageElement(TransactionId transactionId, ReportPageId pageId, ReportElementSettingsVO settings, ElementResizedEvent ev)
        {
        }

        /// <summary>
        /// The isParentElementOnTrailingPage flag also appears on RemoveMultiPageElement; neither
        /// body reads it.
        /// </summary>
        void IReportDocumentCommandModel.RemoveElement(TransactionId transactionId, ReportElementId elementId, bool isParentElementOnTrailingPage)
        {
        }

        /// <summary>
        /// Width and height are nullable here and in ResizeElement, whereas ResizeMultiPageElement
        /// takes only a nullable width and no height.
        /// </summary>
        void IReportDocumentCommandModel.ResizeMultipage(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width, double? height)
        {
        }

        void IReportDocumentCommandModel.MoveMultiPageChildren(TransactionId transactionId, ReportElementId elementId, ReportPageId parentPageId, double x,
                                                               double y)
        {
        }

        void IReportDocumentCommandModel.RemoveMultiPageElement(TransactionId transactionId, ReportElementId elementId, bool isUpdating, bool isParentElementOnTrailingPage)
        {
        }

        /// <summary>
        /// Of the two MoveElement overloads, this one takes a target page id and the next one has
        /// no page parameter. Both take the same position and size values.
        /// </summary>
        void IReportDocumentCommandModel.MoveElement(TransactionId transactionId, ReportElementId elementId, ReportPageId toPageId, double x, double y, double height, double width)
        {
        }

        void IReportDocumentCommandModel.MoveElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double height, double width)
        {
        }

        /// <summary>
        /// Takes only the element id and the id of the containing element, with no coordinates.
        /// </summary>
        void IReportDocumentCommandModel.MoveElementToLayoutElement(TransactionId transactionId, ReportElementId elementId, ReportElementId containingElementId)
        {
        }

        void IReportDocumentCommandModel.ResizeElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width, double? height)
        {
        }

        void IReportDocumentCommandModel.ResizeMultiPageElement(TransactionId transactionId, ReportElementId elementId, double x, double y, double? width)
        {
        }

        /// <summary>
        /// The four z-order methods share one signature built on a sequence of element ids. None of
        /// them enumerates the sequence here, so a lazy sequence passed in is never evaluated.
        /// </summary>
        void IReportDocumentCommandModel.BringElementsForward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
        }

        void IReportDocumentCommandModel.BringElementsBackward(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
        }

        void IReportDocumentCommandModel.BringElementsToFront(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
        }

        void IReportDocumentCommandModel.BringElementsToBack(TransactionId transactionId, IEnumerable<ReportElementId> elementIds)
        {
        }

        ReportElementId IReportDocumentCommandModel.AddNewElementToFlow(TransactionId transactionId, string elementType, ReportElementSettingsVO settings)
        {
            return null;
        }

        void IReportDocumentCommandModel.SetMarginsOnElement(TransactionId transactionID, ReportElementId elementId, Thickness margin)
        {
        }

        /// <summary>
        /// Grouping takes settings and a sequence of element ids and returns no group id;
        /// UngroupElements takes only the group's id.
        /// </summary>
        void IReportDocumentCommandModel.GroupElements(TransactionId transactionId, ReportElementSettingsVO settings, IEnumerable<ReportElementId> elements)
        {
        }

        void IReportDocumentCommandModel.UngroupElements(TransactionId transactionId, ReportElementId groupElementId)
        {
        }

        /// <summary>
        /// The x and y are given together with a containing element id rather than a page id.
        /// </summary>
        ReportElementId IReportDocumentCommandModel.AddNewElementToElement(TransactionId transactionId, ReportElementId elementId, string elementType, double x, double y, ReportElementSettingsVO settings)
        {
            return null;
        }

        void IReportDocumentCommandModel.ShowPageTemplateOnFirstPage(TransactionId transactionId, bool show)
        {
        }
    }
}
