/*
 * Event describing trailing elements added under a parent element on a given page of a report
 * document. It also carries an element type, a horizontal position X and an optional width, all
 * stored exactly as passed.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class TrailingElementAddedEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId                        ReportModelId    { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public ReportPageId                                 PageId            { get; private set; }
        public ReportElementId                              ParentId          { get; private set; }
        /// <summary>
        /// The array is stored by reference, not copied, unlike the pasted and reordered events.
        /// Changes made to it after construction are therefore visible through the event.
        /// </summary>
        public Command.TrailingElement[]                    Elements          { get; private set; }
        public string                                       ElementType       { get; private set; }
        public double                                       X                 { get; private set; }
        /// <summary>
        /// Width is nullable and null is kept as null. This matches ReportElementModel, whose Width
        /// also stays null until Resize sets it.
        /// </summary>
        public double?                                      Width             { get; private set; }

        public TrailingElementAddedEvent(ReportDocumentModelId reportModelId, ReportPageId pageId, ReportElementId parentId, Command.TrailingElement[] elements, string elementType, double x, double? width)
        {
            X = x;
            Width = width;
            ReportModelId           = reportModelId;
            PageId                  = pageId;
            ParentId                = parentId;
            Elements                = elements;
            ElementType             = elementType;
        }
    }
}
