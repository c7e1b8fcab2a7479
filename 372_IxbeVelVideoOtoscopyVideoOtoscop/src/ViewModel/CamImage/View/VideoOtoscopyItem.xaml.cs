/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage.View
{
	public partial class VideoOtoscopyItem : UserControl
	{
		public VideoOtoscopyItem()
		{
			InitializeComponent();
		}
	}
}
