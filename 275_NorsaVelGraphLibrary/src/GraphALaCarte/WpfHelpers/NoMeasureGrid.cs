/*
 * A Grid that reports a fixed 1-by-1 desired size and stretches its horizontal tick lines to match
 * its width. Whenever ActualWidth changes, every direct Line child tagged
 * FrameworkElementDescription.HorizontalLine gets its X2 set to the new width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using NorsaVel.GraphLibrary.GraphALaCarte.Shapes;

namespace NorsaVel.GraphLibrary.GraphALaCarte.WpfHelpers
{
    /// <summary>
    /// This grid doesn't call its child to measure themselves,
    /// mainly to avoid the problem with the axis control when laying out ticks.
    /// </summary>
    public class NoMeasureGrid : Grid
    {


        #region Overrides


        /// <summary>
        /// The base call still measures the children; returning 1x1 keeps their size from pushing
        /// this grid or its parent larger.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);
            return new Size(1,1);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only width changes matter here; a height change leaves tagged lines as they are.
            if (!e.Property.Equals(FrameworkElement.ActualWidthProperty))
                return;

            var newActualWidth = (Double) e.NewValue;

            for (Int32 i = 0; i < Children.Count; i++)
            {
                PossiblyCorrectLineLength(Children[i], newActualWidth);
            }

        }

        private void PossiblyCorrectLineLength(UIElement uiElement, double newLength)
        {
            var line = uiElement as Line;
            if (line == null)
                return;

            if (!(line.Tag is FrameworkElementDescription))
                return;

            // Lines with any other tag, or with no tag, keep their length; for example, the
            // untagged vertical X-axis ticks are left alone.
            if ((FrameworkElementDescription) line.Tag != FrameworkElementDescription.HorizontalLine)
                return;

            line.X2 = newLength;
        }

        #endregion

        #region Used Functionalities

        public void AddChild(UIElement child)
        {
            Children.Add(child);
        }

        #endregion

        #region Logging Functionality

        public String DebugString { get; set; }

        #endregion
    }
}
