using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Immittance.UIElements
{
    [ExcludeFromCodeCoverage]
    public class ReflexShapesPlacingPanel :Panel
    {
        // Called when child controls must determine their size.
        // constraint is the available size.
        protected override Size MeasureOverride( Size constraint )
        {
            var desiredSize = new Size( 0, 0 );

            double contentWidth = 0;
            foreach (UIElement child in Children)
            {
                child.Measure( new Size( constraint.Width, constraint.Height ) );
                contentWidth += child.DesiredSize.Width;
            }

            // The returned size is always zero, so the parent gets no size from this panel;
            // contentWidth is not used.
            return desiredSize;
        }

        // Called when children needs to be arranged.
        // arrangeBounds is the parent control's size. This method returns the actual size used.
        protected override Size ArrangeOverride( Size arrangeBounds )
        {
            var returnSize = base.ArrangeOverride( arrangeBounds );

            double x = 0;

            foreach (UIElement child in Children)
            {
                // Children are placed side by side at their desired widths, in child order.
                child.Arrange( new Rect( x, 0, child.DesiredSize.Width, arrangeBounds.Height ) );
                x += child.DesiredSize.Width;
            }

            return returnSize;
        }
    }
}
