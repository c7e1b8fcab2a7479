/*
 * Code-behind that only loads the control's XAML-defined content.
 */
namespace Jaltatec.Bootstrapper.Configuration.Editors
{
	using System.Windows.Controls;

	public partial class PropertyOptionsDesigner : UserControl
	{
		public PropertyOptionsDesigner()
		{
			this.InitializeComponent();
		}
	}
}
