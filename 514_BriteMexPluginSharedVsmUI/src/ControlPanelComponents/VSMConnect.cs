namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using StringResource = BriteMex.Plugin.Shared.Vsm.UI.Components.StringResource;

    /// <summary>
    /// Control panel content while no device is connected: the selected device type (or "no
    /// device selected"), a hint and a Connect button, which raises ConnectActionChanged with
    /// ConnectAction.Connect.
    /// </summary>
    public class VSMConnect : UserControl
	{
		private IDeviceDisplayInfo deviceDisplayInfo;
		private Label labelState;
		private Label labelDevice;
		private Label labelHint;
		private Button buttonConnect;

		public event ConnectActionEventHandler ConnectActionChanged;

		public VSMConnect(IDeviceDisplayInfo deviceDisplayInfo)
		{
			this.deviceDisplayInfo = deviceDisplayInfo;
			labelState = ConnectPanelLayout.AddLabel(this, StringResource.strNotConnected, 4);
			labelDevice = ConnectPanelLayout.AddLabel(this, string.Empty, 24);
			labelHint = ConnectPanelLayout.AddLabel(this, StringResource.strPressConnectButton, 44);
			buttonConnect = ConnectPanelLayout.AddButton(this, StringResource.strConnect, 68);
			buttonConnect.Click += new EventHandler(buttonConnect_Click);
			Height = buttonConnect.Bottom + 4;
			UpdateDeviceName();
		}

		/// <summary>
		/// Whether the panel (and its Connect button) takes input; the device name is read again
		/// when the panel is enabled.
		/// </summary>
		public bool PanelEnabled
		{
			get { return Enabled; }
			set
			{
				Enabled = value;
				if (value)
					UpdateDeviceName();
			}
		}

		private void UpdateDeviceName()
		{
			string name = deviceDisplayInfo != null ? deviceDisplayInfo.SelectedDeviceTypeDisplayName : null;
			labelDevice.Text = string.IsNullOrEmpty(name) ? StringResource.strNoDeviceSelected : name;
		}

		private void buttonConnect_Click(object sender, EventArgs e)
		{
			if (ConnectActionChanged != null)
				ConnectActionChanged(this, new ConnectActionEventArgs(ConnectAction.Connect));
		}
	}

    /// <summary>
    /// Control panel content while a connection is being made: a hint and an Abort button, which
    /// raises ConnectActionChanged with ConnectAction.AbortConnecting.
    /// </summary>
    public class VSMConnecting : UserControl
	{
		private Button buttonAbort;

		public event ConnectActionEventHandler ConnectActionChanged;

		public VSMConnecting()
		{
			ConnectPanelLayout.AddLabel(this, StringResource.strConnecting, 4);
			ConnectPanelLayout.AddLabel(this, StringResource.strPressAbortButton, 24);
			buttonAbort = ConnectPanelLayout.AddButton(this, StringResource.strAbort, 48);
			buttonAbort.Click += new EventHandler(buttonAbort_Click);
			Height = buttonAbort.Bottom + 4;
		}

		/// <summary>
		/// Whether the panel (and its Abort button) takes input
		/// </summary>
		public bool PanelEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		private void buttonAbort_Click(object sender, EventArgs e)
		{
			if (ConnectActionChanged != null)
				ConnectActionChanged(this, new ConnectActionEventArgs(ConnectAction.AbortConnecting));
		}
	}

    /// <summary>
    /// Control panel content when the speech map has no licence: it only tells so; nothing in
    /// it connects.
    /// </summary>
    public class VSMNoLicense : UserControl
	{
		public VSMNoLicense()
		{
			Label label = ConnectPanelLayout.AddLabel(this, StringResource.strLicense, 4);
			Height = label.Bottom + 4;
		}
	}

    /// <summary>
    /// Rows of the connection panels: labels and a button stacked at fixed heights.
    /// </summary>
    internal static class ConnectPanelLayout
	{
		internal static Label AddLabel(Control parent, string text, int top)
		{
			Label label = new Label();
			label.Text = text;
			label.AutoEllipsis = true;
			label.Bounds = new Rectangle(4, top, parent.Width - 8, 18);
			label.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			parent.Controls.Add(label);
			return label;
		}

		internal static Button AddButton(Control parent, string text, int top)
		{
			Button button = new Button();
			button.Text = text;
			button.Bounds = new Rectangle(4, top, 90, 24);
			parent.Controls.Add(button);
			return button;
		}
	}
}
