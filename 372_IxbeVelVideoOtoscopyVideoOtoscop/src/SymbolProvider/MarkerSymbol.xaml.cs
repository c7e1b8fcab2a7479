using System.Windows.Controls;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.SymbolProvider
{
	/// <summary>
	/// Interaction logic for MarkerSymbol.xaml
	/// </summary>
	public partial class MarkerSymbol : UserControl
	{
		/// <summary>
		/// InitializeComponent creates ParentGrid from the XAML; it is null before this call.
		/// </summary>
		public MarkerSymbol()
		{
			InitializeComponent();
		}
	}
}
