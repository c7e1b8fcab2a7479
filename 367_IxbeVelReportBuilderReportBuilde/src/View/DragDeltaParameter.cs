using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    /// <summary>
    /// This class wraps two double values for delta x and delta y.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DragDeltaParameter
    {
        public double DeltaX { get; private set; }

        public double DeltaY { get; private set; }

        public DragDeltaParameter(double deltaX, double deltaY)
        {
            DeltaX = deltaX;
            DeltaY = deltaY;
        }
    }
}
