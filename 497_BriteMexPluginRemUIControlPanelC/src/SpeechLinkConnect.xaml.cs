/*
 * Shows the panel that asks the user to connect the measurement device, and raises
 * ConnectActionChanged with ConnectAction.Connect when the connect button is clicked. Setting
 * MeasurementDevice chooses the message text and whether the connect button is enabled.
 * PanelEnabled enables the panel and moves keyboard focus to the connect button. The label text,
 * the button state and the Enabled flag are dependency properties that the XAML binds to through
 * the DataContext set in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
	/// <summary>
	/// Interaction logic for SpeechLinkConnect.xaml
	/// </summary>
	public partial class SpeechLinkConnect : BriteMex.MeasureControl.MeasureControl
	{
		#region Data
		private Types.MeasurementDevice measurementDevice;
		#endregion

		#region Dependency Properties
		public static readonly DependencyProperty connectLabelTextProperty
			= DependencyProperty.Register(
			"connectLabelText",
			typeof(string),
			typeof(SpeechLinkConnect),
			new UIPropertyMetadata("The xxx is not connected."));

		/// <summary>
		/// Registered without a default, so it starts as false until MeasurementDevice sets it.
		/// </summary>
		public static readonly DependencyProperty buttonConnectEnabledProperty
			= DependencyProperty.Register(
			"buttonConnectEnabled",
			typeof(Boolean),
			typeof(SpeechLinkConnect),
			new UIPropertyMetadata());

		public static readonly DependencyProperty EnabledProperty
			= DependencyProperty.Register(
			"Enabled",
			typeof(bool),
			typeof(SpeechLinkConnect),
			new UIPropertyMetadata());
		#endregion

		#region Events
		public event ConnectActionEventHandler ConnectActionChanged;
		#endregion

		#region Constructors
		public SpeechLinkConnect()
		{
			this.InitializeComponent();
			// Starts with the generic connection text; MeasurementDevice later replaces it with a
			// device-specific message.
			this.connectLabelText = BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.StringResource.strConnection;
			this.Enabled = true;

			this.Visibility = Visibility.Visible;
			this.DataContext = this; // used for bindings to this controls dependency properties
			this.UpdateLayout();
		}
		#endregion

		#region Properties

		public Types.MeasurementDevice MeasurementDevice
		{
			get
			{
				return measurementDevice;
			}
			set
			{
				measurementDevice = value;
				// Rem gets the not-connected message and an enabled button, HitBox gets the
				// not-present message and a disabled button, and any other device leaves both
				// values unchanged.
				switch (measurementDevice)
				{
					case Types.MeasurementDevice.Rem :
						this.buttonConnectEnabled = true;
						this.connectLabelText = BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.StringResource.strDeviceFreeFitNotConnected;
						break;
					case Types.MeasurementDevice.HitBox:
						this.buttonConnectEnabled = false;
						this.connectLabelText = BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.StringResource.strDeviceHitBoxNotPresent;
						break;

				}

			}
		}

		public bool PanelEnabled
		{
			get
			{
				return Enabled;
			}
			set
			{
				// Sets this control's own Enabled dependency property, not UIElement.IsEnabled.
				Enabled = value;
				// If panel is enabled put focus on 'connect' button
				if (Enabled)
				{
					buttonConnect.Focus();
				}
			}
		}

		public string connectLabelText
		{
			set { SetValue(connectLabelTextProperty, value); }
			get { return (string)GetValue(connectLabelTextProperty); }
		}

		public Boolean buttonConnectEnabled
		{
			set { SetValue(buttonConnectEnabledProperty, value); }
			get { return (Boolean)GetValue(buttonConnectEnabledProperty); }
		}
		public bool Enabled
		{
			set { SetValue(EnabledProperty, value); }
			get { return (bool)GetValue(EnabledProperty); }
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// Exceptions thrown by subscribers are caught and shown in an exception dialog instead of
		/// escaping the click handler.
		/// </summary>
		private void buttonConnect_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Notify parent that 'Connect emplifier' button was pressed
				ConnectActionChanged(this, new ConnectActionEventArgs(ConnectAction.Connect));
			}
			catch (Exception ex)
			{
				BriteMex.Plugin.Rem.UI.ComponentTools.ExceptionHandler.ShowExceptionDialogWpf(BriteMex.Plugin.Rem.ErrorCode.ExceptionCaught, ex, this, true);
			}
		}

		#endregion

	}
}
