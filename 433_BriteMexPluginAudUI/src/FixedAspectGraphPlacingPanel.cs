using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// A panel that places graphs side-by-side, keeping their original aspect ratio.
    /// If necessary, the available size is reduced to the maximum that allows the
    /// graphs to fit.
    /// </summary>
    public class FixedAspectGraphPlacingPanel : Panel {
        /// <summary>
        /// Each child is measured with unlimited width so it reports its natural width at the given
        /// height. The aspect ratio is the total width over the height. For example, graphs 400 and
        /// 200 wide at a height of 300 give a ratio of 2.
        /// </summary>
        protected override Size MeasureOverride(Size constraint) {
            var retVal = constraint;
            double totalWidth = 0;
            double maxHeight = 0;
            foreach (UIElement e in Children) {
                e.Measure(new Size(double.PositiveInfinity, constraint.Height));
                totalWidth += e.DesiredSize.Width;
                maxHeight = System.Math.Max(maxHeight, e.DesiredSize.Height);
            }

            // We adjust the Size to keep the aspect ratio of the graphs:
            var aspectRatio = totalWidth / (double.IsInfinity(constraint.Height)
                ? maxHeight : constraint.Height);

            // Width governs when the graphs are too wide or the height is unbounded. With the
            // example above and a width of 300, the result is 300 x 150.
            if ( !double.IsInfinity(constraint.Width) ) {
                if ( totalWidth > constraint.Width 
                    || double.IsInfinity(constraint.Height) )
                {
                    retVal.Width = constraint.Width;
                    retVal.Height = aspectRatio > 0 ? constraint.Width / aspectRatio : maxHeight;

                    // The graphs might change size when 'bigger', so we measure 
                    // them again after enlarging them:
                    foreach ( UIElement e in Children ) {
                        e.Measure(new Size(double.PositiveInfinity, retVal.Height));
                        totalWidth += e.DesiredSize.Width;
                    }
                    return retVal;
                }
            }

            // Otherwise the height governs and the width follows the ratio.
            if ( !double.IsInfinity(constraint.Height) ) {
                retVal.Width = constraint.Height * aspectRatio;
                retVal.Height = constraint.Height;
            } else {
                // Arbitrary default size, as neither the actual width nor the actual
                // height is known:
                retVal = new Size(300, 300);
            }
            return retVal;
        }

        /// <summary>
        /// Children are placed left to right at their desired sizes, top-aligned. They are not
        /// stretched to arrangeBounds.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds) {
            Size arrangeSize = base.ArrangeOverride(arrangeBounds);

            var x = 0.0;
            foreach ( UIElement e in Children ) {
                e.Arrange(new Rect(x, 0,
                    e.DesiredSize.Width, e.DesiredSize.Height));
                x += e.DesiredSize.Width;
            }

            return arrangeSize;
        }
    }
}
