/*
 * Returns an offset from a circle's center at 45 degrees toward the lower left, 10% beyond the
 * radius: diameter 100 gives about (-38.9, 38.9).
 */
using System;
using System.Windows;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    static class CircleGeometry
    {
        internal static Point GetLetterOffset(double diameter)
        {
            // 1: sqrt(2)
            // diameter: x
            var offsetLetterX = -diameter / (Math.Sqrt(2) * 2) * 1.1;
            var offsetLetterY = -offsetLetterX;

            return new Point(offsetLetterX, offsetLetterY);
        }
    }
}
