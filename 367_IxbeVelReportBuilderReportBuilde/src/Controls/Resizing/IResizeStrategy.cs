/*
 * Contract for turning one drag step's deltas and handle edges into the element's new bounding
 * Rect.
 */
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.Controls.Resizing
{
    internal interface IResizeStrategy
    {
        Rect Resize(double horizontalDelta, HorizontalResize horizontalResize, double verticalDelta,
            VerticalResize verticalResize);
    }
}
