/*
 * Declares coordinate snapping, one instance per DI scope: a whole point is snapped at once, or a
 * single coordinate is snapped in a chosen direction along its axis.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    public interface ISnapService : ISingletonInScopeDependency
    {
        Point GetSnappedCoordinates(Point originalCoordinates);
        double SnapUp(double yCoordinate);
        double SnapDown(double yCoordinate);
        double SnapLeft(double xCoordinate);
        double SnapRight(double xCoordinate);
    }
}
