/*
 * Code-behind for the combined graph view, which overrides measuring so that unbounded layout
 * passes report the graph's own size.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.View
{
    public partial class LSCombinedGraphView
    {
        private LoudnessGraphBase ViewModel => (LoudnessGraphBase)DataContext;

        public LSCombinedGraphView()
		{
			this.InitializeComponent();
		}

		protected override Size MeasureOverride(Size constraint)
		{
			// With an unbounded width or height, for example in GetRenderedHeight, the view asks
			// for GraphWidth by GraphHeight if both are nonzero.
			if (double.IsInfinity(constraint.Height) || double.IsInfinity(constraint.Width))
			{
				if (ViewModel != null)
				{
					if (ViewModel.GraphWidth != 0 && ViewModel.GraphHeight != 0)
					{
						return new Size(ViewModel.GraphWidth, ViewModel.GraphHeight);
					}
				}
			}
			return base.MeasureOverride(constraint);
		}
    }
}
