/*
 * Abstract stub explicitly implementing ISnapService; each snap method ignores its input and
 * returns 0, or a (0,0) Point.
 */
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    abstract class ISnapServiceContract : ISnapService
    {
        Point ISnapService.GetSnappedCoordinates(Point originalCoordinates) => default;
        double ISnapService.SnapUp(double yCoordinate) => default;
        double ISnapService.SnapDown(double yCoordinate) => default;
        double ISnapService.SnapLeft(double xCoordinate) => default;
        double ISnapService.SnapRight(double xCoordinate) => default;
    }
}
