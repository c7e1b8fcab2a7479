/*
 * Lays its children out in one row from left to right, each at its desired width and the full
 * arranged height.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Immittance.UIElements
{
    [ExcludeFromCodeCoverage]
    public class ReflexScreeningGraphPlacingPanel : Panel
    {
        protected override Size MeasureOverride( Size constraint )
        {
            var desiredSize = new Size( 0, 0 );
            double contentWidth = 0;
            foreach (UIElement child in Children)
            {
                child.Measure( new Size( constraint.Width, constraint.Height ) );
                contentWidth += child.DesiredSize.Width;
            }

            // Only the width is reported, as the sum of child widths; for children 120 and 80 wide
            // this is 200, and they are arranged at x 0 and 120.
            desiredSize.Width = contentWidth;
            return desiredSize;
        }

        protected override Size ArrangeOverride( Size arrangeBounds )
        {
            var returnSize = base.ArrangeOverride( arrangeBounds );
            double x = 0;
            foreach (UIElement child in Children)
            {
                child.Arrange( new Rect( x, 0, child.DesiredSize.Width, arrangeBounds.Height ) );
                x += child.DesiredSize.Width;
            }

            return returnSize;
        }
    }
}
