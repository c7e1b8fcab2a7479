/*
 * A ScrollViewer that reports zero desired width and scrolls to its right end whenever its
 * content's desired width grows. It stores the content's last desired width and compares the new
 * width against it before refreshing it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.GraphLibrary.GraphALaCarte;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// A <see cref="ScrollViewer"/> that scrolls to the end whenever 
    /// the width of the content's <see cref="UIElement.DesiredSize"/> grows.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SizeToGridScrollViewer : ScrollViewer
    {
        #region Construction

        /// <summary>
        /// NaN makes every comparison false, so no scroll happens until a width is stored.
        /// </summary>
        private double _oldContentWidth = double.NaN;

        public SizeToGridScrollViewer()
        {
            // Content is normally still unset here, so the stored width usually stays NaN.
            UpdateContentWidth();
        }

        #endregion Construction

        #region Setting the size of the scroll view and its content

        protected override void OnChildDesiredSizeChanged(UIElement child)
        {
            base.OnChildDesiredSizeChanged(child);

            // Example: a stored 300 and a new 450 scroll right; 450 to 400 does not.
            if (child.DesiredSize.Width > _oldContentWidth)
                ScrollToRightEnd();

            UpdateContentWidth();
        }


        protected override Size MeasureOverride(Size constraint)
        {
            var measure = base.MeasureOverride(constraint);
            // Width 0 lets the parent layout, not the content, decide the viewer's width.
            return new Size(0, measure.Height);
        }

        private void UpdateContentWidth()
        {
            if (Content is UIElement)
                _oldContentWidth = ((UIElement)Content).DesiredSize.Width;
        }

        #endregion Setting the size of the scroll view and its content
    }
}
