using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Immittance2.ImmittanceTestModalities
{
	/// <summary>
	/// Interaction logic for ViewContainer.xaml
	/// </summary>
	public partial class ViewContainer : MeasureControl.MeasureControl
	{
		public ViewContainer()
		{
			// Loads the XAML; the view model is set later through DataContext by the module that
			// creates the container.
			InitializeComponent();
		}
    }
}
