/*
 * Cells panel that makes the first cell fill the whole row. That cell is left-aligned, then
 * measured and arranged over the full arrange size. Every other cell is arranged into an empty
 * rectangle at the origin and takes no space. The panel needs at least one child.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class DataGridSpannedCellPanel : DataGridCellsPanel
    {
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var firstColumn = this.Children[0];
            firstColumn.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            firstColumn.Measure(arrangeSize);
            firstColumn.Arrange(new Rect(arrangeSize));

            for (var i = 1; i < this.Children.Count; i++)
            {
                this.Children[i].Arrange(new Rect(0, 0, 0, 0));
            }

            return arrangeSize;
        }
    }
}
