/*
 * Supplies sample data for the live value indicator at design time. The constructor adds one blue
 * shape at point (0, 0), sets three Y ticks and a narrow axis range, and then assigns DesignSize.
 * The DesignSize setter stores the size and rebuilds the axis converters for it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using IxbeVel.Immittance.UIElements.Shapes;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class LiveValueIndicatorVMDesignDataVM : LiveValueIndicatorVM
    {
        public LiveValueIndicatorVMDesignDataVM()
        {
            var shape = new UIElementShape("No debug string")
            {
                ValuePoint = new System.Windows.Point(0, 0),
                FillBrush = Brushes.Blue
            };
            Shapes.Add(shape);
            YAxisTicks = new DoubleCollection
            {
                10.0,
                0.0,
                -10.0,
            };
            XMin = -1.0;
            XMax = 1.0;
            YMin = -0.1;
            YMax = 0.1;
            // DesignSize is assigned last, so UpdateAxisConverters runs after the axis limits
            // above are set.
            DesignSize = new Size(10.0,280.0);
        }

        private Size _size;
        public Size DesignSize
        {
            get { return _size; }
            set
            {
                _size = value;
                UpdateAxisConverters(_size);
            }
        }
    }
}
