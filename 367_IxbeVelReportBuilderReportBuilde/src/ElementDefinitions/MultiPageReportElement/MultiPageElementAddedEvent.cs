/*
 * Immutable message describing a multi-page element added to a report page. It carries the report
 * document id, the element model and its type name, the target page, the containing view model and
 * the X and Y position. The constructor sets every value once, and the private setters keep them
 * fixed after that.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement
{
    public class MultiPageElementAddedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId { get; private set; }

        /// <summary>
        /// Exposes ReportModelId under the aggregate id name, so both properties always return the
        /// same value.
        /// </summary>
        public ReportDocumentModelId AggregateId { get { return ReportModelId; } }

        public IContainerElementViewModel ContainerElement { get; private set; }

        public IReportElementModel ReportElementModel { get; private set; }

        public string ElementType { get; private set; }

        public double X { get; private set; }

        public double Y { get; private set; }

        public ReportPageId PageId { get; private set; }

        public MultiPageElementAddedEvent(ReportDocumentModelId reportDocumentModelId, IReportElementModel reportElementModel, string elementType, ReportPageId reportPageId, IContainerElementViewModel containerElement, double x, double y)
        {
            X = x;
            Y = y;
            ReportModelId = reportDocumentModelId;
            ReportElementModel = reportElementModel;
            ElementType = elementType;
            PageId = reportPageId;
            ContainerElement = containerElement;
        }
    }
}
