/*
 * Supplies one Y-monitoring result column at design time: curve 1, duration 22.0, with IsLeft set
 * to false.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class YMonResultColumnDesignDataVM
        : YMonitoring.YMonResultColumnVM
    {
        public YMonResultColumnDesignDataVM()
        {
            CurveNumber = 1;
            Duration = 22.0;
            IsLeft = false;
        }
    }
}
