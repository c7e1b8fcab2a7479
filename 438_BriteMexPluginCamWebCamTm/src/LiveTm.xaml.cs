/*
 * Shows a live camera feed between two side panels of captured pictures, and sends capture, freeze
 * and full-screen commands from keys, the toolbar, camera buttons and the full-screen window into
 * one shared capture path. Setting Active to true subscribes to camera events, starts monitoring
 * and shows the feed; setting it to false undoes this and clears both panels. A capture is stored
 * in DataHandler, and DataHandler's change event rebuilds the panels, whose pictures switch to
 * EditTm when clicked. Through ICameraRemoteControl the feed can move into a floating circular
 * window, and full screen lasts as long as fsVisualBrush exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Plugin.Cam.CircularWindow;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Plugin.Cam.Logic;
using BriteMex.Plugin.Cam.Logic.Configuration;
using BriteMex.Plugin.Cam.WebCamControls;
using BriteMex.Drivers.OTOcamJalvetro;
using Microsoft.Win32;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;
using UserControl = System.Windows.Controls.UserControl;
using BriteMex.LowLevelUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Cam.WebCamTm
{
	/// <summary>
	/// Interaction logic for LiveTm.xaml
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(LiveTm), "res.Camera_16x16.png")]
	[PluginMeta(typeof(Resources), "LiveTm", "LiveTmDescription")]
	public sealed partial class LiveTm : WpfTmBase, ICameraRemoteControl
	{
		/// <summary>
		/// Owns the toolbar and menu returned by ToolBar and Menu; the constructor hooks its
		/// capture, freeze and full-screen requests.
		/// </summary>
		private readonly LiveTmToolbarAndMenu liveToolbarAndMenu;
		/// <summary>
		/// Null while liveFeed sits in innerPanel; non-null while liveFeed is the content of the
		/// floating circular window.
		/// </summary>
		private CircularWindow.CircularWindow floatingLiveFeed;
		/// <summary>
		/// Both LiveTm_Loaded and ShowFloatingLiveFeed subscribe to PropertyChanged, and this flag
		/// keeps ShowOrHideLiveFeed from being added more than once.
		/// </summary>
		private bool listeningToPropertyChanged;

		/// <summary>
		/// Non-null only while the full-screen window is open; IsFullscreen is derived from this
		/// field alone.
		/// </summary>
		private FullScreenVisualBrush fsVisualBrush;
		/// <summary>
		/// Backing value for ICameraRemoteControl.ButtonsEnabled.
		/// </summary>
		private bool remoteButtonsEnabled;

		/// <summary>
		/// DisplayPanels puts this panel and redPanel in grid columns 0 and 2, in an order set by
		/// the configured horizontal order.
		/// </summary>
		private readonly SidePanel bluePanel = new SidePanel { BorderThickness = new Thickness(5, 5, 5, 5), BorderBrush = Brushes.Blue };
		private readonly SidePanel redPanel = new SidePanel { BorderThickness = new Thickness(5, 5, 5, 5), BorderBrush = Brushes.Red };


		public LiveTm()
		{
			InitializeComponent();

			// Adds the panels once at construction; RedisplayPanels removes them before adding
			// them again.
			DisplayPanels();

			Loaded += LiveTm_Loaded;
			Config.Instance.GeneralViewOptions.OptionsChangedId += RedisplayPanels;

			liveToolbarAndMenu = new LiveTmToolbarAndMenu();
			liveToolbarAndMenu.CaptureRequested += CapturePictureFromToolbar;
			liveToolbarAndMenu.ToggleFreezeRequested += ToggleFreezePictureFromToolbar;
			liveToolbarAndMenu.ToggleFullScreenRequested += ToggleFullScreenFromToolbar;

            // Picture changes made elsewhere rebuild the panels, but CreatePicturesFromDataHandler
            // does nothing while the control is inactive.
            DataHandler.Instance.VideoOtoscopyDataChanged += CreatePicturesFromDataHandler;
		}

		private void LiveTm_Loaded(object sender, RoutedEventArgs e)
		{
			// Only starts listening for connection changes once the control is loaded; the flag
			// stops a second load from subscribing twice.
			ListenToPropertyChangedEvent();
            // Removed before being added, so a control loaded again still handles each upgrade
            // request only once.
            OTOcamMonitor.Instance.FirmwareUpgrade -= Instance_FirmwareUpgrade;
            OTOcamMonitor.Instance.FirmwareUpgrade += Instance_FirmwareUpgrade;
			OTOcamMonitor.Instance.Init();
			// The About OTOcam help entry is visible only while the monitor reports a connected
			// camera.
			liveToolbarAndMenu.HelpAboutOTOcamVisible = OTOcamMonitor.Instance.CamConnectionState == OTOcamConnectionState.Connected;
		}

        /// <summary>
        /// Runs the firmware upgrade wizard for an OTOcamM2 device, may warn the user afterwards,
        /// then logs the result and cleans up the wizard.
        /// </summary>
        private void Instance_FirmwareUpgrade(object deviceObject)
        {
            OTOcamM2 otocamDevice = deviceObject as OTOcamM2;
            if (otocamDevice != null)
            {
                int oldVersion = 0;
                // Removes the dots and parses the firmware version, so "1.2.3" becomes 123; if
                // parsing fails, success is false and oldVersion stays 0.
                bool success = int.TryParse(otocamDevice.FirmwareVersion.Replace(".", ""), out oldVersion);
                NewFWAvailableCommonEventArgs newFirmware = new NewFWAvailableCommonEventArgs(otocamDevice.FirmwareVersion, null, otocamDevice.FirmwareVersionOnDisk);
                FwUpgradeCommonWizard wizard = new FwUpgradeCommonWizard(otocamDevice, newFirmware, otocamDevice.Options.DeviceName, true);
                
                ControlCollection pages = wizard.GetWizardPages(
                    false,
                    HelpNamespaceProvider.HelpNamespace,
                    string.Empty,
                    string.Empty);
                
                // Modal and owned by the process main window, so wizard.Upgraded is final once
                // this returns.
                GenericWizard.ShowDialog(new Utility.WindowWrapper(Process.GetCurrentProcess().MainWindowHandle), pages, WebCamTm.Resources.UpgradeFwTitle);

                // The warning appears only when the upgrade succeeded and the old version was
                // below 100366 or could not be parsed.
                if (oldVersion < 100366 || !success)
                {
                    if (wizard.Upgraded == UpgradeStatus.Upgraded)
                    {
                        ExceptionHandler.ShowWarningDialogWpf(WebCamTm.Resources.PleaseRemoveOtocam, default(Guid), System.Windows.MessageBoxButton.OK, false);
                    }
                }
                OdsTrace.Instance.WriteVerbose(string.Format("Instance_FirmwareUpgrade: Old version: {0}, New version: {1}, Upgrade status: {2}, Succeded to remove dots: {3}", oldVersion, otocamDevice.FirmwareVersion, wizard.Upgraded, success));
                wizard.CleanUp();
            }
            else
            {
                // Any device object that is not an OTOcamM2 is only logged; no wizard is shown.
                OdsTrace.Instance.WriteError("Instance_FirmwareUpgrade Cannot upgrade unkwon device: " + deviceObject);
            }
        }

		private void ShowOrHideLiveFeed(object sender, PropertyChangedEventArgs e)
		{
			// Reacts only to IsCamConnected and ignores other property changes from the monitor.
			if (!e.PropertyName.Equals("IsCamConnected")) return;
			OdsTrace.Instance.WriteVerbose("ShowOrHideLiveFeed says: IsCamConnected =" + OTOcamMonitor.IsCamConnected);
            liveToolbarAndMenu.HelpAboutOTOcamVisible = OTOcamMonitor.Instance.CamConnectionState == OTOcamConnectionState.Connected;
			var liveFeed = GetActiveLiveFeedControl();
			if (OTOcamMonitor.IsCamConnected)
			{
				// Clears the freeze button on reconnect because Show starts a live, unfrozen
				// stream.
				liveToolbarAndMenu.CheckFreezeButton(false);
				liveFeed.Show(true);
			}
			else
			{
				liveFeed.TearDownLiveStream(true);
			}
		}

		#region Metodos biblioteca

		public override object MeasurementSettings { get; set; }

		protected override void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.LiveTm, hlpevent);
		}

		protected override void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.LiveTm, hlpevent);
		}

		#endregion --Metodos biblioteca--

		public override object ViewOptions { get; set; }

		private void RedisplayPanels(object sender, EventArgsId<ViewOptionsId> e)
		{
			// A WPF element can't be added to a second parent, so both panels are removed before
			// DisplayPanels adds them again.
			this.innerPanel.Children.Remove(bluePanel);
			this.innerPanel.Children.Remove(redPanel);
			this.DisplayPanels();
		}

		private void DisplayPanels()
		{
			var pos = Config.Instance.GeneralViewOptions.HorizontalOrder;
			// Only LeftRight and RightLeft are handled; any other order throws, both in the
			// constructor and on an options change.
			switch (pos)
			{
				case HorizontalOrder.LeftRight:
					Grid.SetColumn(bluePanel, 0);
					Grid.SetColumn(redPanel, 2);
					break;
				case HorizontalOrder.RightLeft:
					Grid.SetColumn(bluePanel, 2);
					Grid.SetColumn(redPanel, 0);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			innerPanel.Children.Add(bluePanel);
			innerPanel.Children.Add(redPanel);
			// Both panels get the same name.
			bluePanel.Name = redPanel.Name = "Live";
		}

		#region Properties implemetation

		public override EarStates EarState
		{
			// This view keeps no ear state: the getter always returns None and the setter discards
			// its value.
			get { return EarStates.None; }
			set { }
		}

		public override EarStates ValidEarStates { get { return EarStates.None; } }

		public override bool IsControlPanelSupported { get { return false; } }

		public override System.Windows.Forms.ToolStrip ToolBar
		{
			get { return liveToolbarAndMenu.Toolbar; }
		}

		public override System.Windows.Forms.Menu Menu
		{
			get { return liveToolbarAndMenu.Menu; }
		}

		public override bool Active
		{
			get { return base.Active; }
			set
			{
				base.Active = value;
				if (value)
				{
                    // A floating window still holding liveFeed is closed first, so liveFeed is
                    // free to go back into innerPanel below.
                    if (floatingLiveFeed != null)
                    {
                        ShowFloatingLiveFeed(false, WindowPositionAndState.Empty, IntPtr.Zero);
                    }
					OTOcamMonitor.Instance.CameraEvent += handleCameraEvent;
					OTOcamMonitor.KillButtonHook();
				    // Called after base.Active is set, so the Active check in
				    // CreatePicturesFromDataHandler passes and the panels are filled.
				    CreatePicturesFromDataHandler();
                    liveToolbarAndMenu.CheckFreezeButton(false);
                    OdsTrace.Instance.WriteVerbose("LiveTm.Active setter says: Calling liveFeed.Show()");
                    // The Contains check avoids adding liveFeed twice when it never left
                    // innerPanel.
                    if (!innerPanel.Children.Contains(liveFeed))
                    {
                        innerPanel.Children.Add(liveFeed);
                    }
                    liveFeed.Show(true);

					OTOcamMonitor.Instance.RefreshLHC();
				    OTOcamMonitor.Instance.StartMonitor();
				    // Clears any selection left by an earlier switch to EditTm.
				    DataHandler.SelectedId = default(DateTime);

				}
				else
				{
					// Undoes the activation steps in mirror order: unsubscribe, stop monitoring,
					// tear down the stream, restore the button hook and empty the panels.
					OTOcamMonitor.Instance.CameraEvent -= handleCameraEvent;
				    OTOcamMonitor.Instance.StopMonitor();
					liveFeed.TearDownLiveStream(false);
                    OTOcamMonitor.PossiblyRestartButtonHook();
					bluePanel.Clear();
					redPanel.Clear();
				}
			}
		}
		public override void KeyDown(ref ExtKeyEventArgs e)
		{
			OdsTrace.Instance.WriteVerbose("KeyDown:" + e.KeyCode + (e.Shift ? "+Shift" : "") + (e.Alt ? "+Alt" : "") + (e.Control ? "+Ctrl" : "") + (e.ExtendedKey ? "+Ext" : ""));
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Space:
					// Only freezing is tracked; unfreezing with Space still toggles but records
					// nothing.
					if (!liveFeed.Frozen)
						TrackingAnalyst.Instance.TrackFeature("CamCmd.Freeze key");
					ToggleFreezePicture();
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.L:
					TrackingAnalyst.Instance.TrackFeature("CamCmd.Capture key");
					CapturePicture(EarStates.Left);
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.R:
					TrackingAnalyst.Instance.TrackFeature("CamCmd.Capture key");
					CapturePicture(EarStates.Right);
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.Return:
					// Plain Return is neither handled nor passed to base.KeyDown; only Alt+Return
					// or Ctrl+Return toggles full screen.
					if (e.Alt || e.Control)
					{
						TrackingAnalyst.Instance.TrackFeature("CamCmd.FS key");
						ToggleFullScreen();
						e.Handled = true;
						e.SuppressKeyPress = true;
					}
					break;
				default:
					base.KeyDown(ref e);
					break;
			}
		}

		public override void KeyUp(ref ExtKeyEventArgs e)
		{
			OdsTrace.Instance.WriteVerbose("KeyUp:" + e.KeyCode);
			base.KeyUp(ref e);
		}
		#endregion

		#region Eventos
		/// <summary>
		/// Calls when new capture added or removed by other sources
		/// </summary>
	    private void CreatePicturesFromDataHandler()
	    {
            // Inactive views ignore data changes; activation rebuilds the panels later.
            if (!this.Active) return;
	        var rightpictureControls = GetXFromY.CreateRightPictureControlsFromDataHandler();
	        var leftpictureControls = GetXFromY.CreateLeftPictureControlsFromDataHandler();
            ImagePresenter.UpdateLeftAndRightPictures(leftpictureControls, rightpictureControls, bluePanel, redPanel);
            UpdateAllPictures(leftpictureControls, rightpictureControls);
        }

        /// <summary>
        /// Hooks click and edit handlers on each new picture control, then scrolls each non-empty
        /// panel to its bottom.
        /// </summary>
        private void UpdateAllPictures(IEnumerable<PictureControlSmall> leftPictureControls, IEnumerable<PictureControlSmall> rightPictureControls)
        {
            if (leftPictureControls!=null)
                foreach (var pictureControl in leftPictureControls)
                {
                    ListenForEvents(pictureControl);
                }
            if (bluePanel.Count > 0)
                bluePanel.ScrollToBottom();

            if (rightPictureControls!=null)
                foreach (var pictureControl in rightPictureControls)
                {
                    ListenForEvents(pictureControl);
                }
            if (redPanel.Count > 0)
                redPanel.ScrollToBottom();
        }

		private void ToggleFreezePictureFromToolbar()
		{
			if (!liveFeed.Frozen)
				TrackingAnalyst.Instance.TrackFeature("CamCmd.Freeze toolbar");
			ToggleFreezePicture();
		}

		private void ToggleFreezePicture()
		{
			// Sets the button to the opposite of the current frozen state before toggling, so it
			// shows the state after the toggle.
			liveToolbarAndMenu.CheckFreezeButton(!liveFeed.Frozen);
			liveFeed.ToggleFreeze();
		}

		private void ListenForEvents(PictureControlSmall pictureControl)
		{
			pictureControl.MouseLeftButtonDown += PicureControlMouseLeftButtonDown;
			pictureControl.ContextMenuEditClicked += PictureControlContextMenuEditClicked;
		}

		private static void PictureControlContextMenuEditClicked(object sender, EventArgs e)
		{
			SwitchToEditTm(sender);
		}

		private static void PicureControlMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var pictureControl = sender as PictureControlSmall;
			// A left click does nothing on a picture without a PictureState, while the context
			// menu edit switches to EditTm without this check.
			if (pictureControl.PictureState == null) return;
			SwitchToEditTm(sender);
		}

		private static void SwitchToEditTm(object sender)
		{
			var pictureControl = sender as PictureControlSmall;
            // The picture's Id goes into DataHandler.SelectedId before the kernel is asked to
            // switch to EditTm.
            DataHandler.SelectedId = pictureControl.Id;
			MyKernelAccess.Instance.RequestTestmodalityChange(typeof(EditTm));
		}

		private void handleCameraEvent(object sender, CamEventArgs e)
		{
			OdsTrace.Instance.WriteVerbose("LiveTm.handleCameraEvent says hello. e.CamEvent = " + e.CamEvent);
			// Camera events are dropped while ImagePresenter is showing a dialog.
			if (ImagePresenter.ShowingDialog) return;

			switch (e.CamEvent)
			{
				case CamEvent.LeftButtonPressed:
					TrackingAnalyst.Instance.TrackFeature("CamCmd.Capture camera");
					CapturePicture(EarStates.Left);
					break;
				case CamEvent.RightButtonPressed:
					TrackingAnalyst.Instance.TrackFeature("CamCmd.Capture camera");
					CapturePicture(EarStates.Right);
					break;
				case CamEvent.MagnifyZoomIn:
					// Zoom in and zoom out pass opposite flag pairs to SetLightAndHeat: (false,
					// true) and (true, false).
					DeviceUtil.SetLightAndHeat(false, true);
					break;
				case CamEvent.MagnifyZoomOut:
					DeviceUtil.SetLightAndHeat(true, false);
					break;
				case CamEvent.LeftButtonHeldDownOn:
				case CamEvent.RightButtonHeldDownOn:
					// Holding a camera button only unfreezes; it never freezes a live picture.
					if (liveFeed.Frozen) ToggleFreezePicture();
					break;
				case CamEvent.LeftButtonHeldDownOff:
				case CamEvent.RightButtonHeldDownOff:
					break;
				default:
					// Any camera event not listed above throws.
					throw new ArgumentOutOfRangeException();
			}
		}

		private void CapturePictureFromToolbar(EarStates earSide)
		{
			TrackingAnalyst.Instance.TrackFeature("CamCmd.Capture toolbar");
			CapturePicture(earSide);
		}

		private void CapturePictureFromFullScreen(EarStates earSide)
		{
			TrackingAnalyst.Instance.TrackFeature("CamCmd.Capture FS");
			CapturePicture(earSide);
		}

		private void CapturePicture(EarStates earSide)
		{
            // Every capture source goes through LinqUtil.PossiblyInvoke with this control's
            // Dispatcher before it reaches CapturePictureThreadSafe.
            LinqUtil.PossiblyInvoke<EarStates>(CapturePictureThreadSafe, earSide, Dispatcher);
		}

		private void CapturePictureThreadSafe(EarStates earSide)
		{
			switch(earSide)
			{
				case EarStates.Left:
				case EarStates.Right:
					var liveFeed = GetActiveLiveFeedControl();
					// When capture isn't possible the request is dropped silently and nothing is
					// stored.
					if (liveFeed.IsCapturePossible())
					{
					     VideoOtoscopyDataImage newImage = PictureFactory.CreateVideoOtoscopyDataImageFrom(
					        liveFeed.CaptureImage(), 
                            earSide,
                            liveFeed.CurrentVideoDevice,
                            default(DateTime));
 					    // Stores only the new image; the panels change through DataHandler's
 					    // change event, not here.
 					    DataHandler.Instance.StoreImageOrChange(newImage, StringResources.TakePicture);
					}
					break;
				default:
					// None and any other ear state are refused.
					throw new ArgumentOutOfRangeException("Only Left and Right are acceptable ear sides.");
			}
		}

		private LiveFeedControl GetActiveLiveFeedControl()
		{
			return liveFeed;
		}

		/// <summary>
		/// With show true, the first call moves liveFeed from innerPanel into a new circular window
		/// and later calls only reposition it; with show false it takes the window down. It returns
		/// true in every case.
		/// </summary>
		private bool ShowFloatingLiveFeed(bool show, WindowPositionAndState windowPositionAndState, IntPtr ownerHandle)
		{
			if (show)
			{
				if (floatingLiveFeed == null)
				{
					// Makes sure connection changes are handled even if the window opens before
					// the control has loaded.
					ListenToPropertyChangedEvent();
					var activeLiveFeed = GetActiveLiveFeedControl();
					activeLiveFeed.Show(true);
					innerPanel.Children.Remove(activeLiveFeed);
				    floatingLiveFeed = new CircularWindow.CircularWindow();
				    floatingLiveFeed.Closed += floatingLiveFeed_Closed;
					floatingLiveFeed.CircularContent = activeLiveFeed;
				}
				if (ownerHandle != IntPtr.Zero)
				{
					// The owner is set only when a non-zero handle is given.
					WindowInteropHelper owner = new WindowInteropHelper(floatingLiveFeed);
					owner.Owner = ownerHandle;
				}
				floatingLiveFeed.Top = windowPositionAndState.Top;
				floatingLiveFeed.Left = windowPositionAndState.Left;
				floatingLiveFeed.Height = windowPositionAndState.Height;
				floatingLiveFeed.Width = windowPositionAndState.Width;
				floatingLiveFeed.Show();
				// WindowState is applied after Show, once the position and size are set.
				floatingLiveFeed.WindowState = windowPositionAndState.WindowState;
			}
			else
			{
			    if (floatingLiveFeed != null)
			    {
					floatingLiveFeed.Hide();
					LiveFeedControl liveFeedControl = floatingLiveFeed.CircularContent as LiveFeedControl;
			        // Detaches liveFeed from the window so the Active setter can put it back into
			        // innerPanel.
			        floatingLiveFeed.CircularContent = null;
					liveFeed.TearDownLiveStream(false);
					// Reports the window's last geometry to ICameraRemoteControl.Closed
					// subscribers before the window is closed.
					if (floatingLiveFeedClosed != null) floatingLiveFeedClosed(floatingLiveFeedClosed, new EventArgs<WindowPositionAndState>(new WindowPositionAndState(floatingLiveFeed.Left, floatingLiveFeed.Top, floatingLiveFeed.Width, floatingLiveFeed.Height, floatingLiveFeed.WindowState)));
					// Leaving the floating window also ends full screen.
					IsFullscreen = false;
					// Unsubscribes before Close so floatingLiveFeed_Closed doesn't run this hide
					// path a second time.
					floatingLiveFeed.Closed -= floatingLiveFeed_Closed;
					floatingLiveFeed.Close();
					floatingLiveFeed = null;
				}
			}
			return true;
		}

		private event EventHandler<EventArgs<WindowPositionAndState>> floatingLiveFeedClosed;

		private void ListenToPropertyChangedEvent()
		{
			if (!listeningToPropertyChanged)
			{
				OTOcamMonitor.Instance.PropertyChanged += ShowOrHideLiveFeed;
				listeningToPropertyChanged = true;
			}
		}

		/// <summary>
		/// The explicit interface event stores its handlers in the private floatingLiveFeedClosed
		/// field.
		/// </summary>
		event EventHandler<EventArgs<WindowPositionAndState>> ICameraRemoteControl.Closed
		{
			add { floatingLiveFeedClosed += value; }
			remove { floatingLiveFeedClosed -= value; }
		}

		bool ICameraRemoteControl.Show(WindowPositionAndState windowPositionAndState, IntPtr ownerHandle)
		{
			return ShowFloatingLiveFeed(true, windowPositionAndState, ownerHandle);
		}

		bool ICameraRemoteControl.Hide()
		{
			return ShowFloatingLiveFeed(false, WindowPositionAndState.Empty, IntPtr.Zero);
		}

		private void floatingLiveFeed_Closed(object sender, EventArgs e)
		{
			// A user closing the window runs the same hide path as ICameraRemoteControl.Hide.
			ShowFloatingLiveFeed(false, WindowPositionAndState.Empty, IntPtr.Zero);
		}


		#region Full screen Video

		private void ToggleFullScreenFromToolbar()
		{
			TrackingAnalyst.Instance.TrackFeature("CamCmd.FS toolbar");
			ToggleFullScreen();
		}

		bool IsFullscreen
		{
			get { return fsVisualBrush != null; }
			set
			{
				if (value)
				{
					if (fsVisualBrush == null)
					{
                        // The full-screen window is anchored at the floating window's screen
                        // origin if one exists, otherwise at this control's origin.
                        Point p = floatingLiveFeed != null ? floatingLiveFeed.PointToScreen(new Point()) : this.PointToScreen(new Point());
						fsVisualBrush = new FullScreenVisualBrush(p);
						fsVisualBrush.VisualElement = liveFeed;
						fsVisualBrush.CaptureRequested += CapturePictureFromFullScreen;
						fsVisualBrush.Closed += fsVisualBrush_Closed;
						// ShowDialog blocks until the window closes, and fsVisualBrush_Closed then
						// resets the field.
						fsVisualBrush.ShowDialog();
					}
				}
				else
				{
					// Setting false only closes the window; the field is cleared by
					// fsVisualBrush_Closed.
					if (fsVisualBrush != null) fsVisualBrush.Close();
				}
			}
		}

		void ToggleFullScreen()
		{
			IsFullscreen = !IsFullscreen;
		}

		void fsVisualBrush_Closed(object sender, EventArgs e)
		{
			// Resetting the field is what makes IsFullscreen read false again.
			fsVisualBrush = null;
		}

		void liveFeed_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			TrackingAnalyst.Instance.TrackFeature("CamCmd.FS dbl click");
			ToggleFullScreen();
		}

		void liveFeed_RequestFullScreen(object sender, EventArgs e)
		{
			TrackingAnalyst.Instance.TrackFeature("CamCmd.FS menu");
			ToggleFullScreen();
		}
		#endregion
	
		bool ICameraRemoteControl.ButtonsEnabled
		{
			// Stored and returned only; no other member of this class reads it.
			get { return remoteButtonsEnabled; }
			set { remoteButtonsEnabled = value; }
		}
		#endregion
	}
}
