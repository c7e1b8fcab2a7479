/*
 * Stacks its children top to bottom. Each child is placed directly below the previous one's
 * desired height, and the panel reports the sum of those heights as its own height.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;


namespace IxbeVel.Immittance.Presentation.TympCompare
{
    public class TympCompareVerticalPlacingPanel : Panel
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var size = new Size(0, 0);
            double yCoord = 0;

            foreach (UIElement element in Children)
            {
                // The width offered is the panel's current rendered width, not the constraint. The
                // reported width stays 0.
                element.Measure(new Size(ActualWidth, constraint.Height));

                yCoord += element.DesiredSize.Height;
            }

            if (yCoord > size.Height)
                size.Height = yCoord;

            return size;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var finalSize = base.ArrangeOverride(arrangeBounds);

            double yCoord = 0;

            foreach (UIElement element in Children)
            {
                // Each child gets the full panel width and height from its offset down. For
                // example, children wanting 30 and 50 sit at 0 and 30, and the total is 80.
                element.Arrange(new Rect(0, yCoord, arrangeBounds.Width, arrangeBounds.Height));

                yCoord += element.DesiredSize.Height;

            }

            if (yCoord > finalSize.Height)
                finalSize.Height = yCoord;

            return finalSize;

        }
    }
}
