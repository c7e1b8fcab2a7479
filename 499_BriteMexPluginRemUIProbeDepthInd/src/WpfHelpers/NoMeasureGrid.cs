/*
 * Grid that measures its children against the given constraint yet always reports a 1×1 desired
 * size, so their sizes never enlarge the parent layout.
 */
using System.Windows.Controls;
using System.Windows;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.WpfHelpers
{
    public class NoMeasureGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            //use constraint, to prevent children measuring overriding sizes
            base.MeasureOverride(constraint);
            return new Size(1, 1);
        }

        public void AddChild(UIElement child)
        {
            Children.Add(child);
        }
    }
}
