using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Data.Audiogram;
using SignalType = BriteMex.Data.Audiogram.AudCommon.TSignalType;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Diagnostics;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Baseclass for TOs and AM
    /// Require virtual methods which should not be used (Also AM and TO can use another controlpanel)
    /// So the baseclass must contain the good controlpanel in any case, so there is no need to override the controlpanel any more.
    /// </summary>
    /// <typeparam name="TESTMODALITY">If the sub-class contains more specific controlpanel, it must be defined here.</typeparam>
    /// <typeparam name="MENU">the type of the menu</typeparam>
    [SuppressMessage("Microsoft.Usage", "CA2213:DespecificPropertyType", Justification = "We dont want to couple the baseclass to a concrete TO/AM TM Controlpanel.")]
    public abstract class TestModalityUIBase<TESTMODALITY, MENU> : Component, IAudTestModalityUI
        where TESTMODALITY : Control
        where MENU : CommonMenuHandler, IUpdateControl, new()
    {
        #region Member variables
        protected TESTMODALITY TestModality;
        protected AudService MyService;
        protected TalkForwardHandler TalkForwardDialog;
        protected MonitorAndLevelHandler MonitorAndLevelHandler;
        protected SoundLevelMeterHandler SoundLevelMeterHandler;
        private MENU _menu;

        #endregion

        #region Constructor

        protected TestModalityUIBase(AudService service)
        {
            this.MyService = service;
           
            // All screens share the same singleton handlers, and each screen adds its own Command
            // subscription to them.
            this.TalkForwardDialog = TalkForwardHandler.Instance;
            this.TalkForwardDialog.Command += new CommandEventHandler(this.MenuTool_Command);

            this.MonitorAndLevelHandler = MonitorAndLevelHandler.Instance;
            this.MonitorAndLevelHandler.Command += new EventHandler<EventArgs>(this.MenuTool_Command);

            this.SoundLevelMeterHandler = SoundLevelMeterHandler.Instance;
            this.SoundLevelMeterHandler.Command += new EventHandler(this.MenuTool_Command);
        }

        #endregion

        #region Destructor and IDisposable implementation

        /// <summary>
        /// Releases the resources used by the control
        /// </summary>
        /// <param name="disposing"><code>true</code> to release both managed and
        /// unmanaged resources, <code>false</code> to release only unmanaged resources</param>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "MyService")]
        protected override void Dispose(bool disposing)
        {
           OdsTrace.Instance.WriteInfo(String.Format("Disposing {0} - BEGIN",this.GetType()));
            if (disposing)
            {
                if (this.TestModality != null)
                {
                    this.TestModality.Dispose();
                    this.TestModality = null;
                }

                if (this.BaseControlpanel != null)
                {
                    this.BaseControlpanel.Dispose();
                    this.BaseControlpanel = null;
                }

                // We don't own Service and shouldn't dispose it
                this.MyService = null;


                if (this._menu != null)
                {
                    // Remove callback
                    this._menu.Command -= new EventHandler(this.MenuTool_Command);
                    // Dispose
                    this._menu.Dispose();
                    // Reset reference to null
                    this._menu = null;
                }

                // Remove this screen's Command subscriptions from the shared handlers
                if (this.TalkForwardDialog != null)
                    this.TalkForwardDialog.Command -= new CommandEventHandler(this.MenuTool_Command);
                if (this.MonitorAndLevelHandler != null)
                    this.MonitorAndLevelHandler.Command -= new EventHandler<EventArgs>(this.MenuTool_Command);
                if (this.SoundLevelMeterHandler != null)
                    this.SoundLevelMeterHandler.Command -= new EventHandler(this.MenuTool_Command);

                // This disposes the shared talk-forward singleton for every screen, and the next
                // access builds a new one. This screen's Command subscription is removed first.
                TalkForwardHandler.Instance = null;
            }
            
            base.Dispose(disposing);
            OdsTrace.Instance.WriteInfo(String.Format("Disposing {0} - END", this.GetType()));
        }

        #endregion

        #region Audio Measurement Chart Members handling
        public void VuMeterChanged(Object sender, VUMeterChangedEventArgs e)
        {
            this.SetVUmeter(e.dBMic);
        }

        #endregion

        #region IAudTestModalityUI members

        Control ITestModalityUI.ControlPanel
        {
            get
            {
                // The licence is refreshed every time the panel is handed out, before the panel is
                // built.
                MyService.UpdateLicense(false);
                return this.GetControlPanelForHandOut().GetFormsControl();
            }

        }

        public event System.EventHandler ControlPanelChanged;

        protected internal void OnControlPanelChanged()
        {
            if (this.ControlPanelChanged != null)
            {
                this.ControlPanelChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Note: The returned value should not be disposed by the client.
        /// </summary>
        public IControlPanel AudControlPanel
        {
            // A stored panel is preferred, and a new one is built only while none is stored.
            get { return this.BaseControlpanel ?? this.GetControlPanelForHandOut(); }
        }
        
        public Control FormView
        {
            get { var tm = this.TestModality; return this.TestModality; }
        }

        public bool Connected { get; set; }

        public abstract IView View { get; }

        public abstract void UpdateTMViews(IAudioMeasurement audiogram);

        public event EventHandler AudTmUiCommand;

        #endregion

        #region Protected Methods and Properties

        protected internal abstract IControlPanel GetControlPanelForHandOut();
        protected IControlPanel BaseControlpanel { get; set; }

        protected void OnCommand(EventArgs e)
        {
            if (this.AudTmUiCommand != null)
            {
                this.AudTmUiCommand(this, e);
            }

        }

        protected MENU MenuTool
        {
            get 
            {
                if (this._menu == null)
                {
                    this._menu = new MENU();
                    this._menu.Command += new EventHandler(this.MenuTool_Command);
                }
                return _menu;
            }
        }

        public System.Drawing.Point TalkForwardStartPoint
        {
            get 
            {
                if (this.TalkForwardDialog == null)
                {
                    // Falls back to (100, 100), which differs from the handler's own default start
                    // point.
                    return new System.Drawing.Point(100, 100);
                }
                else
                {
                    return this.TalkForwardDialog.TalkForwardStartPoint;
                }
            }
            set
            {
                if (this.TalkForwardDialog != null)
                {
                    this.TalkForwardDialog.TalkForwardStartPoint = value;   
                }
            }
        }

        private void SetVUmeter(float mic)
        {
            // TalkForwardDialog is not checked for null here, unlike in the other members.
            this.TalkForwardDialog.SetVUmeter(mic);
        }        

        public EarStates CurrentEarTF
        {
            set
            {
                if (this.TalkForwardDialog != null)
                    this.TalkForwardDialog.CurrentEar = value;
            }
        }

        /// <summary>
        /// Passes the configuration to the talk forward and monitor handlers.
        /// </summary>
        /// <param name="config">config object which contains the informations</param>
        private void UpdateInterCom(BriteMex.Plugin.Aud.Data.Configuration.IConfiguration config)
        {
            if (this.TalkForwardDialog != null)
                this.TalkForwardDialog.UpdateControls(config);

            if (this.MonitorAndLevelHandler != null)
                this.MonitorAndLevelHandler.UpdateControls(config);
        }
        
        public void UpdateInterCom(IMeasurementSettings fullMeasSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {                          
            //Check if TF dialog should be shown
            GetGlobalValueNotification gvn = new GetGlobalValueNotification(GlobalValue.RunningMode);
            // The running mode is fetched on each call so that a tray-mode change takes effect
            // with the next settings update.
            NotificationEngine.Instance.Execute(gvn);
            var runningMode = (IRunningMode)gvn.Value;
            this.TalkForwardDialog.UpdateInterCom(fullMeasSettings, deltaMeasSettings, runningMode);

            //Changes Monitor Settings
            this.MonitorAndLevelHandler.UpdateControls(fullMeasSettings, deltaMeasSettings);
        }

        #endregion

        #region MenuTool

        public Menu Menu
        {
            get
            {
                return this.MenuTool.Menu;
            }
        }

        private void MenuTool_Command(object sender, EventArgs e)
        {
            if (this.AudTmUiCommand != null)
            {
                this.AudTmUiCommand(this, e);
            }
        }

        public virtual void Activate(bool activate)
        {
        }
        #endregion

        #region Intermediate/Anciliary Members

        public ToolStrip ToolBar
        {
            get { return this.MenuTool.ToolBar; }
        }

        public void Draw(PaintEventArgs pe)
        {
        }

        #region IAudTestModalityUI interface

        /// <summary>
        /// Applies the configuration settings
        /// </summary>
        /// <param name="config"></param>
        public virtual void UpdateControl(IConfiguration config)
        {
            UpdateInterCom(config);
            this.MenuTool.UpdateControl(config);
            if (this.BaseControlpanel != null)
                this.BaseControlpanel.UpdateControl(config);

            //Sound Level Meter Control
            if ((this.MyService.ActiveTestModality != null) && (SoundLevelMeterHandler.IsInstantiated))
                SoundLevelMeterHandler.Instance.UpdateControls(config);
            
        }

        /// <summary>
        /// Updete Ambient noise connection status
        /// </summary>
        /// <param name="connState"></param>
        public void UpdateAmbientNoiseConnectionStatus(BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum connState)
        {
            //Sound Level Meter Control
            if ((this.MyService.ActiveTestModality != null) && (SoundLevelMeterHandler.IsInstantiated))
                SoundLevelMeterHandler.Instance.UpdateAmbientNoiseConnectionStatus(connState);
        }

        /// <summary>
        /// Updete Ambient noise measurement result
        /// </summary>
        /// <param name="status"></param>
        public void UpdateAmbientNoiseStatus(Status status)
        {
            //Sound Level Meter Control
            if ((this.MyService.ActiveTestModality != null) && (SoundLevelMeterHandler.IsInstantiated))
                SoundLevelMeterHandler.Instance.UpdateAmbientNoiseStatus(status);
        }

        /// <summary>
        /// Applies the measurement settings
        /// </summary>
        /// <param name="measSettings"></param>
        /// <param name="deltaMeasSettings"></param>
        public virtual void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            UpdateInterCom(measSettings,deltaMeasSettings);
            this.MenuTool.UpdateControl(measSettings, deltaMeasSettings);

            if (this.MenuTool is MenuTone)
            {
                // Without 1 Hz resolution support, fresh noise on either channel disables the
                // resolution button and returns early; in every other case the button is enabled.
                if (!this.MyService.Audiometer.DeviceCapabilities.CanUse1HzResolutionWithFreshNoise)
                {
                    if (measSettings.MeasCond.SignalType1 == SignalType.FreshNoise || measSettings.MeasCond.SignalType2 == SignalType.FreshNoise)
                    {
                        (this.MenuTool as MenuTone).FrequencyResolutionButton.Enabled = false;
                        return;
                    }
                }
                (this.MenuTool as MenuTone).FrequencyResolutionButton.Enabled = true;
            }
        }

        #endregion

        // Used by child classes to get the settings to the controlpanel created.
        protected static ControlPanel GetEmptyControlPanel(AudService service)
        {
            // The panel shows its connection state as it is at creation time; a later connect or
            // disconnect does not change it.
            return new ControlPanelEmpty(service.Audiogram, service.Configuration,
                                         service.Audiometer.Connected
                                             ? ConnectionState.Connected
                                             : ConnectionState.Disconnected);
        }

        #endregion
    }
}
