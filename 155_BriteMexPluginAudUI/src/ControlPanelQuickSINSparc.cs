/*
 * Builds the connected-state side panel for the QuickSIN test with a quick-select expando, a test
 * options expando and a monitor level expando. CreateConnectedExpandoes builds each expando once,
 * and ShowConnected adds any that are missing, in quick select, test options, monitor level order.
 * UpdateControl and UpdateViews pass settings, configuration and measurement views on to the inner
 * controls. While AutoScroll is off, OnLayout and expando_StateChanged open or collapse the
 * monitor level, and collapse test options, by comparing the panel height with HeightAllExpanded.
 * Inner commands are re-raised on Command with this panel as sender.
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
    public class ControlPanelQuickSINSparc : BriteMex.Plugin.Aud.UI.ControlPanel
    {
        #region - Data -------------------------------------------------------
        /// <summary>
        /// Holds the test options expando that ShowSparcSpeechTestOptions builds around
        /// _testOptionsAurical.
        /// </summary>
        private BriteMex.TaskBar.Expando expandoSparcToneTestOptions;
        private QuickSINTestOptionsAurical _testOptionsAurical;
        private BriteMex.TaskBar.Expando expandoQuickSelect;
        private QuickSINQuickSelect quickSelect;
        private BriteMex.TaskBar.Expando expandoMonitorLevel;
        private MonitorLevel monitorLevelControl;
        /// <summary>
        /// True until the first connected layout pass after the monitor level expando is built;
        /// only that pass may open the monitor level.
        /// </summary>
        private bool newLayout = true;
        #endregion

        #region - Constructors -----------------------------------------------
        public ControlPanelQuickSINSparc
                    (IAudioMeasurement audioMeasurement, IConfiguration config, ConnectionState connectionState)
                    : base(audioMeasurement, config, connectionState, EnumUtil.GetTmHelpKeyword(config.RuntimeState.DeviceCapabilities.Audiometer, TM.QuickSIN))
        {
        }
        #endregion

        #region - UI Diplay Methods ------------------------------------------
        protected override void CreateConnectedExpandoes()
        {
            // Each helper returns without work once its expando exists, so repeated calls reuse
            // the same controls and subscriptions.
            ShowQuickSelect();
            ShowSparcSpeechTestOptions();
            ShowMonitorLevel();
        }
        #endregion

        #region - Event Raising ----------------------------------------------
        public override event System.EventHandler<BriteMex.Plugin.EventArgs<CPCommandDescriptor>> Command;
        #endregion
        #region - Event Handling ---------------------------------------------
        #region -- control Command
        /// <summary>
        /// Re-raises with this panel as sender; with no subscriber the command is dropped.
        /// </summary>
        private void control_Command(object sender, BriteMex.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            if(Command != null)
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
            get { return "AURICAL Aud"; }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Checks every direct child and the controls directly inside it, and sends the
            // settings to each one that implements IUpdateControl.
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
            // Only quick select and test options receive configuration; the monitor level control
            // is not updated here. Both fields are null until CreateConnectedExpandoes has run.
            quickSelect.UpdateControl(config);
            _testOptionsAurical.UpdateControl(config);
        }

        public override void UpdateViews(IAudioMeasurement audiogram)
        {
            // Measurement views reach only the test options control.
            _testOptionsAurical.UpdateViews(audiogram);
        }

        protected override void ShowConnected()
        {
            // Adds each expando only when it is not already a child, so repeated calls do not
            // duplicate it.
            if (!Controls.Contains(expandoQuickSelect))
            {
                Controls.Add(expandoQuickSelect);
            }
            if (!Controls.Contains(expandoSparcToneTestOptions))
            {
                Controls.Add(expandoSparcToneTestOptions);
            }
            if (!Controls.Contains(expandoMonitorLevel))
            {
                Controls.Add(expandoMonitorLevel);
            }
        }
        #endregion
        #region - Private ----------------------------------------------------
        #region -- UI Display Methods --
        private void ShowSparcSpeechTestOptions()
        {
            if (expandoSparcToneTestOptions == null)
            {
                _testOptionsAurical = new QuickSINTestOptionsAurical();

                expandoSparcToneTestOptions = CreateExpandoWrapper(_testOptionsAurical);
                expandoSparcToneTestOptions.Text = StringResource.TestOptions;

                _testOptionsAurical.Command += control_Command;
            }
        }

        private void ShowQuickSelect()
        {
            if (expandoQuickSelect == null)
            {
                quickSelect = new QuickSINQuickSelect();

                expandoQuickSelect = CreateExpandoWrapper(quickSelect);
                quickSelect.Command += control_Command;
                expandoQuickSelect.Text = StringResource.QuickSelect;
            }
        }

        private void ShowMonitorLevel()
        {
            if (expandoMonitorLevel == null)
            {
                monitorLevelControl = new MonitorLevel(Config, TM.QuickSIN, false);

                expandoMonitorLevel = CreateExpandoWrapper(monitorLevelControl);
                expandoMonitorLevel.Text = StringResource.MonitorLevel;
                // Only the monitor level expando subscribes to StateChanged, so the space check
                // runs when it changes state.
                expandoMonitorLevel.StateChanged += expando_StateChanged;
                // Starts collapsed without animation; the first connected OnLayout pass may open
                // it.
                CollapsedNoAnimation(expandoMonitorLevel, true);
                // Re-arms the one-time expand decision in OnLayout for this newly built expando.
                newLayout = true;

                monitorLevelControl.Command += control_Command;
            }
        }
        #endregion

        #region -- Layout
        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (Parent == null)
            {
                return;
            }

            // Automatic opening and collapsing happens only while connected and with AutoScroll
            // off.
            if (ConnectionState == ConnectionState.Connected)
            {
                if (!AutoScroll)
                {
                    if (newLayout)
                    {
                        // Example: with HeightAllExpanded at 600, a first pass at a height of 620
                        // opens the monitor level, while at 550 it stays collapsed.
                        if (this.Height >= HeightAllExpanded)
                        {
                            CollapsedNoAnimation(expandoMonitorLevel, false);
                        }
                    }
                    else if (this.Height < HeightAllExpanded && this.Height < expandoMonitorLevel.Bottom)
                    {
                        // Later passes collapse the monitor level when the panel is shorter than
                        // HeightAllExpanded and the expando's bottom is past the panel height, for
                        // example a height of 480 with the expando ending at 520.
                        expandoMonitorLevel.Collapsed = true;
                    }
                }
                // Cleared on every connected pass, so the expand-on-fit check is made at most once
                // per newly built monitor level.
                newLayout = false;
            }
        }

        private void expando_StateChanged(BriteMex.TaskBar.ExpandoEventArgs e)
        {
            // Acts only when an expando opens, AutoScroll is off, the panel is shorter than
            // HeightAllExpanded and quick select is open.
            if (!e.Collapsed && !AutoScroll && this.Height < HeightAllExpanded && !expandoQuickSelect.Collapsed)
            {
                // Layout is suspended so the collapse is arranged in one pass at ResumeLayout.
                SuspendLayout();

                //Make sure the required space is available:
                if (expandoMonitorLevel == e.Expando)
                {
                    // Opening the monitor level in a short panel collapses test options to make
                    // room for it.
                    expandoSparcToneTestOptions.Collapsed = true;
                }
                else
                {
                    expandoMonitorLevel.Collapsed = true;
                }

                ResumeLayout();
            }
        }
        #endregion
        #endregion

        #region - ISpeechTest Members ----------------------------------------
        #region -- Test Properties --
        public override void Stimulus(BriteMex.Plugin.Aud.IMeasurementSettings measSettings)
        {
        }

        /// <summary>
        /// Plain auto-properties. Changing TestRunning does not enable or disable any inner
        /// control.
        /// </summary>
        public override string TestMode { get; set; }

        public override bool TestRunning { get; set; }

        /// <summary>
        /// Always reports not paused, and writes are discarded.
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

    }
}
