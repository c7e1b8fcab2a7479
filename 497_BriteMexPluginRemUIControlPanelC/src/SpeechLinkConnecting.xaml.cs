/*
 * Shows the in-progress connection panel, whose abort button raises ConnectActionChanged with
 * ConnectAction.Abort. The panel starts disabled, then enables itself and focuses the abort button
 * when it becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
	/// <summary>
	/// Interaction logic for SpeechLinkConnecting.xaml
	/// </summary>
	public partial class SpeechLinkConnecting : BriteMex.MeasureControl.MeasureControl
	{
		#region Dependency Properties
		public static readonly DependencyProperty EnabledProperty
			= DependencyProperty.Register(
			"Enabled",
			typeof(bool),
			typeof(SpeechLinkConnecting),
			new UIPropertyMetadata());
		#endregion

		#region Events
		public event ConnectActionEventHandler ConnectActionChanged;
		#endregion

		#region Constructors
		public SpeechLinkConnecting()
		{
			this.InitializeComponent();
			this.Enabled = false;
			// This runs before the control is shown; the IsVisibleChanged handler focuses the
			// button again through PanelEnabled once the panel appears.
			this.buttonAbort.Focus();


			this.DataContext = this;  // used for bindings to this controls dependency properties
			this.UpdateLayout();

			this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(SpeechLinkConnecting_IsVisibleChanged);
		}
		#endregion

		#region Event handlers
		private void SpeechLinkConnecting_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Reacts only to becoming visible; hiding the panel does not set PanelEnabled back to
			// false.
			if (this.Visibility == Visibility.Visible)
			{
				PanelEnabled = true;
			}
		}
		#endregion

		#region Properties
		public bool PanelEnabled
		{

			get
			{
				return Enabled;
			}
			set
			{
				Enabled = value;
				if (Enabled)
				{
					this.buttonAbort.Focus();
				}
			}
		}
		public bool Enabled
		{
			set { SetValue(EnabledProperty, value); }
			get { return (bool)GetValue(EnabledProperty); }
		}

		#endregion
		private void buttonAbort_Click(object sender, RoutedEventArgs e)
		{
			if (ConnectActionChanged != null)
			{
				// Passes the clicked button as the sender, not this control.
				ConnectActionChanged(sender, new ConnectActionEventArgs(ConnectAction.Abort));
			}
		}

	}
}
