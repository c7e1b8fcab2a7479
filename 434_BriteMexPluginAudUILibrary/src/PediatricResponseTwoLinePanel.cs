using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UILibrary {

/// <summary>
/// This panel displays elements as two rows with a line break only when necessary
/// Element desiered size is expected to be (12.75 wide x 12.75 high)
/// </summary>
public class PediatricResponseTwoLinePanel : Panel {
    /// <summary>When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement"/>-derived class.</summary>
    /// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.</returns>
    /// <param name="constraint">An upper limit <see cref="T:System.Windows.Size"/> that should not be exceeded.</param>
    protected override Size MeasureOverride(Size constraint) {
        // With no children, the panel reports Size.Empty and skips the split.
        if (Children.Count == 0) {
            return Size.Empty;
        }
        Size size = constraint;

        var sizeList = new List<Size>();
        foreach (UIElement child in Children) {
            // Unbounded width lets each child report its natural width.
            child.Measure(new Size(Double.PositiveInfinity, constraint.Height));
            sizeList.Add(child.DesiredSize);
        }

        var totalWidth = sizeList.Sum(s => s.Width);

        double accumulatedWidth = 0;
        // Walks back from the last child and moves it to the second row while the first row would
        // not stay wider than the second. Widths 10, 10, 30 give rows of 10+10 and 30. The loop
        // stops at index 1, so the first row always keeps at least two children. Afterwards
        // totalWidth is the first row's width.
        int idxSplit = sizeList.Count - 1;
        while (idxSplit > 1) {
            double w = sizeList[idxSplit].Width;
            if (totalWidth - w > accumulatedWidth + w) {
                break;
            }
            accumulatedWidth += w;
            totalWidth -= w;
            idxSplit--;
        }       

        // idxSplit is the last index of the first row; each row's height is its tallest child.
        double maxHeightFirstRow = sizeList.Where((s,index) => index<=(idxSplit)).Max(s => s.Height);
        double maxHeightSecondRow = 0;
        if (idxSplit < sizeList.Count - 1) {
            maxHeightSecondRow = sizeList.Where((s, index) => index > (idxSplit)).Max(s => s.Height);
        }       

        // With both dimensions unbounded, a fixed 60 × 30 is reported.
        if (Double.IsInfinity(constraint.Width) && Double.IsInfinity(constraint.Height)) {
            return new Size(60, 30);
        }

        // The extra 1 keeps the reported width just above the first row's width.
        if (totalWidth < constraint.Width) {
            size.Width = totalWidth+1;
        }

        var allRowsHeight = maxHeightFirstRow + maxHeightSecondRow+1;
        if (allRowsHeight < constraint.Height) {
            size.Height = allRowsHeight;
        }

        return size;
    }

    /// <summary>When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.</summary>
    /// <returns>The actual size that is used after the element is arranged in layout.</returns>
    /// <param name="arrangeBounds">The <see cref="T:System.Windows.Size"/> this element should use to arrange its child elements.</param>
    protected override Size ArrangeOverride(Size arrangeBounds) {
        Size retVal = base.ArrangeOverride(arrangeBounds);
        double arrangeWidth = 0;
        double totalHeight = 0;
        double dimHeight = 0;
        // Arrangement wraps by the arranged width, not by the split computed in MeasureOverride.
        foreach (UIElement child in Children) {
            //once the entire collection chars wouldn't fit on a line...
            if (arrangeWidth + child.DesiredSize.Width > arrangeBounds.Width) {
                totalHeight += dimHeight; //add the row to... we are growing downwards this row.
                dimHeight = 0;//reset the row
                arrangeWidth = 0;//reset the arranged width
            }
            //arrage the child
            child.Arrange(new Rect(arrangeWidth, totalHeight, child.DesiredSize.Width, child.DesiredSize.Height));
            arrangeWidth += child.DesiredSize.Width; //accumulate the children arranged width
            dimHeight = Math.Max(dimHeight, child.DesiredSize.Height); //only grow the height of the row when it is smaller
        }
        return retVal;
    }
}
}
