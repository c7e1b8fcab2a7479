using BriteMex.Data.Audiogram;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Data.OtherInfoDataHandler;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using EventArgs = System.EventArgs;

namespace BriteMex.Plugin.Aud.UI
{
	//---------------------------------------------------------------------------------
	// ControlPanel class
	//--------------------------------------------------------------------------------- 
	public class ControlPanelWpf : BriteMex.MeasureControl.MeasureControl, IControlPanel, IUpdateControl, IDisposable, IEventRaiser
	{
		#region Private Fields

		protected PublicProcessKeyPreviewPanel FormsControlPanel;
		protected MyElementHost Host;
		private string _helpKeyword;

		protected const int WM_KEYDOWN = 0x0100;
		protected const int WM_KEYUP = 0x0101;
		protected const int WM_SYSKEYDOWN = 0x0104;
		protected const int WM_SYSKEYUP = 0x0105;
		protected const int VK_SHIFT = 0x10;
		protected const int VK_CONTROL = 0x11;
		protected const int VK_MENU = 0x12;

		private ConnectionState _connectionState;

		#endregion

		public void SetHelp(string helpKeyword)
		{
			_helpKeyword = helpKeyword;
		}

		/// <summary>
		/// Generates or returns an existing windows form control for this control.
		/// </summary>
		/// <returns>Windows form</returns>
		public System.Windows.Forms.Control GetFormsControl()
		{
			// Lazily built once; later calls return the same panel, so the host and the handlers
			// for help and key preview are attached only once.
			if (FormsControlPanel != null)
				return FormsControlPanel;

			// The element host wraps this WPF control so it can sit inside the Windows Forms
			// panel, filling it completely.
			Host = new MyElementHost
			{
				Dock = System.Windows.Forms.DockStyle.Fill,
				Child = this, //this == ControlPanel_t2010:UserControl in ControlPanel_200_2010.xaml
				Text = "ElementHost"
			};

			FormsControlPanel = new PublicProcessKeyPreviewPanel();
			FormsControlPanel.HelpRequested += FormsControlPanel_HelpRequested;

			FormsControlPanel.Controls.Add(Host);
			FormsControlPanel.Text = "controlPanel";

			Host.PreviewKeyDown += host_PreviewKeyDown;

			return FormsControlPanel;
		}

		private void FormsControlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			if (!String.IsNullOrWhiteSpace(_helpKeyword))
			{
				// Help is shown only when a keyword has been set through SetHelp; a null, empty or
				// whitespace keyword leaves F1 doing nothing here.
				HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, _helpKeyword, hlpevent);
			}
		}

		/// <summary>
		/// Rebuilds a Win32 key-down message from the Forms key event and feeds it to the panel's
		/// key preview, so the panel's shortcut handling sees keys typed into the WPF child.
		/// </summary>
		private void host_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			//skip general key handling if event was MyElementHost has already handled or
			//if there is a TextBox focused. (The need for text box handling will go away in the new process manager)
			if (Keyboard.FocusedElement is TextBoxBase ||
				Keyboard.FocusedElement is MenuBase ||
				Keyboard.FocusedElement is MenuItem
				)
			{
				return;
			}

			bool isKeyDown = true;
			bool isExtendedKey = false;
			// Without a Win32 window behind this visual there is no handle to address the message
			// to, so the key is dropped.
			HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
			if (hwndSource == null) return;

			var vkMsg = new System.Windows.Forms.Message();
			vkMsg.HWnd = hwndSource.Handle;
			vkMsg.Msg = WM_KEYDOWN;
			Key key = KeyInterop.KeyFromVirtualKey((int)e.KeyCode);
			// Keys with no WPF mapping are ignored.
			if (key == Key.None)
			{
				return;
			}

			bool isWindowKey = false;
			int virtualKeyCode = KeyInterop.VirtualKeyFromKey(key);
			// Modifier keys are reduced to their generic codes (Shift 0x10, Ctrl 0x11, Alt 0x12).
			// Right-side modifiers and Left Alt also set the extended-key flag; Left Ctrl and Left
			// Shift do not.
			switch (key)
			{
				case Key.RightAlt:
					isWindowKey = true;
					virtualKeyCode = VK_MENU;
					break;
				case Key.RightCtrl:
					isWindowKey = true;
					virtualKeyCode = VK_CONTROL;
					break;
				case Key.RightShift:
					isWindowKey = true;
					virtualKeyCode = VK_SHIFT;
					break;
				case Key.LeftAlt:
					isWindowKey = true;
					virtualKeyCode = VK_MENU;
					break;
				case Key.LeftCtrl:
					virtualKeyCode = VK_CONTROL;
					break;
				case Key.LeftShift:
					virtualKeyCode = VK_SHIFT;
					break;
			}

			vkMsg.WParam = new IntPtr(virtualKeyCode);
			// lParam layout: bits 0-15 hold the repeat count (1), bit 24 the extended-key flag,
			// bit 30 the previous key state, and bit 31 the transition state. Because isKeyDown is
			// always true and isExtendedKey always false, only bit 24 can vary, so right Ctrl
			// gives 0x01000001 and a plain key gives 0x00000001.
			int lParam = 1;
			int extendedKeyBit = (isWindowKey ? 1 << 24 : 0);
			int oldStateBit = ((isExtendedKey || !isKeyDown) ? 1 << 30 : 0);
			int isKeyDownBit = (isKeyDown ? 0 : unchecked((int)0x80000000));
			lParam |= extendedKeyBit | oldStateBit | isKeyDownBit;
			vkMsg.LParam = new IntPtr(lParam);

			// The preview result tells the host whether the key was consumed.
			Host.KeyHandled = FormsControlPanel.PublicProcessKeyPreview(ref vkMsg);
		}

		public virtual Boolean IsEasyMode
		{
			get { return false; }
		}

		//-------------------------------------------------------------------	
		/// <summary>
		/// Event handler for the BackgroundWorker (scan)
		/// Handles the Percent Complete Event
		/// </summary>
		public void ScanProgressChanged(int progressPercentage, object userState)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// TabScreening's connection state. If it is changed visual updates might occure.
		/// </summary>
		public ConnectionState ConnectionState
		{
			get { return _connectionState; }
			set
			{
				// Setting the same state again does nothing, so subclasses see
				// UpdateConnectionState only on a real change.
				if (value == _connectionState)
					return;
				_connectionState = value;
				UpdateConnectionState(value);
			}
		}

		protected virtual void UpdateConnectionState(ConnectionState newConnectionState)
		{
		}


		//--------------------------------------------
		/// <summary>
		/// Called by the FrameWorkMain when a broadcast notification occurs to all plugins.
		/// </summary>
		/// <param name="notificationId">The notification identifier.</param>
		public virtual void HandleNotification(NotificationId notificationId)
		{
		}
		//--------------------------------------------
		/// <summary>
		/// handles stimulus command from main framework or foreign plugin (ex: loudness balance)
		/// </summary>
		/// <param name="measSettings"></param>
		public void Stimulus(IMeasurementSettings measSettings)
		{
		}
		//-------------------------------------------------
		/// <summary>
		/// Gets or sets the test mode of the control
		/// </summary>
		public String TestMode { get; set; }

		/// <summary>
		/// Set support state to control.
		/// </summary>
		public void SetSupportState(ControlPanelSupport supportState)
		{
            // Only full support is accepted; any other state throws.
            if (supportState != ControlPanelSupport.Full)
            {
                throw new NotImplementedException();
            }
        }

		/// <summary>
		/// get support state from control.
		/// </summary>
		public ControlPanelSupport? GetSupportState()
		{
			return null;
        }

		/// <summary>
		/// Is Test Running
		/// </summary>
		public Boolean TestRunning { get; set; }

		/// <summary>
		/// Tests Paused
		/// </summary>
		public Boolean TestPaused { get; set; }

		/// <summary>
		/// Has a storegne mismatch ocuured
		/// </summary>
		public Boolean Mismatch { get; set; }

		/// <summary>
		/// Patient Name
		/// </summary>
		public String Patient { get; set; }

		/// <summary>
		/// Patient Id
		/// </summary>
		public String PatientId { get; set; }

		/// <summary>
		/// Device Name
		/// </summary>
		public String Device { get; set; }

		public virtual string DeviceName { get { return "Alligator"; } }

		public virtual void UpdateViews(IAudioMeasurement audiogram)
		{
		}


		public event EventHandler ConnectClicked;
		public event EventHandler CancelConnectClicked;

		public event EventHandler<EventArgs<CPCommandDescriptor>> Command;
		public event EventHandler<EventArgs> UICommand;

		#region Implementing WpfControl interface

		//--------------------------------------------
		/// <summary>
		/// Called by the ControlPanel_200_2010 UserControl when the ConnectButton is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ConnectButtonClick(object sender, RoutedEventArgs e)
		{
			if (ConnectClicked != null)
				ConnectClicked(this, new EventArgs());
		}
		//--------------------------------------------
		/// <summary>
		/// Called by the ControlPanel_200_2010 UserControl when the CancelButton is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			if (CancelConnectClicked != null)
				CancelConnectClicked(this, new EventArgs());
		}

		/// <summary>
		/// Both overloads wrap the command, argument and channel into one descriptor and raise it
		/// through the Command event; nothing happens when there are no subscribers.
		/// </summary>
		public void OnCommand(CPCommandID commandId, object argument, Channel channel)
		{
			if (Command != null)
				Command(this, new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(commandId, argument, channel)));
		}

		protected void OnCommand(CPCommandID commandId, object argument, VirtualChannel? channel)
		{
			if (Command != null)
				Command(this, new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(commandId, argument, channel)));
		}

		public void OnUICommand(EventArgs e)
		{
			if (UICommand != null)
				UICommand(this, e);
		}
		#endregion Implementing WpfControl interface

		public virtual void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
		{
		}

		public virtual void UpdateControl(IConfiguration configParam)
		{
		}

		public void Dispose()
		{
		}
	}//eof: ControlPanel

}//eof: namespace UI
