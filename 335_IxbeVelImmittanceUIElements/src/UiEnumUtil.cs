using System;
using System.Windows.Media;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// The vertical axis of the tymp graphs (screen 331, report 332) for a VerticalTympScale.
    /// </summary>
    public static class UiEnumUtil
    {
        // The D scales run from a third of their top below zero up to their top in eight steps:
        // D1_5 gives -0.5, -0.25, .. 1.5 (the axis the tymp compare report starts from). The
        // default scales (455) take D1_5's range for baselined curves (ClosedCavity) and D3's for
        // curves still on the ear canal volume (NotBaselinedDeltaVolume).
        private static double GetTop(VerticalTympScale scale)
        {
            switch (scale)
            {
                case VerticalTympScale.D1_5:
                case VerticalTympScale.ClosedCavity:
                    return 1.5;
                case VerticalTympScale.D3:
                case VerticalTympScale.NotBaselinedDeltaVolume:
                    return 3;
                case VerticalTympScale.D6:
                    return 6;
                default:
                    // D9, and the scales whose ranges nothing gives (Dpapa): the greatest range, as
                    // GetScale falls back to D9.
                    return 9;
            }
        }

        /// <summary>
        /// The ticks of the scale; multiplyByTwo doubles them (the probe tones above 226 Hz).
        /// </summary>
        public static DoubleCollection GetDoubles(this VerticalTympScale scale, bool multiplyByTwo = false)
        {
            var top = GetTop(scale) * (multiplyByTwo ? 2 : 1);
            var ticks = new DoubleCollection();
            for (var i = 0; i <= 8; i++)
            {
                ticks.Add(Math.Round(-top / 3 + i * top / 6, 10));
            }
            return ticks;
        }

        /// <summary>
        /// The smallest D scale that holds min..max; the largest when none does.
        /// </summary>
        public static VerticalTympScale GetScale(double min, double max)
        {
            foreach (var scale in new[] { VerticalTympScale.D1_5, VerticalTympScale.D3, VerticalTympScale.D6 })
            {
                var top = GetTop(scale);
                if (min >= -top / 3 && max <= top)
                    return scale;
            }
            return VerticalTympScale.D9;
        }
    }
}
