/*
 * XY graph view model with fixed axis limits: x runs from 0 to 2 and y from -0.15 to 0.05.
 */
namespace IxbeVel.Immittance.UIElements
{

    using NorsaVel.GraphLibrary.GraphALaCarte;

    public class ReflexThresholdReportDeflectionGraphVM : XYGraphVMBase
    {
        public ReflexThresholdReportDeflectionGraphVM() : base("No debug string")
        {
            XMin = 0.0;
            XMax = 2;
            YMin = -0.15;
            YMax = 0.05;
        }
    }
};
