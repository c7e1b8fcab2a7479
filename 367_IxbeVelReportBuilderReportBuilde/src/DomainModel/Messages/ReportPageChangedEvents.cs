/*
 * Two events describing page layout for a report document: one carries the four margins, the other
 * the page width and height. Both are keyed to the document through AggregateId. Neither holds a
 * page id, so nothing in them selects a single page.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    public class ReportPageMarginSetEvent : IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public double Left { get; private set; }
        public double Top { get; private set; }
        public double Right { get; private set; }
        public double Bottom { get; private set; }

        /// <summary>
        /// Parameters come in left, top, right, bottom order. ReportPageModel's constructor takes
        /// top, bottom, left, right instead, so passing values straight from one to the other puts
        /// margins on the wrong sides.
        /// </summary>
        public ReportPageMarginSetEvent(ReportDocumentModelId reportDocumentModelId, double left, double top, double right, double bottom)
        {
            ReportModelId   = reportDocumentModelId;
            Left            = left;
            Top             = top;
            Right           = right;
            Bottom          = bottom;
        }
    }
    


    public class ReportPageSizeSetEvent: IReportModelDomainEvent
    {
        public ReportDocumentModelId ReportModelId { get; private set; }
        public Interface.ReportDocumentModelId AggregateId { get { return ReportModelId; } }
        public double Width { get; private set; }
        public double Height { get; private set; }


        /// <summary>
        /// Width and height are stored unchecked, so zero or negative values pass through.
        /// </summary>
        public ReportPageSizeSetEvent(ReportDocumentModelId reportDocumentModelId, double width,double height)
        {
            ReportModelId   = reportDocumentModelId;
            Width           = width;
            Height          = height;
        }
    }
}
