/*
 * A WPF panel that lays out its children left to right in one row, each at its own desired size.
 * It scales the row's height so that the whole row fits the available width, keeping the
 * proportions it measured.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI
{
    public class PediatricPlacingPanel : Panel
    {
        protected override Size MeasureOverride(Size constraint)
        {
            Size panelDesiredSize = constraint;

            double requiredWidth = 0;
            // An unbounded height is replaced by 500 for the first measuring pass, so that an
            // aspect ratio can still be computed.
            double height = double.IsInfinity(constraint.Height) ? 500 : constraint.Height;

            foreach (UIElement child in this.Children)
            {
                child.Measure(new Size(Double.PositiveInfinity, height));
                requiredWidth += child.DesiredSize.Width;
            }
            // This is the row's width-to-height ratio at the trial height. For example, children
            // 400 wide in total at height 200 give a ratio of 2.
            double aspectRatio = requiredWidth / height;

            // With a finite width and either an overflowing row or an unbounded height, the panel
            // takes the full width and derives the height from it. With width 300 and ratio 2 the
            // height is 150, and the children are measured again at that height. A ratio of 0 (no
            // children, or zero-width children) gives height 0.
            if (!double.IsInfinity(constraint.Width) && (requiredWidth > constraint.Width || double.IsInfinity(constraint.Height)))
            {
                panelDesiredSize.Width = constraint.Width;
                panelDesiredSize.Height = aspectRatio > 0 ? constraint.Width / aspectRatio : 0;

                 //Resize both
                foreach (UIElement child in this.Children)
                {
                    child.Measure(new Size(Double.PositiveInfinity, panelDesiredSize.Height));
                    requiredWidth += child.DesiredSize.Width;
                }
            }
            else
            {
                // A finite height is kept and the width follows the ratio. When both dimensions
                // are unbounded, the panel falls back to a fixed 300 by 300.
                if(!double.IsInfinity(constraint.Height))
                {
                    panelDesiredSize.Width = constraint.Height * aspectRatio;
                    panelDesiredSize.Height = constraint.Height;
                }
                else
                {
                    panelDesiredSize = new Size(300, 300);
                }
            }
            return panelDesiredSize;
        }
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size retVal = base.ArrangeOverride(arrangeBounds);
            double currentX = 0;
            foreach (UIElement child in this.Children)
            {
                // Each child is placed at the top at its desired size, and x advances by each
                // width; widths 100 and 50 land at x 0 and x 100.
                child.Arrange(new Rect(currentX, 0, child.DesiredSize.Width, child.DesiredSize.Height));
                currentX += child.DesiredSize.Width;
            }
            return retVal;
        }

    }
}
