/*
 * Adjusts a drag offset so a chosen point lands on the position the snap service returns for it.
 */
using System.Windows;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    public class OffsetCalculator
    {
        private readonly ISnapService _snapService;

        public OffsetCalculator(ISnapService snapService)
        {
            _snapService = snapService;
        }

        public Point CalculateOffset(double x, double y, bool isSnapping, Point targetPointInRelativeCoords)
        {
            // The correction is the distance from the point to its snapped position, added to the
            // offset; offset (10,5) with point (47,22) snapping to (50,20) gives (13,3).
            if (isSnapping)
            {
                var snapCoords = _snapService.GetSnappedCoordinates(targetPointInRelativeCoords);
                var deltaX = snapCoords.X - targetPointInRelativeCoords.X;
                var deltaY = snapCoords.Y - targetPointInRelativeCoords.Y;
                return new Point(x + deltaX, y + deltaY);
            }
            return new Point(x, y);
        }
    }
}
