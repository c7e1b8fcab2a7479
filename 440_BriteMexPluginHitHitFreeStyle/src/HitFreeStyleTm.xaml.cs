namespace BriteMex.Plugin.Hit.HitFreeStyle
{
    using BriteMex.Drivers.AuricalHit;
    using BriteMex.Plugin.Hit.HitFreeStyle.Model;
    using BriteMex.Plugin.Hit.HitTm;
    using BriteMex.Plugin.Hit.Logic;
    using BriteMex.Plugin.Hit.Logic.Configuration;
    using BriteMex.Plugin.Hit.Logic.Data;
    using BriteMex.Plugin.Hit.WpfControls;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for HitFreeStyleTm.xaml
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(HitFreeStyleTm), "Res.HitFreeStyleTm.png")]
    [PluginMetaAttribute(typeof(StringResource), "HitFreeStyleTm", "HitFreeStyleTmDescription", new string[] { }, "")]
    [CLSCompliant(false)]
    public partial class HitFreeStyleTm : HitTmBase
    {
        private FreestyleModel freestyleModel;
        private bool disableHiDataUpdate;
        // The control-panel form and model fields (another version's, never created here:
        // this module offers no control panel) are left out with their two null-guarded uses.

        #region private methods
        // convinient method for logging traces from in this test module
        private void logVerbose(string text)
        {
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("HitFreeStyleTm: " + text);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HitFreeStyleTm"/> class.
        /// </summary>
        /// 
        public HitFreeStyleTm()
        {
            // Required to initialize variables
            this.InitializeComponent();

            // Any failure during setup is swallowed, leaving the module partly wired with no error
            // shown.
            try
            {
                // Checking for DesignMode, otherwise the designer might crash on next line.
                if (DesignerProperties.GetIsInDesignMode(this))
                    return;

                // Must come before EarState is set below, because the EarState setter uses
                // freestyleModel.
                this.freestyleModel = new FreestyleModel(this.measurementTableView.ViewModel,
                    this.hiDetails.HiDetailsVM);

                // Subscribe to data changes on the Hit Airor.
                DataHandler.Instance.HitDataChanged += DataHandler_HitDataChanged;
                DataHandler.Instance.FreeStyleListChanged += DataHandler_FreeStyleListChanged;
                TestHandler.Instance.DeviceStatusChanged += TestHandler_DeviceStatusChanged;
                TestHandler.Instance.BatteryChanged += testHandler_BatteryChanged;
                Config.Instance.GeneralMeasurementSettings.OptionsChangedId += GeneralMeasurementSettings_OptionsChangedId;

                // Setting the ear runs the full refresh of list, graphs and device state.
                this.EarState = EarStates.Left;
                DataHandler_FreeStyleListChangedUnsafe();

                // Subscribed last so the startup refresh does not write hearing-instrument data
                // back.
                this.hiDetails.HiDetailsVM.PropertyChanged += HiDetailsVM_PropertyChanged;
            }
            catch (Exception)
            {
                
            }
        }
        #endregion
        #region Handlers

       void DataHandler_FreeStyleListChanged()
        {
            // Events can come from other threads; work off the UI thread is queued to the
            // dispatcher and runs later, not in this call.
            if (this.Dispatcher.CheckAccess())
            {
                this.DataHandler_FreeStyleListChangedUnsafe();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(this.DataHandler_FreeStyleListChangedUnsafe));
            }
        }
        private void DataHandler_FreeStyleListChangedUnsafe()
        {
            this.freestyleModel.UpdateMeasurementTableWithMeasurements(
                DataHandler.Instance.FreeStyleList(this.EarState));
            this.DisplayFrequencyGraphs();
            this.DisplayIoGraphs();
        }

        private void startMeasurements_ViewSettingsChanged()
        {
            this.DisplayFrequencyGraphs();
        }

        #endregion
        #region Handlers

        /// <summary>
        /// Device status has been changed. Calls the CanTestChanged function to update the controls.
        /// Function is called from the <seealso cref="TestHandler.DeviceStatusChanged"/> event.
        /// </summary>
        void TestHandler_DeviceStatusChanged()
        {
            this.CanTestChanged();
        }

        /// <summary>
        /// Active state for the whole test module changed.
        /// </summary>
        protected override void ActiveChanged()
        {
            base.ActiveChanged();
            
            var active = this.Active;
        }
        #endregion
          #region private methods

        void testHandler_BatteryChanged(Battery battery)
        {
            // CanTest is evaluated on the raising thread, before any dispatch, and a wrong device
            // ignores the battery change.
            var canTest = TestHandler.Instance.CanTest(this.EarState);

            if (canTest == TestHandler.CanTestResult.WrongDevice)
                return;

            if (this.Dispatcher.CheckAccess())
            {
                this.testHandler_BatteryChangedUnsafe(battery, canTest);
            }
            else
            {
                this.Dispatcher.BeginInvoke(
                    new Action<Battery, TestHandler.CanTestResult>(this.testHandler_BatteryChangedUnsafe),
                    battery,
                    canTest);
            }
        }
        // From the Config
        private void GeneralMeasurementSettings_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
        {
            if (MeasurementSettingsId.CouplerType == e.Id)
            {
                // Expects ValueObject to be a Coupler when the id is CouplerType; the cast throws
                // otherwise. menuCommon must already exist.
                this.menuCommon.UpdateCouplerType((Hit.Common.Coupler)e.ValueObject);
            }
        }

        /// <summary>
        /// Update the view depending on the state of the hit machine - with the exception of the serialnumber and batterylevel.
        /// This is something we can only do when there is a physical device active.
        /// Called when a new active hit test is selected.
        /// </summary>
        /// <param name="canTest"></param>
        private void testHandler_BatteryChangedUnsafe(Battery battery, TestHandler.CanTestResult canTest)
        {
            this.freestyleModel.UpdateBattery(battery, canTest);
        }

        #region Overrides
        /// <summary>
        /// Gets and sets the test settings settings using base class
        /// </summary>
        /// <value>
        /// The test module settings.
        /// </value>
        public override object MeasurementSettings
        {
            get { return Config.Instance.FreeStyleMeasSettings; }
            set { Config.Instance.FreeStyleMeasSettings = value as FreeStyleMeasSettings; }
        }

        /// <summary>
        /// test module settings
        /// </summary>
        public override object ViewOptions { get; set; }

        // EarStates - used in almost all methods in a DataHandler.Instance call.
        private EarStates earState;
        /// <summary>
        /// Gets or sets the test ear state.
        /// </summary>
        /// <value>
        /// The test ear state.
        /// </value>
        public override EarStates EarState
        {
            get { return this.earState; }

            set
            {
                // Order matters: the field is set first because the calls below read EarState, and
                // the device state is checked before the list is reloaded for the new ear.
                earState = value;
                this.CanTestChangedUnsafe();
                this.freestyleModel.EarState = this.earState;
                this.DataHandler_FreeStyleListChangedUnsafe();
                // Repeats the check after the list refresh; off the UI thread it is queued.
                this.CanTestChanged();

            }
        }
        #endregion
        #region protected methods

        /// <summary>
        /// This method passes the key down event to the Keydown handler in the baseclass.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        public override void KeyDown(ref ExtKeyEventArgs e)
        {
            // here you can add what you want to happen. In this case we dont want to do anyting.
            // Must be "base" so that this will not break
            base.KeyDown(ref e);
        }

          private MenuCommon menuCommon;

          private void InitializeMenuCommon()
          {
              if (null == this.menuCommon)
              {
                  // Passes a getter rather than a value so the menu always sees the current ear.
                  this.menuCommon = new MenuCommon(() => this.EarState);
              }
          }
          /// <summary>
          /// Gets the toolbar associated with this test module.
          /// Building them the first time they are requested.
          /// </summary>
          /// <returns>
          /// A <see cref="System.Windows.Forms.ToolStrip"/>.
          /// </returns>
          public override System.Windows.Forms.Menu Menu
          {
              get
              {
                  this.InitializeMenuCommon();
                  this.menuCommon.SetConfig(BriteMex.Plugin.Hit.Logic.Configuration.Config.Instance);
                  return this.menuCommon.Menu;
              }
          }

          public override System.Windows.Forms.ToolStrip ToolBar
          {
              get
              {
                  this.InitializeMenuCommon();
                  this.menuCommon.SetConfig(BriteMex.Plugin.Hit.Logic.Configuration.Config.Instance);
                  return this.menuCommon.ToolBar;
              }
          }

        #endregion

        #region event handler for data stuff

        /// <summary>
        /// Handles the HitDataChanged event of the DataHandler.
        /// Checks for thread and calls the HitDataChangedUnsafe function to update the views graphs.
        /// </summary>
        /// <param name="runningTest">The running test enumeration.</param>
        void DataHandler_HitDataChanged(BriteMex.Plugin.Hit.Common.HiTestTypes runningTest)
        {
            // Only events with no running test or with a freestyle test pass through.
            if (runningTest != Common.HiTestTypes.None && Common.Converter.IsFreeStyle(runningTest) == false)
                return;

            if (this.Dispatcher.CheckAccess())
            {
                this.HitDataChangedUnsafe(runningTest);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action<Common.HiTestTypes>(this.HitDataChangedUnsafe), runningTest);
            }
        }

        #endregion

        /// <summary>
        /// Checks for thread and Call the method CanTestChangedUnsafe()
        /// </summary>
        private void CanTestChanged()
        {
            if (this.Dispatcher.CheckAccess())
            {
                this.CanTestChangedUnsafe();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(this.CanTestChangedUnsafe));
            }
        }

        /// <summary>
        /// Switch on Device status and disables controls when relevant. Also, use the toolbaritems and menuitems. items are built if null.
        /// </summary>
        private void CanTestChangedUnsafe()
        {
            try
            {
                var canTest = TestHandler.Instance.CanTest(this.EarState);
                // A sequence can run only with the correct device connected or while a test is
                // running.
                this.freestyleModel.CanRunSequence = canTest != TestHandler.CanTestResult.WrongDevice
                    && canTest != TestHandler.CanTestResult.NoDeviceConnected;
                this.freestyleModel.IsTestRunning = canTest == TestHandler.CanTestResult.TestRunning;

                this.UpdateEnableDetails(canTest);

                this.InitializeMenuCommon();
                this.menuCommon.CanTestChanged(canTest);

                // Update the toolbar button images
                this.menuCommon.UpdateCouplerType(Logic.TestHandler.Instance.GetGeneralMeasCouplerType());

                // Force re-evaluate the menus.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();

                // Runs CheckDevice once on a new connection, and only if the port can be
                // requested; the shared flag is then set to the current connection state.
                if (HitTmBase.lastConnected == false && TestHandler.Instance.Connected && TestHandler.Instance.DeviceRequestPort())
                {
                    HitTmBase.lastConnected = true;
                    this.CheckDevice();
                }

                lastConnected = TestHandler.Instance.Connected;
             }
            catch (Exception exc)
            {
                BriteMex.Diagnostics.OdsTrace.Instance.TraceException(exc, false);
            }
        }

        /// <summary>
        /// Enables or disables the hearing instrument data and
        /// also calls the UpdateBattery function
        /// </summary>
        /// <param name="canTest"></param>
        public void UpdateEnableDetails(TestHandler.CanTestResult canTest)
        {
            bool enable = false;
            // Enabling is inverted: hearing-instrument details are editable only with the correct
            // device or no device; the other results lock them. Any other result also leaves them
            // editable.
            switch (canTest)
            {
                case TestHandler.CanTestResult.CorrectDevice:
                case TestHandler.CanTestResult.NoDeviceConnected:
                    {
                        enable = false;
                        this.UpdateBattery(canTest);
                        break;
                    }
                case TestHandler.CanTestResult.WrongDevice:
                case TestHandler.CanTestResult.TestRunning:
                    {
                        enable = true;
                        break;
                    }
            }

            this.hiDetails.HiDetailsVM.HiDataEnabled = !enable;
        }

        /// <summary>
        /// Updates the battery.
        /// </summary>
        /// <param name="canTest"></param>
        private void UpdateBattery(TestHandler.CanTestResult canTest)
        {
            // While set, changes to the details view are not written back to DataHandler.
            this.disableHiDataUpdate = true;
            if (canTest == TestHandler.CanTestResult.CorrectDevice)
            {
                // With the correct device the battery is read only when the port is accessible;
                // otherwise nothing is updated.
                if (Logic.TestHandler.Instance.PortAccess == true)
                    this.freestyleModel.UpdateBattery(Logic.TestHandler.Instance.Battery, canTest);
            }
            else
            {
                this.freestyleModel.UpdateBattery(BriteMex.Drivers.AuricalHit.Battery.Device,
                    canTest);
            }
            this.disableHiDataUpdate = false;
        }

        /// <summary>
        /// Hit data changes. Called from DataHandler_HitDataChanged in the main thread.
        /// Updates the battery, and serialnumber or disables the controls depending on the status of the device.
        /// </summary>
        /// <param name="runningTest">The running test</param>
        private void HitDataChangedUnsafe(Common.HiTestTypes runningTest)
        {
            // None means the device state changed rather than a measurement, so controls, details
            // and battery are refreshed before the graphs.
            if (runningTest == Common.HiTestTypes.None)
            {
                // Update control panel for new coupler
                this.CanTestChanged();
                this.UpdateHiData();
                // device check is done when battery is updated.
                this.UpdateBattery(TestHandler.Instance.CanTest(this.EarState));
            }
            this.DisplayFrequencyGraphs();
            this.DisplayIoGraphs();
        }

        private void UpdateHiData()
        {
            this.disableHiDataUpdate = true;
            // Set inside the guard so that loading the serial number and type name does not save
            // them back.
            HiData hiData = DataHandler.Instance.QueryHiData(this.EarState);
            this.hiDetails.HiDetailsVM.SerialNo = hiData.SerialNo;
            this.hiDetails.HiDetailsVM.TypeName = hiData.TypeName;
            this.disableHiDataUpdate = false;
        }

        void HiDetailsVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only edits made by the user are saved; updates from code set this guard first.
            if (this.disableHiDataUpdate)
                return;

            switch (e.PropertyName)
            {
                case "SerialNo":
                case "TypeName":
                    {
                        DataHandler.Instance.SetHiData(this.EarState,
                            this.hiDetails.HiDetailsVM.TypeName,
                            this.hiDetails.HiDetailsVM.SerialNo);
                        break;
                    }
            }
        }
       
        /// <summary>
        /// Displays all frequency graphs
        /// </summary>
        private void DisplayFrequencyGraphs()
        {
            this.freqRespGraph.Graph.ClearAllCurves();
            // Only the listed test types with a visible curve are drawn; FreestyleIO goes to the
            // I/O graph.
            var measurements =
                    BriteMex.Plugin.Hit.Logic.DataHandler.Instance.QueryFreeStyleMeasurements(
                        this.EarState,
                        f => (Common.HiTestTypes.Hearing == f.Setup.HiTestType ||
                            Common.HiTestTypes.Tympanometry == f.Setup.HiTestType ||
                            Common.HiTestTypes.Noise == f.Setup.HiTestType ||
                            Common.HiTestTypes.Dpoae == f.Setup.HiTestType ||
                            Common.HiTestTypes.HighFrequency == f.Setup.HiTestType) && f.Setup.CurveVisible).ToList();
            FreqGraphHelper.DisplayGraphExt(this.freqRespGraph.Graph, measurements);
            this.freqRespGraph.Graph.Refresh();
        }

        /// <summary>
        /// Displays all I/O graphs
        /// </summary>
        private void DisplayIoGraphs()
        {
            var measurements =
                    BriteMex.Plugin.Hit.Logic.DataHandler.Instance.QueryFreeStyleMeasurements(
                        this.EarState,
                        f => Common.HiTestTypes.FreestyleIO == f.Setup.HiTestType && f.Setup.CurveVisible).ToList();
            this.ioGraph.Graph.ClearAllCurves();
            FreeStyleIOGraphHelper.DisplayGraph(this.ioGraph.Graph, measurements);
        }
 
        #endregion
        #region overriden help

        protected override void formView_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            BriteMex.Utility.HelpLogger.ShowHelp(this.ToString(), BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, Common.HelpInfo.HelpFreeStyleTest, hlpevent);
        }

        protected override void controlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            BriteMex.Utility.HelpLogger.ShowHelp(this.ToString(), BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, Common.HelpInfo.HelpFreeStyleTest, hlpevent);
        }
        #endregion  
           }
}
