/*
 * Code-behind for the report settings dialog view, which only loads its XAML content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace IxbeVel.ReportBuilder.ReportBuilder.View.Settings
{
	/// <summary>
	/// Interaction logic for ReportSettingsDialogView.xaml
	/// </summary>
	[ExcludeFromCodeCoverage]
	public partial class ReportSettingsDialogView : UserControl
	{
		public ReportSettingsDialogView()
		{
			InitializeComponent();
		}
	}
}
