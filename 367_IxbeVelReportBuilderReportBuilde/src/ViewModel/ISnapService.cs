using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface ISnapService
    {
        Point GetSnappedCoordinates(Point originalCoordinates);
        double SnapUp(double yCoordinate);
        double SnapDown(double yCoordinate);
        double SnapLeft(double xCoordinate);
        double SnapRight(double xCoordinate);
    }
}
