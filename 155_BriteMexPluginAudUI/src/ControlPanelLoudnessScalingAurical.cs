/*
 * Builds the connected-state side panel for a loudness scaling test. Channel settings, test
 * options and monitor level controls each sit in their own collapsible expando.
 * CreateConnectedExpandoes creates the expandoes once, and ShowConnected adds whichever of them
 * are missing from Controls. Settings and configuration updates are passed to the three inner
 * controls one after another. Inner commands are re-raised on Command with the originating control
 * as sender. Because TestRunning and both UpdateControl overloads dereference the inner control
 * fields, they rely on CreateConnectedExpandoes having run first.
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
    public class ControlPanelLoudnessScalingAurical : BriteMex.Plugin.Aud.UI.ControlPanel
    {

        #region - Data -------------------------------------------------------
        /// <summary>
        /// Assigned from AudService.Instance.Audiometer each time ShowConnected runs; null until
        /// then.
        /// </summary>
        protected IAudioDevice audiometer;
        private BriteMex.TaskBar.Expando expandoChannelSettings;
        private LoudnessScalingChannelSettingsAurical channelSettingsControl;
        private BriteMex.TaskBar.Expando expandoTestOptions;
        private LoudnessScalingTestOptionsAurical testOptions;
        private BriteMex.TaskBar.Expando expandoMonitorLevel;
        private MonitorLevel monitorLevelControl;
        /// <summary>
        /// Backing value for TestRunning, initially false; writing false first therefore changes
        /// nothing.
        /// </summary>
        private bool testRunning;
        private string testMode;
        #endregion

        #region - Constructors -----------------------------------------------
        public ControlPanelLoudnessScalingAurical
                    (IAudioMeasurement audioMeasurement, IConfiguration config, ConnectionState connectionState)
                    : base(audioMeasurement, config, connectionState, EnumUtil.GetTmHelpKeyword(config.RuntimeState.DeviceCapabilities.Audiometer, TM.LoudnessScaling))
        {
        }
        #endregion

        #region - UI Display Methods -----------------------------------------
        /// <summary>
        /// The helpers check their expando field for null, so calling this again keeps the existing
        /// controls and adds no second Command subscription.
        /// </summary>
        protected override void CreateConnectedExpandoes()
        {
            CreateChannelSettings();
            CreateTestOptions();
            ShowMonitorLevel();
        }
        #endregion

        #region - Event Raising ----------------------------------------------
        public override event System.EventHandler<BriteMex.Plugin.EventArgs<CPCommandDescriptor>> Command;
        #endregion

        #region - Event Handling ---------------------------------------------
        #region -- control Command
        /// <summary>
        /// The sender passed on is the inner control, not this panel. Nothing is raised when no
        /// handler is attached.
        /// </summary>
        private void HandleCommandFromControl(object sender, BriteMex.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            if (Command != null)
            {
                Command(sender, e);
            }
        }
        #endregion
        #endregion

        #region - Public -----------------------------------------------------
        // Interface properties
        public override string DeviceName
        {
            get { return "Aurical"; }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // The three controls are null until CreateConnectedExpandoes has run, so updates must
            // come after it.
            channelSettingsControl.UpdateControl(measSettings, deltaMeasSettings);
            testOptions.UpdateControl(measSettings, deltaMeasSettings);
            monitorLevelControl.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateControl(IConfiguration config)
        {
            channelSettingsControl.UpdateControl(config);
            testOptions.UpdateControl(config);
            monitorLevelControl.UpdateControl(config);
        }

        protected override void ShowConnected()
        {
            audiometer = AudService.Instance.Audiometer;

            // Each expando is added only when absent, so repeated calls neither duplicate nor
            // reorder existing children.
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
        private void CreateChannelSettings()
        {
            if (expandoChannelSettings == null)
            {
                // Control and expando are built together inside the null check, so both fields are
                // set or both stay null.
                channelSettingsControl = new LoudnessScalingChannelSettingsAurical();

                expandoChannelSettings = CreateExpandoWrapper(channelSettingsControl);
                expandoChannelSettings.Text = StringResource.ChannelSettings;

                channelSettingsControl.Command += HandleCommandFromControl;
            }
        }

        private void CreateTestOptions()
        {
            if (expandoTestOptions == null)
            {
                testOptions = new LoudnessScalingTestOptionsAurical();

                expandoTestOptions = CreateExpandoWrapper(testOptions);
                expandoTestOptions.Text = StringResource.TestOptions;

                testOptions.Command += HandleCommandFromControl;
            }
        }

        private void ShowMonitorLevel()
        {
            if (expandoMonitorLevel == null)
            {
                monitorLevelControl = new MonitorLevel(Config, TM.LoudnessScaling, false);

                expandoMonitorLevel = CreateExpandoWrapper(monitorLevelControl);
                expandoMonitorLevel.Text = StringResource.MonitorLevel;

                monitorLevelControl.Command += HandleCommandFromControl;
                // Collapsed only at creation time; later calls leave whatever state the user
                // chose.
                expandoMonitorLevel.Collapsed = true;
            }
        }
        #endregion

        #region -- ISpeechTest --
        #region --- Test Properties ---
        public override bool TestRunning
        {
            get
            {
                return testRunning;
            }
            set
            {
                // A write of the current value returns at once and leaves Enabled untouched.
                if (this.testRunning == value)
                {
                    return;
                }

                this.testRunning = value;
                // All three controls receive the negated running flag. While a test runs (true),
                // channel settings, test options and monitor level are disabled; when it stops
                // (false), they are enabled again.
                testOptions.Enabled = monitorLevelControl.Enabled = channelSettingsControl.Enabled = !testRunning;
            }
        }

        public override void Stimulus(BriteMex.Plugin.Aud.IMeasurementSettings measSettings)
        {
        }

        /// <summary>
        /// A plain stored string that has no effect on the controls in this panel.
        /// </summary>
        public override string TestMode
        {
            get
            {
                return this.testMode;
            }
            set
            {
                this.testMode = value;
            }
        }

        /// <summary>
        /// Reading always gives false, and assigned values are discarded.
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
