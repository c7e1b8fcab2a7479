/*
 * Base WPF control panel that switches its expander between three views according to the device
 * connection state: the measure group once connected, a connecting panel while connecting, and a
 * connect panel otherwise. Derived panels build their XAML and then call Initialize with the
 * connect panel, connecting panel, measure group and expander, which stores them and applies the
 * starting DeviceConnected state. While not connected, connect-action events raised by either
 * sub-panel are forwarded through this panel's own ConnectActionChanged event, so callers
 * subscribe only here. OnTopMode shrinks the expander margin and passes the flag on to the measure
 * group.
 */
using IxbeVel.MediaConfiguration;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.SoundUtility;
using BriteMex.TaskBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Types = BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    using Visibility = System.Windows.Visibility;
    /// <summary>
    /// Hosts one measure group and the two connection sub-panels. Most members dereference the
    /// expander, measure group or connect panel, so they need those objects to have been supplied
    /// first, normally through Initialize.
    /// </summary>
    [ToolboxItem(true)]
    public class ControlPanelBase : BriteMex.MeasureControl.MeasureControl, IControlPanelEx, IControlPanel
    {
        #region mijn eigen aanmaak
        /// <summary>
        /// Set only by the parameterized constructor and read through TestModality; the
        /// parameterless constructor leaves it at its default.
        /// </summary>
        private Types.TestModality testModality;
        Sounds sounds;
        Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;

        /// <summary>
        /// Backing value for OnTopMode; it is internal so the overriding getters in derived panels
        /// can return it.
        /// </summary>
        internal bool onTopMode;


        #region MyExpando


        /// <summary>
        /// Expando version wich supports the setting if a minumim size
        /// For a smal onScreenPanel the two measureElements are inside the mainWindow
        /// so we don't want the width of the measureElements to be resized below the mark
        /// where the two separate plastic balls are coupled
        /// (we do not want to move one of the balls to the other side of the screen)
        /// </summary>
        private class MyExpando : Expando
        {
            /// <summary>
            /// Clamps only the width: any request below 120 is raised to 120 (for example 80
            /// becomes 120). A width of 120 or more, and the x, y and height values, pass through
            /// unchanged.
            /// </summary>
            protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
            {
                // acutual the width is set to a smaller value
                if (width < 120)
                {
                    // forces the width to be > 120 (min. width)
                    width = 120;
                }

                base.SetBoundsCore(x, y, width, height, specified);
            }
        }

        #endregion

        #region OnTopMode


        /// <summary>
        /// minumum width of control panel for a small onScreenPanel
        /// this only has value for a small onScreenPanel, for resizable onScreenPanel no MyExpandoInherited classes is used
        /// </summary>
        private const int minimumControlPanelWidth = 140;
        private const int margin = 10;
        /// <summary>
        /// Twice margin, so 20.
        /// </summary>
        internal const int margin2 = margin * 2;


        /// <summary>
        /// Its Header is rewritten by ShowControlPanel, ShowConnection and ShowConnecting, so it
        /// must be assigned before any of them runs.
        /// </summary>
        private Expander mExpander;




        /// <summary>
        /// Marginvalue for the border between the control panel and the control panel title
        /// </summary>
        public static readonly DependencyProperty MarginExpandoProperty = DependencyProperty.Register(
            "MarginExpando",
            typeof(Int32),
            typeof(ControlPanelBase),
            new UIPropertyMetadata(12));


        public Expander MExpander
        {
            get { return mExpander; }
            set { mExpander = value; }
        }

        #endregion OnTopMode

        #endregion mijn eigen aanmaak


        private Types.MeasurementDevice measurementDevice;


        protected virtual SpeechLinkConnect SpeechLinkConnect { get; set; }

        protected virtual SpeechLinkConnecting SpeechLinkConnecting { get; set; }

        /// <summary>
        /// The setter forwards the device to SpeechLinkConnect, so that panel must already be
        /// supplied; a null panel there throws.
        /// </summary>
        public Types.MeasurementDevice MeasurementDevice
        {
            get
            {
                return measurementDevice;
            }
            set
            {
                measurementDevice = value;

                SpeechLinkConnect.MeasurementDevice = value;
            }
        }

        /// <summary>
        /// Assigned by the parameterized constructor and then overwritten by Initialize with the
        /// group the derived panel passes; the later value is the one the Show methods and
        /// MeasureExpando use.
        /// </summary>
        protected virtual MeasureGroupBase measureGroup { get; set; }


        public ControlPanelBase()
        {
        }

        public ControlPanelBase(Types.TestModality testModality,
                                BriteMex.Plugin.Shared.Vsm.Types.ConnectionState deviceConnectionState,
                                Sounds sounds,
                                Dictionary<MeasureButton, IButtonConfig> buttonConfigurations,
                                MeasureGroupBase measureGroup)
        {
            this.measureGroup = measureGroup;
            this.buttonConfigurations = buttonConfigurations;
            this.sounds = sounds;
            this.testModality = testModality;

            measureGroup.OpenCalibrationVisibleChanged += measureGroup_OpenCalibrationVisibleChanged;

            DataContext = this;
        }

        /// <summary>
        /// MExpander is assigned before DeviceConnected because the DeviceConnected setter calls
        /// one of the Show methods, and each of them writes MExpander.Header. Swapping that order
        /// would dereference a null expander. The closing ShowControlPanel call then shows the
        /// measure group and the measure title, whatever state was just applied.
        /// </summary>
        protected virtual void Initialize(SpeechLinkConnect speechLinkConnect,
                                          SpeechLinkConnecting speechLinkConnecting,
                                          MeasureGroupBase measureGroup,
                                          BriteMex.Plugin.Shared.Vsm.Types.ConnectionState deviceConnectionState,
                                          Expander expander)
        {
            this.SpeechLinkConnect = speechLinkConnect;
            this.SpeechLinkConnecting = speechLinkConnecting;
            this.measureGroup = measureGroup;
            MExpander = expander;

            DeviceConnected = deviceConnectionState;

            measureGroup.OpenCalibrationVisibleChanged += measureGroup_OpenCalibrationVisibleChanged;

            ShowControlPanel();
        }

        private void measureGroup_OpenCalibrationVisibleChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Measuring view: it hides the connecting panel, shows and enables the measure group, sets
        /// the measure title and takes focus. It leaves SpeechLinkConnect's visibility alone; the
        /// Connected branch of DeviceConnected hides that panel.
        /// </summary>
        protected virtual void ShowControlPanel()
        {
            if (SpeechLinkConnecting != null)
            {
                SpeechLinkConnecting.Visibility = Visibility.Hidden;
            }

            this.measureGroup.Visibility = Visibility.Visible;
            if (this.measureGroup != null)
            {
                this.measureGroup.IsEnabled = true;
            }

            MExpander.Header = StringResource.strMeasure;
            this.UpdateLayout();
            this.Focus();
        }

        /// <summary>
        /// Connect view: the connect panel is shown and the connecting panel hidden. The measure
        /// group is enabled, but its visibility is not changed here.
        /// </summary>
        protected void ShowConnection()
        {
            if (SpeechLinkConnect != null)
            {
                SpeechLinkConnect.Visibility = Visibility.Visible;
            }

            if (SpeechLinkConnecting != null)
            {
                SpeechLinkConnecting.Visibility = Visibility.Hidden;
            }

            if (this.measureGroup != null)
            {
                this.measureGroup.IsEnabled = true;
            }

            MExpander.Header = StringResource.strConnection;
            this.UpdateLayout();
        }

        /// <summary>
        /// Connecting view: only the two sub-panels swap visibility and the header changes. The
        /// measure group's visibility and enabled state stay as they were.
        /// </summary>
        protected void ShowConnecting()
        {
            if (SpeechLinkConnect != null)
            {
                SpeechLinkConnect.Visibility = Visibility.Hidden;
            }

            if (SpeechLinkConnecting != null)
            {
                SpeechLinkConnecting.Visibility = Visibility.Visible;
            }

            MExpander.Header = StringResource.strConnecting;
            this.UpdateLayout();
        }




        private Color colorPressed = Color.LightGray;
        private bool panelEnabled = true;





        #region IController Members

        #region DeviceConnected


        /// <summary>
        /// Goes through the DeviceConnected setter, so derived panels get the same view switch and
        /// ConnectedChanged event.
        /// </summary>
        protected void SetDeviceConnected(ConnectionState state)
        {
            DeviceConnected = state;
        }

        /// <summary>
        /// Delegate
        /// </summary>
        /// <param name="connectionStates"></param>
        private delegate void DelegateConnectionState(BriteMex.Plugin.Shared.Vsm.Types.ConnectionState connectionStates);

        /// <summary>
        /// False until the first DeviceConnected assignment, so that first assignment is applied
        /// even when it equals the field's initial value.
        /// </summary>
        private bool connectedInitialized;

        private BriteMex.Plugin.Shared.Vsm.Types.ConnectionState deviceConnected;

        /// <summary>
        /// The connected state.
        /// </summary>
        public BriteMex.Plugin.Shared.Vsm.Types.ConnectionState DeviceConnected
        {
            get
            {
                return deviceConnected;
            }
            set
            {
                // Once initialized, assigning the current value again does nothing: there is no
                // view switch, no re-subscription and no ConnectedChanged event.
                if (connectedInitialized && deviceConnected == value)
                {
                    return;
                }

                // Connected: show the measuring view and stop forwarding connect actions from both
                // sub-panels.
                if (value == BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Connected)
                {
                    ShowControlPanel();

                    if (this.SpeechLinkConnect != null)
                    {
                        SpeechLinkConnect.Visibility = Visibility.Hidden;
                        SpeechLinkConnect.ConnectActionChanged -= vsmConnect_ConnectActionChanged;
                        SpeechLinkConnecting.ConnectActionChanged -= vsmConnect_ConnectActionChanged;
                    }
                }
                else if (value == BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Connecting)
                {
                    // This branch changes no subscriptions, so forwarding set up by an earlier
                    // not-connected state stays active while connecting.
                    ShowConnecting();

                    if (this.SpeechLinkConnecting != null)
                    {
                        SpeechLinkConnecting.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Any state other than Connected and Connecting counts as not connected: show
                    // the connect view and forward actions from both sub-panels.
                    ShowConnection();

                    if (SpeechLinkConnect != null)
                    {
                        SpeechLinkConnect.Visibility = Visibility.Visible;
                        SpeechLinkConnect.ConnectActionChanged -= vsmConnect_ConnectActionChanged;
                        // Removing before adding leaves exactly one subscription even when the
                        // setter passes through this branch several times. Removing a handler that
                        // is not attached has no effect.
                        SpeechLinkConnect.ConnectActionChanged += vsmConnect_ConnectActionChanged;
                    }

                    if (SpeechLinkConnecting != null)
                    {
                        SpeechLinkConnecting.ConnectActionChanged -= vsmConnect_ConnectActionChanged;
                        SpeechLinkConnecting.ConnectActionChanged += vsmConnect_ConnectActionChanged;
                    }
                }

                // The field is updated after the view switch and before ConnectedChanged, so
                // handlers that read DeviceConnected see the new state.
                deviceConnected = value;

                connectedInitialized = true;
                OnConnectedChanged();
            }
        }


        /// <summary>
        /// Occurs when <see cref="DeviceConnected"/> changes.
        /// </summary>
        public event EventHandler ConnectedChanged;

        protected void OnConnectedChanged()
        {
            if (ConnectedChanged != null)
            {
                ConnectedChanged(this, EventArgs.Empty);
            }
        }





        #endregion


        #region AbortConnecting


        /// <summary>
        /// Acts only while connecting: abort true disables the connecting panel and false
        /// re-enables it. In any other state the call is ignored.
        /// </summary>
        public void AbortConnecting(bool abort)
        {
            if (deviceConnected == BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Connecting)
            {
                SpeechLinkConnecting.PanelEnabled = !abort;
            }
        }


        #endregion


        #region ForceMeasureCouplerFirst


        /// <summary>
        /// Empty here; ControlPanelRecd overrides it to pass the flag to its measure group.
        /// </summary>
        public virtual void SetForceMeasureCouplerFirst(bool forceMeasureCouplerFirst)
        {
        }


        #endregion


        #region Connect



        /// <summary>
        /// Defines the Connect Event.
        /// </summary>
        public event BriteMex.Plugin.Shared.Vsm.Data.StateStore.ConnectActionEventHandler ConnectActionChanged;


        /// <summary>
        /// Fire an Connect-event for the current connectType.
        /// </summary>
        /// <param name="action"></param>
        public void OnConnectActionChanged(ConnectAction action)
        {
            // Raised with this panel as the sender, unlike forwarded sub-panel events, which keep
            // their original sender.
            if (ConnectActionChanged != null)
            {
                ConnectActionChanged(
                    this,
                    new BriteMex.Plugin.Shared.Vsm.Data.StateStore.ConnectActionEventArgs(action));
            }
        }

        #endregion


        #region PanelEnabled


        /// <summary>
        /// Disable this panel.
        /// </summary>
        public bool PanelEnabled
        {
            get { return panelEnabled; }
            set { panelEnabled = value; }
        }

        #endregion PanelEnabled


        #region TestModality

        /// <summary>
        /// This controlPanel can have different Measurementgroups watiing for input
        /// the UnderTest represents which of them has the focus.
        /// </summary>
        public Types.TestModality TestModality
        {
            get
            {
                return testModality;
            }
        }

        #endregion



        //external exposure to interface items
        #region only mirrorcode with additional public functions

        public IMeasureExpando MeasureExpando
        {
            get { return this.measureGroup; }
        }


        /// <summary>
        /// Null in the base; ControlPanelFreeStyle overrides it with its volume control.
        /// </summary>
        public virtual IVolume Volume
        {
            get { return null; }
        }


        #endregion mirrorcode




        private BriteMex.Plugin.ConnectionStates controlPanelConnectionState = BriteMex.Plugin.ConnectionStates.Disabled;

        #region ControlPanelConnectionState
        /// <summary>
        /// Only Enabled switches to the measuring view. Other values are just stored and leave the
        /// current view as it is.
        /// </summary>
        public BriteMex.Plugin.ConnectionStates ControlPanelConnectionState
        {
            get
            {
                return controlPanelConnectionState;
            }
            set
            {
                controlPanelConnectionState = value;
                if (value == BriteMex.Plugin.ConnectionStates.Enabled)
                {
                    this.ShowControlPanel();
                }
            }
        }
        #endregion


        /// <summary>
        /// Relay attached while not connected; it passes the sub-panel's sender and arguments
        /// through unchanged.
        /// </summary>
        private void vsmConnect_ConnectActionChanged(object sender, BriteMex.Plugin.Shared.Vsm.Data.StateStore.ConnectActionEventArgs e)
        {
            if (ConnectActionChanged != null)
            {
                ConnectActionChanged(sender, e);
            }
        }

        #endregion


        #region OnTopMode

        public virtual bool OnTopMode
        {
            get
            {
                return onTopMode;
            }
            set
            {
                onTopMode = value;
                // Goes through MeasureExpando to the measure group, so a measure group must be set
                // before OnTopMode is assigned.
                MeasureExpando.OnTopMode = value;

                if (value == true)
                {
                    // Integer division: margin / 5 is 10 / 5 = 2 before the decimal cast, so the
                    // floor is 2 and the on-top margin is 2.
                    MarginExpando = (Int32)Math.Floor((decimal)(margin / 5));
                }
                else
                {
                    // Back to 12, the same value MarginExpandoProperty registers as its default.
                    MarginExpando = 12;
                }
            }
        }

        #endregion OnTopMode


        #region OwningControl
        private System.Windows.Forms.Control owningControl;

        public System.Windows.Forms.Control OwningControl
        {
            get { return owningControl; }
            set { owningControl = value; }
        }
        #endregion

        #region MarginExpando

        /// <summary>
        /// CLR wrapper over MarginExpandoProperty, so code and bindings against this panel share
        /// one dependency-property value and get change notification.
        /// </summary>
        public int MarginExpando
        {
            get { return (int)GetValue(MarginExpandoProperty); }
            set { SetValue(MarginExpandoProperty, value); }
        }

        #endregion
    }
}
