/*
 * Builds the designer control and uses the given view model as its data context.
 */
namespace Jaltatec.Bootstrapper.Configuration.Editors
{
	using System.Windows.Controls;

	public partial class PropertyEditorDesigner : UserControl
	{
		public PropertyEditorDesigner(PropertyEditorDesignerVM viewModel)
		{
			this.InitializeComponent();
			this.DataContext = viewModel;
		}
	}
}
