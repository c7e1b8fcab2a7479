/*
 * Builds an abstract docked task pane for signal, volume, measurement, simulation and connection
 * controls, each wrapped in a collapsible Expando, and switches which wrapper is shown as the
 * connection state and license status change. The Connected setter drives the switching: it
 * marshals onto the UI thread, skips repeated values, rewires connect-action forwarding and raises
 * ConnectedChanged. A keyboard/media-key hook turns keys into the public click events or direct
 * calls on the signal and volume panels. GetOnTopModeControl moves the same child controls into a
 * small topmost form, and controlOtm_Closing, called when that form is disposed, puts them back
 * into their saved parents and positions.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using BriteMex.MeasureControl;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using BriteMex.TaskBar;

using BriteMex.Diagnostics;

using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
	[ToolboxItem(true)]
	[System.ComponentModel.Designer(typeof(global::BriteMex.TaskBar.TaskPaneDesigner))]
	[TypeDescriptionProvider(typeof(global::BriteMex.LowLevelUtility.AbstractControlDescriptionProvider<ControlPanel, global::BriteMex.TaskBar.TaskPane>))]
	public abstract class ControlPanel : TaskPane, IControlPanel
	{
		private Signal signal;
		protected SimulationControlPanel simulationControlPanel;
		private VolumeControlPanel volume;
		private MeasurementControlPanel measurement;
		private VSMConnect vsmConnect;
		private VSMConnecting vsmConnecting;
		private VSMNoLicense vsmNoLicense;

		protected Expando expandoSignal;
		protected Expando expandoSimulation;
		protected Expando expandoVolume;
		protected Expando expandoMeasurement;
		protected Expando expandoVSMConnect;
		protected Expando expandoVSMConnecting;
		protected Expando expandoVSMNoLicense;
		
		private bool isLicensed;
		IDeviceDisplayInfo deviceDisplayInfo;

		/// <summary>
		/// Smallest pane width; Expandos are clamped to this minus margin2, so 206 - 20 = 186
		/// pixels.
		/// </summary>
		private const int minimumControlPanelWidth = 206;
		/// <summary>
		/// Left inset of a wrapped control and the gap added below it when the Expando's expanded
		/// height is computed.
		/// </summary>
		private const int margin = 10;
		/// <summary>
		/// Total horizontal inset (both sides) taken off the parent width when sizing a wrapped
		/// control.
		/// </summary>
		private const int margin2 = 20;

		private Color colorPressed = Color.LightGray;

		/// <summary>
		/// deviceDisplayInfo and isLicensed are stored before CreateControlPanel runs, because that
		/// virtual call may reach a subclass override (before the subclass constructor body runs)
		/// that calls CreateVSMConnect, which reads deviceDisplayInfo. The no-license panel is
		/// built last so it exists for every subclass.
		/// </summary>
		public ControlPanel(ConnectionState connectionState, bool isLicensed, IDeviceDisplayInfo deviceDisplayInfo)
		{
			this.isLicensed = isLicensed;
			this.deviceDisplayInfo = deviceDisplayInfo;
			CreateMediaHook();
			CreateControlPanel();
			HelpRequested += new HelpEventHandler(ControlPanel_HelpRequested);

			CreateVSMNoLicense();
		}

		/// <summary>
		/// On explicit disposal the hook handler is detached before the hook is disposed, so no key
		/// event can reach this pane afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if ( m_hook != null )
				{
					m_hook.MediaKeyDown -= new MediaKeyEventHandler(m_hook_MediaKeyDown);
					m_hook.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region Events

		/// <summary>
		/// Fires when the Stop button is clicked.
		/// </summary>
		public event EventHandler Stop_Click;
		/// <summary>
		/// Fires when the Snapshot button is clicked.
		/// </summary>
		public event EventHandler Snapshot_Click;
		/// <summary>
		/// Fires when the Delete Selected Curve button is clicked.
		/// </summary>
		public event EventHandler DeleteSelectedCurve_Click;
		/// <summary>
		/// Fires when the Undo button is clicked.
		/// </summary>
		public event EventHandler Undo_Click;
		/// <summary>
		/// Fires when the Redo button is clicked.
		/// </summary>
		public event EventHandler Redo_Click;
		/// <summary>
		/// Fires when the Options button is clicked.
		/// </summary>
		public event EventHandler Options_Click;
		#endregion

		#region scrollbar (window styles are not wrapped by .NET)
		[DllImport("user32", EntryPoint="GetWindowLong")]
		private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);
		[DllImport("user32", EntryPoint="GetWindowLongPtr")]
		private static extern IntPtr GetWindowLong64(IntPtr hWnd, int nIndex);
		[DllImport("user32.dll")]
		private static extern IntPtr GetActiveWindow();
		/// <summary>
		/// Uses GetWindowLong in a 32-bit process and GetWindowLongPtr in a 64-bit one, truncating
		/// the result to int; the style bits tested here fit in the low 32 bits.
		/// </summary>
		internal static int GetWindowLong(IntPtr hWnd, int nIndex)
		{
			if (IntPtr.Size == 4)
				return GetWindowLong32(hWnd, nIndex);
			else
				return (int)GetWindowLong64(hWnd, nIndex);
		}
		const int GWL_WNDPROC    = -4;
		const int GWL_HINSTANCE  = -6;
		const int GWL_HWNDPARENT = -8;
		const int GWL_STYLE      = -16;
		const int GWL_EXSTYLE    = -20;
		const int GWL_USERDATA   = -21;
		const int GWL_ID         = -12;

		const int DS_MODALFRAME      = 0x00000080;  // Can be used with WS_POPUP, results in modal dialog with thicker border
		const int WS_EX_DLGMODALFRAME = 0x00000001;
		const int WS_EX_NOPARENTNOTIFY = 0x00000004;
		const int WS_EX_TOPMOST = 0x00000008;
		const int WS_EX_ACCEPTFILES = 0x00000010;
		const int WS_EX_TRANSPARENT = 0x00000020;
		const int WS_EX_MDICHILD = 0x00000040;
		const int WS_EX_TOOLWINDOW = 0x00000080;
		const int WS_EX_WINDOWEDGE = 0x00000100;
		const int WS_EX_CLIENTEDGE = 0x00000200;
		const int WS_EX_CONTEXTHELP = 0x00000400;
		#endregion

		private MediaKeyHook m_hook;
		#region Media Keys Functions

		/// <summary>
		/// If the on-top form is not the active window and the active window carries
		/// WS_EX_DLGMODALFRAME, the key is ignored so that shortcuts do not act behind a modal
		/// dialog. Escape always stops; the editing shortcuts are handled only while the on-top
		/// form exists; the volume and media keys pass only when MediaKeysEnabled is true.
		/// </summary>
		private void m_hook_MediaKeyDown(object sender, MediaKeyEventArgs e)
		{
			if (controlOtm == null || GetActiveWindow() != controlOtm.Handle)
				if ((GetWindowLong(GetActiveWindow(), GWL_EXSTYLE) & WS_EX_DLGMODALFRAME) != 0)
					return;
			switch (e.KeyCode)
			{
				case Keys.Escape:
					if (Stop_Click != null) Stop_Click(this, e);
					break;
			}
			if (controlOtm != null)
			{
				switch (e.KeyCode)
				{
					// Key codes carry modifiers as flags, so Ctrl+Delete matches only when the
					// combined value is exactly Delete | Control.
					case Keys.Delete | Keys.Control:
						if (DeleteSelectedCurve_Click != null) DeleteSelectedCurve_Click(this, e);
						break;
					case Keys.F5:
						signal.PlayPauseClick();
						break;
					case Keys.F6:
						if (Snapshot_Click != null) Snapshot_Click(this, e);
						break;
					case Keys.Z | Keys.Control:
						if (Undo_Click != null) Undo_Click(this, e);
						break;
					case Keys.Y | Keys.Control:
						if (Redo_Click != null) Redo_Click(this, e);
						break;
					case Keys.M | Keys.Control:
						if (Options_Click != null) Options_Click(this, e);
						break;
				}
			}
			if (!mediaKeysEnabled) return;

			switch (e.KeyCode)
			{
				case Keys.VolumeDown:
					volume.VolumeDown();
					break;
				case Keys.VolumeUp:
					volume.VolumeUp();
					break;
				case Keys.VolumeMute:
					// Mute is caught here but produces no action.
					break;
			}
			switch (e.KeyCode)
			{
				case Keys.MediaPlayPause:
					signal.PlayPauseClick();
					break;
				case Keys.MediaStop:
					if (Stop_Click != null) Stop_Click(this, e);
					break;
				case Keys.MediaNextTrack:
					signal.NextItemClick();
					break;
				case Keys.MediaPreviousTrack:
					signal.PreviousItemClick();
					break;
				case Keys.SelectMedia:
					signal.NextSourceClick();
					break;
			}
		}

		/// <summary>
		/// The hook is installed only when media keys are enabled and none exists yet. Because
		/// mediaKeysEnabled starts false, the call in the constructor leaves m_hook null, and the
		/// hook first appears when MediaKeysEnabled is set to true.
		/// </summary>
		void CreateMediaHook()
		{	// instance media hook only if media keys enabled
			if (!mediaKeysEnabled) return;
			if (m_hook == null)
			{
				m_hook = new MediaKeyHook();
				m_hook.MediaKeyDown += new MediaKeyEventHandler(m_hook_MediaKeyDown);
			}
		}

		#endregion

		#region Creation Functions

		/// <summary>
		/// Base layout holds only the signal and volume panels; subclasses can override this to add
		/// simulation, measurement or connection wrappers. AutoScroll lets the pane scroll when the
		/// expanded wrappers exceed its height.
		/// </summary>
		protected virtual void CreateControlPanel()
		{
			CreateSignal();
			CreateVolume();
			this.AutoScroll = true;
			this.Animate = true;
			ExpandAll();
		}
		/// <summary>
		/// Configures the signal panel's level meter with a 0–120 range, a warning threshold at 50,
		/// a mean-peak marker at 100 and a starting value of 80, then wraps it.
		/// </summary>
		private void CreateSignal()
		{
			this.signal = new Signal();

			this.signal.VolumeView.Maximum = 120;
			this.signal.VolumeView.Minimum = 0;
			this.signal.VolumeView.WarningThresholdOn = true;
			this.signal.VolumeView.WarningThresholdValue = 50;
			this.signal.VolumeView.MeanPeakValue = 100;
			this.signal.VolumeView.MeanPeakOn = true;
			this.signal.VolumeView.Value = 80;

			this.expandoSignal = CreateExpandoWrapper( this.signal );
			this.expandoSignal.Text = StringResource.strSignal;

		}
		/// <summary>
		/// simulationControlPanel must be assigned by the subclass before this runs. It is laid out
		/// first so that its Height is settled when CreateExpandoWrapper reads it.
		/// </summary>
		protected virtual void CreateSimulation()
		{
			simulationControlPanel.PerformLayout();
			expandoSimulation = CreateExpandoWrapper( simulationControlPanel );
			expandoSimulation.Text = StringResource.strSimulation;
			expandoSimulation.PerformLayout();
		}
		protected void CreateMeasurement()
		{
			this.measurement = new BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents.MeasurementControlPanel();
			this.measurement.Enabled = false;
			this.expandoMeasurement = CreateExpandoWrapper( this.measurement );
			this.expandoMeasurement.Text = StringResource.strMeasurement;
		}
		private void CreateVolume()
		{
			this.volume = new BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents.VolumeControlPanel();
			this.volume.Enabled = false;
			this.expandoVolume = CreateExpandoWrapper( this.volume );
			this.expandoVolume.Text = StringResource.strVolume;
		}
		protected void CreateVSMConnect()
		{
			this.vsmConnect = new BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents.VSMConnect(deviceDisplayInfo);
			this.vsmConnect.Enabled = false;
			this.expandoVSMConnect = CreateExpandoWrapper( this.vsmConnect );
			this.expandoVSMConnect.Text = StringResource.strConnection; 
		}
		protected void CreateVSMConnecting()
		{
			this.vsmConnecting = new BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents.VSMConnecting();
			this.vsmConnecting.Enabled = false;
			this.expandoVSMConnecting = CreateExpandoWrapper( this.vsmConnecting );
			this.expandoVSMConnecting.Text = StringResource.strConnecting;
		}
		private void CreateVSMNoLicense()
		{
			this.vsmNoLicense = new VSMNoLicense();
			this.vsmNoLicense.Enabled = false;
			this.expandoVSMNoLicense = CreateExpandoWrapper( this.vsmNoLicense );
			this.expandoVSMNoLicense.Text = StringResource.strLicense;
		}
		/// <summary>
		/// Expando that refuses to be narrower than 186 pixels; a layout request for width 150
		/// becomes 186.
		/// </summary>
		private class MyExpando : Expando
		{
			protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
			{
				if (width < minimumControlPanelWidth - margin2)
					width = minimumControlPanelWidth - margin2;
				base.SetBoundsCore (x, y, width, height, specified);
			}
		}
		/// <summary>
		/// Places the control 10 pixels from the left and 30 from the top, narrower than the
		/// Expando's client area by 20, and anchors it left and right so it stretches with the
		/// Expando. The expanded height follows the control: a control 100 pixels high ends at 130,
		/// so ExpandedHeight becomes 140. Custom layout is turned off so these bounds are kept.
		/// </summary>
		private static Expando CreateExpandoWrapper( Control ctrl )
		{
			Expando exp = new MyExpando();
			//disable custom layout
			exp.AutoLayout = false;
			ctrl.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			ctrl.Bounds = new Rectangle( margin, 30, exp.ClientRectangle.Width - margin2, ctrl.Height );
			exp.ExpandedHeight = ctrl.Bottom + margin;
			ctrl.Parent = exp;
			
			return exp;
		}
		/// <summary>
		/// Leaves any non-zero minimum width already set in place and sets 204 only when none has
		/// been set.
		/// </summary>
		protected void AddHorizScrollbar()
		{
			// Set the minimum size of the auto scroll to force the scrollbar to be created
			if (this.AutoScrollMinSize.Width == 0)
				this.AutoScrollMinSize = new Size( 204, 0 );
		}
		/// <summary>
		/// The three Show methods replace every child of the pane with a single wrapper, so only
		/// one of connect, connecting or no-license is visible at a time.
		/// </summary>
		private void ShowConnection()
		{
			Controls.Clear();
			AddHorizScrollbar();
			Controls.Add(expandoVSMConnect);
		}
		private void ShowConnecting()
		{
			Controls.Clear();
			AddHorizScrollbar();
			Controls.Add(expandoVSMConnecting);
		}
		private void ShowNoLicense()
		{
			Controls.Clear();
			AddHorizScrollbar();
			Controls.Add(expandoVSMNoLicense);
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Invoke Connected SET from another thread.
		/// </summary>
		protected void SetConnected(ConnectionState state)
		{
			// Target of the Invoke in the Connected setter; it re-enters the setter on the UI
			// thread.
			Connected = state;
		}

		/// <summary>
		/// Raised at the end of the Connected setter only after the new state and view have been
		/// applied.
		/// </summary>
		protected void OnConnectedChanged()
		{
			if (ConnectedChanged != null)
				ConnectedChanged(this, EventArgs.Empty);
		}

		#endregion




		#region Properties

		/// <summary>
		/// Lets the first assignment of Connected go through even when it equals the initial
		/// NotConnected value, so the matching view is built once.
		/// </summary>
		private bool connectedInitialized = false;
		private ConnectionState connected = ConnectionState.NotConnected;
		/// <summary>
		/// Get the connected state of the Control Panel.
		/// </summary>
		public ConnectionState Connected
		{
			get
			{
				return connected;
			}
			set
			{
				//Avoid events while no license present
				if (!isLicensed)
				{
					if (controlOtm != null)
						OTMShowConnecting();	// best approximation?
					else
						ShowNoLicense();
					return;
				}
				// The license check runs before the thread check, so an unlicensed pane updates
				// its controls on the calling thread.
				if (InvokeRequired)
				{
					Invoke(new DelegateConnectionState(SetConnected), new object[] {value});
					return;
				}
				if (connectedInitialized && connected == value) return;

				switch (value)
				{
					case ConnectionState.Connected :
						if (controlOtm != null)
							OTMShowControlPanel();
						else
							ShowControlPanel();
						// Once connected, the connect panel is disabled and both connect panels
						// stop forwarding connect actions.
						if ( this.vsmConnect != null )
						{
							this.vsmConnect.PanelEnabled = false;
							this.vsmConnect.ConnectActionChanged -= new ConnectActionEventHandler(vsmConnect_ConnectActionChanged);
							this.vsmConnecting.ConnectActionChanged -= new ConnectActionEventHandler(vsmConnect_ConnectActionChanged);
						}
						break;
					case ConnectionState.Connecting :
						if (controlOtm != null)
							OTMShowConnecting();
						else
							ShowConnecting();
						if ( this.vsmConnecting != null )
							this.vsmConnecting.PanelEnabled = true;
						break;
					default :
						if (controlOtm != null)
							OTMShowConnection();
						else
							ShowConnection();
						if ( this.vsmConnect != null )
						{
							this.vsmConnect.PanelEnabled = true;
							// Removing the handler before adding it keeps at most one subscription
							// when the pane returns to this state several times.
							this.vsmConnect.ConnectActionChanged -= new ConnectActionEventHandler(vsmConnect_ConnectActionChanged);
							this.vsmConnect.ConnectActionChanged += new ConnectActionEventHandler(vsmConnect_ConnectActionChanged);
						}
						if ( this.vsmConnecting != null )
						{
							this.vsmConnecting.ConnectActionChanged -= new ConnectActionEventHandler(vsmConnect_ConnectActionChanged);
							this.vsmConnecting.ConnectActionChanged += new ConnectActionEventHandler(vsmConnect_ConnectActionChanged);
						}
						break;
				}
				// State is stored only after the view has switched, and the flag stops later
				// repeats of the same value from re-running the switch.
				connected = value;
				connectedInitialized = true;
				Invalidate();
				OnConnectedChanged();
			}
		}

		/// <summary>
		/// Has effect only while connecting: passing true disables the connecting panel and false
		/// enables it again.
		/// </summary>
		public void AbortConnecting(bool abort)
		{
			if (connected == ConnectionState.Connecting)
				vsmConnecting.PanelEnabled = !abort;
		}

		/// <summary>
		/// Fires when the Connected state of the
		/// Control Panel changes.
		/// </summary>

		public event EventHandler ConnectedChanged;
		#endregion

		#region Connect/Connecting Stuff
		public event ConnectActionEventHandler ConnectActionChanged;
		/// <summary>
		/// Lets callers raise ConnectActionChanged on behalf of this pane with the given action.
		/// </summary>
		public void OnConnectActionChanged( ConnectAction action )
		{
			if (ConnectActionChanged != null)
				ConnectActionChanged(this,new ConnectActionEventArgs( action));
		}

		#endregion

		#region IControlPanel Members

		public ISignal Signal
		{
			get
			{
				return signal;
			}
		}

		public ISimulation Simulation
		{
			get
			{
				return simulationControlPanel;
			}
		}

		public IVolume Volume
		{
			get
			{
				return volume;
			}
		}

		public IMeasurement Measurement
		{
			get
			{
				return measurement;
			}
		}

		private ConnectionStates connectionStates = ConnectionStates.NotAvailable;
		public ConnectionStates ConnectionStates
		{
			get
			{
				return connectionStates;
			}
			set
			{
				connectionStates = value;
			}
		}

		/// <summary>
		/// Forwards actions from the connect and connecting panels while keeping the original
		/// sender, so subscribers can tell which panel acted.
		/// </summary>
		private void vsmConnect_ConnectActionChanged(object sender, ConnectActionEventArgs e)
		{
			if (ConnectActionChanged != null)
				ConnectActionChanged(sender, e);
		}
		protected abstract void ShowControlPanel();
		#endregion

		private bool mediaKeysEnabled = false;
		/// <summary>
		/// Turning this off unhooks the handler, uninstalls the hook and drops it; turning it on
		/// creates one only if none exists.
		/// </summary>
		public bool MediaKeysEnabled
		{
			get
			{
				return mediaKeysEnabled;
			}
			set
			{
				mediaKeysEnabled = value;
				if (mediaKeysEnabled)
					CreateMediaHook();
				else
					if (m_hook != null)
				{	//have hook and want to get rid of it
					m_hook.MediaKeyDown -= new MediaKeyEventHandler(m_hook_MediaKeyDown);
					m_hook.Uninstall();
					m_hook = null;
				}
			}
		}

		private bool panelEnabled = true;
		/// <summary>
		/// Passes the value to the signal, measurement, simulation and volume panels that have been
		/// created; the connection and license panels are left as they are.
		/// </summary>
		public bool PanelEnabled
		{
			get
			{
				return panelEnabled;
			}
			set
			{
				panelEnabled = value;
				if (signal != null)
					signal.PanelEnabled = value;
				if (measurement != null)
					measurement.PanelEnabled = value;
				if (simulationControlPanel != null)
					simulationControlPanel.PanelEnabled = value;
				if (volume != null)
					volume.PanelEnabled = value;
			}
		}

		#region Help Namespace and Keyword Properties
		private string helpNamespace;
		/// <summary>
		/// Get or set the Help Namespace of this component.
		/// </summary>
		[Category("Misc"),Description("Get or set the Help Namespace of this component.")]
		public string HelpNamespace
		{
			get { return helpNamespace; }
			set { helpNamespace = value; }
		}

		private string helpKeyword;
		/// <summary>
		/// Get or set the Help Keyword of this component.
		/// </summary>
		[Category("Misc"),Description("Get or set the Help Keyword of this component.")]
		public string HelpKeyword
		{
			get { return helpKeyword; }
			set { helpKeyword = value; }
		}
		/// <summary>
		/// Hands this pane's type name together with the help namespace and keyword to the help
		/// logger.
		/// </summary>
		private void ControlPanel_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
		}
		#endregion

		#region On Top Mode
		private OtmForm controlOtm;
		/// <summary>
		/// Parents and positions saved when entering on-top mode, restored by controlOtm_Closing.
		/// </summary>
		Point oldSignalPos;
		Control oldSignalParent;
		Point oldVolumePos;
		Control oldVolumeParent;
		Point oldvsmConnectPos;
		Control oldvsmConnectParent;
		Point oldvsmConnectingPos;
		Control oldvsmConnectingParent;
		Point oldvsmNoLicensePos;
		Control oldvsmNoLicenseParent;
		/// <summary>
		/// Creates the topmost form on the first call and returns the same instance until it is
		/// closed. The connect and connecting panels must already exist, since their parents are
		/// read here. Compact mode is switched on before the client size is computed, so the form's
		/// height is the two compact heights plus 12 (6 above, 6 between, 6 below minus the inner
		/// gap). All children are 174 wide, which is 186 minus a 6-pixel margin on each side. The
		/// connection panels share the signal panel's spot at (6,6) and are told apart by Show and
		/// Hide alone.
		/// </summary>
		public Form GetOnTopModeControl()
		{
			if (controlOtm == null)
			{
				controlOtm = new OtmForm(this);
				controlOtm.ControlBox = false;
				controlOtm.FormBorderStyle = FormBorderStyle.FixedDialog;
				controlOtm.ShowInTaskbar = false;
				controlOtm.TopLevel = true;
				controlOtm.TopMost = true;
				oldSignalParent = this.signal.Parent;
				oldVolumeParent = this.volume.Parent;
				oldvsmConnectParent = this.vsmConnect.Parent;
				oldvsmConnectingParent = this.vsmConnecting.Parent;
				oldvsmNoLicenseParent = this.vsmNoLicense.Parent;
				oldSignalPos = this.signal.Location;
				oldVolumePos = this.volume.Location;
				oldvsmConnectPos = this.vsmConnect.Location;
				oldvsmConnectingPos = this.vsmConnecting.Location;
				oldvsmNoLicensePos = vsmNoLicense.Location;
				signal.CompactMode = volume.CompactMode = true;
				controlOtm.ClientSize = new Size(186, signal.Height + volume.Height + 12);
				controlOtm.SuspendLayout();
				this.signal.Location = new Point(6,6);
				this.volume.Location = new Point(6,this.signal.Bottom + 6);
				this.vsmConnect.Location = new Point(6,6);
				this.vsmConnecting.Location = new Point(6,6);
				this.signal.Parent = this.volume.Parent = controlOtm;
				this.vsmConnect.Parent = this.vsmConnecting.Parent = this.vsmNoLicense.Parent = controlOtm;
				this.signal.Width = this.volume.Width = 
				this.vsmConnect.Width = this.vsmConnecting.Width = this.vsmNoLicense.Width = 174;
				if (!isLicensed)
					OTMShowNoLicense();
				else
					switch (Connected)
					{
						case ConnectionState.Connected:
							OTMShowControlPanel();
							break;
						case ConnectionState.Connecting:
							OTMShowConnecting();
							break;
						case ConnectionState.NotConnected:
							OTMShowConnection();
							break;
					}
				controlOtm.ResumeLayout(true);
				signal.UpdateToolTips();
			}
			return controlOtm;
		}
		/// <summary>
		/// The four OTM methods toggle visibility inside the on-top form instead of clearing
		/// Controls, because all five panels share that one parent there.
		/// </summary>
		void OTMShowControlPanel()
		{
			vsmConnect.Hide();
			vsmConnecting.Hide();
			vsmNoLicense.Hide();
			signal.Show();
			volume.Show();
		}
		void OTMShowConnection()
		{
			signal.Hide();
			volume.Hide();
			vsmConnecting.Hide();
			vsmNoLicense.Hide();
			vsmConnect.Show();
		}
		void OTMShowConnecting()
		{
			signal.Hide();
			volume.Hide();
			vsmConnect.Hide();
			vsmNoLicense.Hide();
			vsmConnecting.Show();
		}
		void OTMShowNoLicense()
		{
			signal.Hide();
			volume.Hide();
			vsmConnect.Hide();
			vsmConnecting.Hide();
			vsmNoLicense.Show();
		}
		/// <summary>
		/// Every panel is made visible again because the docked views rely on Controls.Clear and
		/// Add rather than Hide. The horizontal scroll offset is reset to zero before reparenting
		/// so that restored locations are not shifted. Widths are set to the parent width minus 20,
		/// the same inset CreateExpandoWrapper uses. controlOtm is cleared before the view is
		/// rebuilt, so the Connected setter and the key handler use the docked path from here on.
		/// </summary>
		internal void controlOtm_Closing()
		{
			SuspendLayout();
			signal.Show();
			volume.Show();
			vsmConnect.Show();
			vsmConnecting.Show();
			//restore autoscroll position
			Point autoScrollPosition = AutoScrollPosition;
			autoScrollPosition.X = 0;
			AutoScrollPosition = autoScrollPosition;
			//restore bounds
			this.signal.Parent = oldSignalParent;
			this.volume.Parent = oldVolumeParent;
			this.vsmConnect.Parent = oldvsmConnectParent;
			this.vsmConnecting.Parent = oldvsmConnectingParent;
			this.vsmNoLicense.Parent = oldvsmNoLicenseParent;
			this.signal.Location = oldSignalPos;
			this.signal.Width = oldSignalParent.Width - margin2;
			this.volume.Location = oldVolumePos;
			this.volume.Width = oldVolumeParent.Width - margin2;
			this.vsmConnect.Location = oldvsmConnectPos;
			this.vsmConnect.Width = oldSignalParent.Width - margin2;
			this.vsmConnecting.Location = oldvsmConnectingPos;
			this.vsmConnecting.Width = oldSignalParent.Width - margin2;
			this.vsmNoLicense.Location = oldvsmNoLicensePos;
			this.vsmNoLicense.Width = oldvsmNoLicenseParent.Width - margin2;
			signal.CompactMode = volume.CompactMode = false;
			controlOtm = null;
			if (!isLicensed)
				ShowNoLicense();
			else
				switch (Connected)
				{
					case ConnectionState.Connected:
						ShowControlPanel();
						break;
					case ConnectionState.Connecting:
						ShowConnecting();
						break;
					case ConnectionState.NotConnected:
						ShowConnection();
						break;
				}
			signal.UpdateToolTips();
			ResumeLayout(true);
		}
		#endregion
		#region AudioGram compatibility
		public bool SingleSpeaker
		{
			set {}
		}
		#endregion
	}

	/// <summary>
	/// Topmost host for the pane's controls in on-top mode; it keeps a reference to the owning pane
	/// so it can hand the controls back.
	/// </summary>
	class OtmForm : MeasureForm
	{
		ControlPanel cp;

		public OtmForm(ControlPanel cp)
		{
			this.cp = cp;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing (e);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
		}

		/// <summary>
		/// The controls are returned to the pane before base disposal, which would otherwise
		/// dispose them along with the form's own children.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			cp.controlOtm_Closing();
			base.Dispose (disposing);
		}
	}
}
