/*
 * Code-behind for a WPF measure control that shows the tone stimulus channel settings; the
 * constructor only loads the XAML-defined layout through InitializeComponent and adds no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
	/// <summary>
	/// Interaction logic for ToneStimChannelSettingsControl.xaml
	/// </summary>
	public partial class ToneStimChannelSettingsControl : BriteMex.MeasureControl.MeasureControl
	{
		public ToneStimChannelSettingsControl()
		{
			InitializeComponent();
		}
	}
}
