/*
 * Immutable record of one element's id, its vertical position Y and an optional Height, where null
 * means no height is held.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Command
{
    public class TrailingElement
    {
        public ReportElementId ElementId { get; private set; }
        public double Y { get; private set; }
        public double? Height { get; private set; }

        public TrailingElement(ReportElementId elementId, double y, double? height)
        {
            ElementId = elementId;
            Y = y;
            Height = height;
        }
    }
}
