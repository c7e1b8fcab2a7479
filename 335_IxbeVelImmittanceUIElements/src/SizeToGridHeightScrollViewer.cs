using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.GraphLibrary.GraphALaCarte;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// A <see cref="ScrollViewer"/> that has by-passed the
    /// sizing process so that the height of the grid is the
    /// same as the height of the scroll viewer.
    /// 
    /// By-default, the height of the scroll viewer expands to
    /// the height of the content within the scroll viewer.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SizeToGridHeightScrollViewer : ScrollViewer
    {
        protected override Size MeasureOverride(Size constraint)
        {
            // Reporting zero height makes the parent decide the height, so the viewer fills the
            // grid row instead of growing with its content.
            return new Size(base.MeasureOverride(constraint).Width, 0);
        }
    }
}
