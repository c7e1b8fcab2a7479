/*
 * Code-behind for a user control that asks for its graph's own size when layout offers unbounded
 * space. The DataContext is read as a GraphItem, and the explicit cast throws if it holds another
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage.View
{
    /// <summary>
    /// Interaction logic for CamImageGraph.xaml
    /// </summary>
    public partial class CamImageGraph : UserControl
    {
        private GraphItem ViewModel
        {
            get
            {
                return (GraphItem)DataContext;
            }
        }

        public CamImageGraph()
        {
            InitializeComponent();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The graph size is returned only when width or height is unbounded and both graph
            // dimensions are non-zero; otherwise normal measuring runs.
            if (double.IsInfinity(constraint.Height) || double.IsInfinity(constraint.Width))
            {
                if (ViewModel != null && ViewModel.GraphWidth != 0 && ViewModel.GraphHeight != 0)
                    return GetRequiredSize(ViewModel.GraphWidth, ViewModel.GraphHeight);
            }
            return base.MeasureOverride(constraint);
        }

        private Size GetRequiredSize(double width, double height)
        {
            return new Size(width, height);
        }
    }
}
