/*
 * Lays out exactly two children side by side, from left to right. When the width is too narrow for
 * both, it shrinks the first child to keep its width-to-height ratio and gives the second child
 * the rest. Any other child count, or a constraint that is unbounded in both directions, yields a
 * fixed 300 by 300 size.
 */
namespace BriteMex.Plugin.Hit.HitFreeStyle
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class HitFreeStylePlacingPanel : Panel
    {
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = constraint;
            // On this path the children are not measured, so arrange uses whatever DesiredSize
            // they already have.
            if ((Children.Count != 2) || (double.IsInfinity(constraint.Width) && double.IsInfinity(constraint.Height)))
            {
                return new Size(300.0, 300.0);
            }
            FrameworkElement firstElement = (FrameworkElement)Children[0];
            FrameworkElement secondElement = (FrameworkElement)Children[1];
            // An unbounded height is replaced by 1000 so the ratio below divides by a finite
            // value.
            double height = double.IsInfinity(constraint.Height) ? 1000.0 : constraint.Height;
            firstElement.Measure(new Size(double.PositiveInfinity, height));
            Size desiredSize = firstElement.DesiredSize;
            // For example, a first child that is 400 wide at a height of 200 gives a ratio of 2.
            double ratio = desiredSize.Width / height;
            secondElement.Measure(new Size(double.PositiveInfinity, height));
            // When there is enough room or the height is unbounded, the constraint is kept, except
            // that an infinite width becomes the sum of both desired widths.
            if (double.IsInfinity(constraint.Height) || (constraint.Width >= (firstElement.DesiredSize.Width + secondElement.DesiredSize.Width)))
            {
                if (double.IsInfinity(constraint.Width))
                {
                    desiredSize = firstElement.DesiredSize;
                    double width = desiredSize.Width;
                    desiredSize = secondElement.DesiredSize;
                    size.Width = width + desiredSize.Width;
                }
            }
            else
            {
                // When the width is too narrow, the second child's MinWidth is reserved first. For
                // example, width 500, MinWidth 100 and ratio 2 give availableWidth 400 and a
                // height of min(200, constraint height).
                double availableWidth = Math.Max(0.0, constraint.Width - secondElement.MinWidth);
                double newHeight = (availableWidth > 0.0) ? Math.Min((double)(availableWidth / ratio), constraint.Height) : 0.0;
                firstElement.Measure(new Size(availableWidth, newHeight));
                desiredSize = firstElement.DesiredSize;
                // The second child gets whatever width the first child did not take.
                double remainingWidth = constraint.Width - desiredSize.Width;
                secondElement.Measure(new Size(remainingWidth, newHeight));
                size.Height = newHeight;
            }
            return size;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size size = base.ArrangeOverride(arrangeBounds);
            double x = 0.0;
            // Each child is placed at its desired size, with no stretching, at a running x offset.
            foreach (UIElement element in Children)
            {
                element.Arrange(new Rect(x, 0.0, element.DesiredSize.Width, element.DesiredSize.Height));
                x += element.DesiredSize.Width;
            }
            return size;
        }
    }
}
