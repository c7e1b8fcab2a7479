/*
 * Supplies sample data for the Y-monitoring result table at design time: it replaces Measurements
 * with two columns.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.UIElements.YMonitoring;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class YMonResultTableDesignDataVM
        : YMonResultTableVM
    {
        public YMonResultTableDesignDataVM()
        {
            // The items are plain YMonResultColumnVM instances, not the design-data column type,
            // with curves 1 and 2 lasting 22.0 and 19.1.
            Measurements = new ObservableCollection<YMonitoring.YMonResultColumnVM>
            {
                new YMonitoring.YMonResultColumnVM
                {
                    CurveNumber = 1,
                    Duration = 22.0,
                },
                new YMonitoring.YMonResultColumnVM
                {
                    CurveNumber = 2,
                    Duration = 19.1,
                }
            };
        }
    }
}
