/*
 * Code-behind for the container view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.View
{
	public partial class LSContainerView
	{
		public LSContainerView()
		{
			this.InitializeComponent();
		}
	}
}
