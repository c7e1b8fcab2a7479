/*
 * Lays out symbol children in two lines for measuring. Every child is measured at unlimited width,
 * and tail children move to a second line while that keeps the first line at least as wide as the
 * second. The desired size is the first line's width plus the sum of both line heights. Arrange
 * then places children left to right and starts a new row whenever the next child would pass the
 * arranged width.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Audiometry.PediatricPresentation.Symbols
{
    public class PediatricResponseTwoLinePanel : Panel
    {
        /// <summary>
        /// With exactly this many children, the tenth child's width is taken off the desired width.
        /// </summary>
        private const int MaxElementCount = 10;

        protected override Size MeasureOverride(Size constraint)
        {
            if (Children.Count == 0)
            {
                return Size.Empty;
            }

            var panelDesiredSize = constraint;
            var sizes = new List<Size>();

            foreach (UIElement child in Children)
            {
                child.Measure(new Size(double.PositiveInfinity, constraint.Height));
                sizes.Add(child.DesiredSize);
            }

            var widthOfAllChildren = sizes.Sum(s => s.Width);
            var widthOfFirstLine = 0.0;
            // Index of the last child on the first line; children after it form the second line.
            // The loop stops at 1, so children 0 and 1 are never moved.
            var idxSplit = sizes.Count - 1;

            // Despite the names, widthOfAllChildren shrinks to the first line's width and
            // widthOfFirstLine grows into the second line's width. Example with four children 10
            // wide: moving child 3 leaves 30 against 10. Moving child 2 leaves 20 against 20,
            // since 20 < 20 is false. The loop then ends at index 1, keeping children 0 and 1 on
            // the first line.
            while (idxSplit > 1)
            {
                var widthOfElementAtSplit = sizes[idxSplit].Width;
                if (widthOfAllChildren - widthOfElementAtSplit < widthOfFirstLine +
                    widthOfElementAtSplit)
                    break;
                widthOfFirstLine += widthOfElementAtSplit;
                widthOfAllChildren -= widthOfElementAtSplit;
                idxSplit--;
            }

            var maxHeightFirstLine = sizes.Where((s, index) => index <= idxSplit).Max(s => s.Height);

            var maxHeightSecondLine = 0.0;
            if (idxSplit < sizes.Count - 1)
            {
                maxHeightSecondLine = sizes.Where((s, index) => index > idxSplit).Max(s => s.Height);
            }

            // Unbounded in both directions, the panel returns a fixed 60 by 30 regardless of its
            // children.
            if (double.IsInfinity(constraint.Width) && double.IsInfinity(constraint.Height))
            {
                return new Size(60, 30);
            }

            // Uses the first line's width plus 1 when it fits; otherwise the constraint width is
            // kept.
            if (widthOfAllChildren < constraint.Width)
            {
                panelDesiredSize.Width = widthOfAllChildren + 1;
            }

            var heightNeeded = maxHeightFirstLine + maxHeightSecondLine + 1;

            if (heightNeeded < constraint.Height)
            {
                panelDesiredSize.Height = heightNeeded;
            }

            if (Children.Count == MaxElementCount) 
                panelDesiredSize.Width = panelDesiredSize.Width - Children[9].DesiredSize.Width;
            return panelDesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var arrangedSize = base.ArrangeOverride(arrangeBounds);

            double x = 0;
            double y = 0;
            double lineHeight = 0;

            foreach (UIElement child in Children)
            {
                // Wrapping uses the arranged width, not the split worked out in measure, so the
                // rows drawn can differ from the two lines measured.
                if (x + child.DesiredSize.Width > arrangeBounds.Width)
                {
                    y = (y + lineHeight);
                    lineHeight = 0;
                    x = 0;
                }

                child.Arrange(
                    new Rect(
                        x,
                        y,
                        child.DesiredSize.Width,
                        child.DesiredSize.Height));

                x += child.DesiredSize.Width;
                lineHeight = System.Math.Max(lineHeight, child.DesiredSize.Height);
            }

            return arrangedSize;
        }
    }
}
