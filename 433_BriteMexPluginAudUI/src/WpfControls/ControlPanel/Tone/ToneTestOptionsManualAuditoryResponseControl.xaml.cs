/*
 * Code-behind for a WPF measure control for the manual auditory response tone test options; the
 * constructor just loads the XAML layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
	/// <summary>
	/// Interaction logic for ToneTestOptionsManualAuditoryResponseControl.xaml
	/// </summary>
	public partial class ToneTestOptionsManualAuditoryResponseControl : BriteMex.MeasureControl.MeasureControl
	{
		public ToneTestOptionsManualAuditoryResponseControl()
		{
			InitializeComponent();
		}
	}
}
