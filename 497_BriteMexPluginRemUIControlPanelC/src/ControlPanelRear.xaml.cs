/*
 * Rear control panel. The base constructor gets a new rear measure group. After the XAML load, the
 * XAML rear group is configured with the sounds, button configurations and configuration and is
 * passed to Initialize with the connect, connecting and expander elements.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Rem.Data.Configuration;
using IxbeVel.MediaConfiguration;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	/// <summary>
	/// Interaction logic for ControlPanelRear.xaml
	/// </summary>
	public partial class ControlPanelRear : ControlPanelBase
	{

		#region local data

		Sounds sounds;
		Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;
		BriteMex.Plugin.Rem.Data.Configuration.Configuration configuration;
		#endregion


		public ControlPanelRear(Types.TestModality testModality,
									BriteMex.Plugin.Shared.Vsm.Types.ConnectionState deviceConnectionState,
									Sounds sounds,
									Dictionary<MeasureButton, IButtonConfig> buttonConfigurations,
									BriteMex.Plugin.Rem.Data.Configuration.Configuration configuration) :
			base(testModality, deviceConnectionState, sounds, buttonConfigurations, new MeasureGroupRear(sounds, buttonConfigurations, configuration))
		{
			// Must run before the named XAML elements below are used.
			InitializeComponent();

			this.buttonConfigurations = buttonConfigurations;
			this.sounds = sounds;
			this.configuration = configuration;

			this.measureGroupRear.InitializeRear(sounds, buttonConfigurations, configuration);

			this.Initialize(
				this.speechLinkConnect,
				this.speechLinkConnecting,
				this.measureGroupRear,
				deviceConnectionState,
				this.measureExpander);

			DataContext = this;
		}

		/// <summary>
		/// Skips InitializeComponent, so the named XAML elements stay null and Initialize is never
		/// called.
		/// </summary>
		public ControlPanelRear()
		{
		}
	}
}
