using System.Windows.Media;
using NorsaVel.GraphLibrary.GraphALaCarte;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// A narrow vertical scale with a marker for a live reading (admittance or pressure) during a
    /// reflex measurement: the marker is one of its shapes, the scale its Y range and ticks.
    /// </summary>
    public class LiveValueIndicatorVM : XYGraphVMBase
    {
        public LiveValueIndicatorVM() : base("LiveValueIndicatorVM")
        {
        }

        /// <summary> YAxisTicks </summary>
        public DoubleCollection YAxisTicks { get { return GetValue<DoubleCollection>("YAxisTicks"); } set { SetValue("YAxisTicks", value); } }

        /// <summary>
        /// Sets the ticks of the scale; with updateAxisConverters the converters are rebuilt at the
        /// last drawn size, so a Y range set just before shows at once.
        /// </summary>
        public void UpdateYAxis(DoubleCollection ticks, bool updateAxisConverters)
        {
            YAxisTicks = ticks;
            if (updateAxisConverters)
            {
                UpdateAxisConverters(CachedSize);
            }
        }
    }
}
