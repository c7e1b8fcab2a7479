/*
 * Supplies sample data for the pressure monitor graph at design time: the constructor adds 40
 * points through the inherited AddPoint.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.UIElements.Calibration;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class PressureMonitorGraphDDVM : PressureMonitorGraphVM
    {
        public PressureMonitorGraphDDVM()
        {
            AddData();
        }

        private void AddData()
        {
            for (int i = 0; i < 40; ++i)
            {
                // For i = 3 the call is AddPoint(3, 30, 120, 90), so the last two values grow by
                // 40 and 30 per step.
                AddPoint(i, 30, i * 40, i * 30);
            }
        }
    }
}
