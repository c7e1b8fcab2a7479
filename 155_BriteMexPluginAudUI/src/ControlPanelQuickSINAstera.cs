/*
 * Builds the connected-state side panel for the QuickSIN test, with channel settings, test options
 * and monitor level each wrapped in an expando. The Show helpers create an expando and its inner
 * control only while the field is null. ShowConnected calls those helpers itself before adding any
 * missing expando, so it does not depend on CreateConnectedExpandoes having run. Settings updates
 * walk the panel's controls looking for IUpdateControl implementers, while configuration updates
 * go to the three inner controls directly. Inner commands are re-raised on Command with this panel
 * as sender.
 */
using System;
using System.Windows.Forms;

using NorsaVel.BinarySerializer;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    public class ControlPanelQuickSINAstera : BriteMex.Plugin.Aud.UI.ControlPanel
    {

        #region - Data -------------------------------------------------------
        private BriteMex.TaskBar.Expando expandoChannelSettings;
        private QuickSINChannelSettings channelSettingsControl;
        private BriteMex.TaskBar.Expando expandoTestOptions;
        private QuickSINTestOptionsAstera testOptionsControl;
        private BriteMex.TaskBar.Expando expandoMonitorLevel;
        private MonitorLevel monitorLevelControl;
        #endregion

        #region - Constructors -----------------------------------------------
        public ControlPanelQuickSINAstera
                    (IAudioMeasurement audioMeasurement, IConfiguration config, ConnectionState connectionState)
                    : base(audioMeasurement, config, connectionState, EnumUtil.GetTmHelpKeyword(config.RuntimeState.DeviceCapabilities.Audiometer, TM.QuickSIN))
        {
        }
        #endregion

        #region - UI Display Methods -----------------------------------------
        protected override void CreateConnectedExpandoes()
        {
            // The helpers are idempotent, so calling this again after ShowConnected has built the
            // expandoes changes nothing.
            ShowChannelSettings();
            ShowTestOptions();
            ShowMonitorLevel();
        }
        #endregion

        #region - Event Raising ----------------------------------------------
        public override event System.EventHandler<BriteMex.Plugin.EventArgs<CPCommandDescriptor>> Command;
        #endregion
        #region - Event Handling ---------------------------------------------
        #region -- control Command
        /// <summary>
        /// The inner control is replaced by this panel as sender; with no subscriber the command is
        /// not passed on.
        /// </summary>
        private void control_Command(object sender, BriteMex.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            if (Command != null)
            {
                Command(this, e);
            }
        }
        #endregion
        #endregion
        #region - Public -----------------------------------------------------
        // Interface properties
        public override string DeviceName
        {
            get { return "Astera"; }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Visits each direct child and the controls directly inside it, and sends the settings
            // only to those implementing IUpdateControl. Controls nested any deeper are not
            // visited.
            foreach (Control c in Controls)
            {
                foreach (Control child in c.Controls)
                {
                    IUpdateControl updater = child as IUpdateControl;
                    if (updater != null)
                    {
                        updater.UpdateControl(measSettings, deltaMeasSettings);
                    }
                }
            }
        }

        public override void UpdateControl(IConfiguration config)
        {
            // Calls the inner controls directly, so CreateConnectedExpandoes or ShowConnected must
            // have run first, otherwise these fields are null.
            channelSettingsControl.UpdateControl(config);

            testOptionsControl.UpdateControl(config);

            monitorLevelControl.UpdateControl(config);
        }
        protected override void ShowConnected()
        {
            // Calling the helpers here lets ShowConnected work even when nothing has been built
            // yet; for existing expandoes they return immediately.
            ShowChannelSettings();
            ShowTestOptions();
            ShowMonitorLevel();

            // The Contains checks stop an expando from being added twice when ShowConnected runs
            // repeatedly.
            if (!Controls.Contains(expandoChannelSettings))
            {
                Controls.Add(expandoChannelSettings);
            }
            if (!Controls.Contains(expandoTestOptions))
            {
                Controls.Add(expandoTestOptions);
            }
            if (!Controls.Contains(expandoMonitorLevel))
            {
                Controls.Add(expandoMonitorLevel);
            }
        }

        #endregion


        #region - Private ----------------------------------------------------
        #region -- UI Display Methods --
        private void ShowChannelSettings()
        {
            // The early return keeps one instance and one Command subscription per control across
            // repeated calls.
            if (expandoChannelSettings != null)
            {
                return;
            }

            channelSettingsControl = new QuickSINChannelSettings();

            expandoChannelSettings = CreateExpandoWrapper(channelSettingsControl);
            expandoChannelSettings.Text = StringResource.ChannelSettings;

            channelSettingsControl.Command += control_Command;
        }

        private void ShowTestOptions()
        {
            if (expandoTestOptions != null)
            {
                return;
            }

            testOptionsControl = new QuickSINTestOptionsAstera();

            expandoTestOptions = CreateExpandoWrapper(testOptionsControl);
            expandoTestOptions.Text = StringResource.TestOptions;

            testOptionsControl.Command += control_Command;
        }

        private void ShowMonitorLevel()
        {
            if (expandoMonitorLevel == null)
            {
                // No collapse state is set and no StateChanged handler is attached, so this panel
                // does no automatic collapsing of the monitor level.
                monitorLevelControl = new MonitorLevel(Config, TM.QuickSIN, false);

                expandoMonitorLevel = CreateExpandoWrapper(monitorLevelControl);
                expandoMonitorLevel.Text = StringResource.MonitorLevel;

                monitorLevelControl.Command += control_Command;
            }
        }
        #endregion

        #region -- ISpeechTest --
        #region --- Test Properties ---

        public override void Stimulus(BriteMex.Plugin.Aud.IMeasurementSettings measSettings)
        {
        }

        /// <summary>
        /// Plain stored values. Changing TestRunning does not enable or disable the inner controls
        /// here.
        /// </summary>
        public override string TestMode { get; set; }

        public override bool TestRunning { get; set; }

        /// <summary>
        /// Always false, and writes are ignored.
        /// </summary>
        public override bool TestPaused
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
		#endregion
		#endregion
        #endregion

    }
}
