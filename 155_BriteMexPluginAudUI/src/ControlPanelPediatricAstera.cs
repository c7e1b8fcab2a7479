/*
 * Builds the connected-state side panel for the pediatric test. It holds channel settings, test
 * options and monitor level expandoes beneath a fixed-height alignment strip. The constructor
 * inserts the strip and pushes the top padding down by its height, and each of the three Show
 * state overrides puts the strip back if it is no longer a child. CreateConnectedExpandoes builds
 * each expando once and ShowConnected adds them. While AutoScroll is off, OnLayout and
 * expando_StateChanged open or collapse the test options and monitor level expandoes against
 * HeightAllExpanded. Commands from the inner controls are re-raised on Command with this panel as
 * sender.
 */
using System;
using System.Windows.Forms;

using NorsaVel.BinarySerializer;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
    public class ControlPanelPediatricAstera : BriteMex.Plugin.Aud.UI.ControlPanel
    {

        #region - Data -------------------------------------------------------
        private BriteMex.TaskBar.Expando expandoChannelSettings;
        private PediatricChannelSettings channelSettingsControl;
        private BriteMex.TaskBar.Expando expandoTestOptions;
        private PediatricTestOptions testOptionsControl;
        private BriteMex.TaskBar.Expando expandoMonitorLevel;
        private MonitorLevel monitorLevelControl;
        /// <summary>
        /// Created once in the constructor and kept for the panel's lifetime; the Show overrides
        /// re-add this same instance rather than building a new one.
        /// </summary>
        private readonly Panel alignmentPanel;
        /// <summary>
        /// True until the first connected layout pass after the monitor level expando is built.
        /// OnLayout uses it to tell that first pass, which may expand the monitor level, from later
        /// passes, which may only collapse it.
        /// </summary>
        private bool newLayout = true;
        #endregion

        #region - Constructors -----------------------------------------------
        public ControlPanelPediatricAstera
                    (IAudioMeasurement audioMeasurement, IConfiguration config, ConnectionState connectionState)
                    : base(audioMeasurement, config, connectionState, EnumUtil.GetTmHelpKeyword(config.RuntimeState.DeviceCapabilities.Audiometer, TM.Pediatric))
        {
            // Needed to make the expandoes look good on the top edge in Windows 11:
            alignmentPanel = new Panel() { Height = 22, BackColor = SystemColors.MenuBar };
            Controls.Add(alignmentPanel);
            // Raises the top padding by the strip's 22 pixels and keeps the left, right and bottom
            // values.
            Padding = new BriteMex.TaskBar.Padding(Padding.Left, Padding.Top + alignmentPanel.Height, Padding.Right, Padding.Bottom);
            // Sets the horizontal auto-scroll margin to zero and keeps the vertical margin as it
            // was.
            this.AutoScrollMargin = new Size(0, AutoScrollMargin.Height);
        }
        #endregion

        #region - Public -----------------------------------------------------
        public override string DeviceName
        {
            get { return "Alligator"; }
        }


        #endregion

        #region - UI Display Methods -----------------------------------------
        protected override void ShowConnecting()
        {
            //Restores the alignment panel after it was removed as child by method Clear():
            if (!Controls.Contains(alignmentPanel))
            {
                Controls.Add(alignmentPanel);
            }
            // The strip is restored before the base call, so it is already a child when the base
            // shows its connecting content.
            base.ShowConnecting();
        }

        protected override void ShowDisconnected()
        {
            //Restores the alignment panel after it was removed as child by method Clear():
            if (!Controls.Contains(alignmentPanel))
            {
                Controls.Add(alignmentPanel);
            }
            base.ShowDisconnected();
        }

        /// <summary>
        /// No base call is made here. The strip and the three expandoes are added directly, each
        /// only if missing, and the expando fields are null until CreateConnectedExpandoes has run.
        /// </summary>
        protected override void ShowConnected()
        {
            //Restores the alignment panel after it was removed as child by method Clear():
            if (!Controls.Contains(alignmentPanel))
            {
                Controls.Add(alignmentPanel);
            }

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

        protected override void CreateConnectedExpandoes()
        {
            // Each helper returns without work once its expando exists, so repeated calls keep a
            // single instance and a single Command subscription per control.
            ShowChannelSettings();
            ShowTestOptions();
            ShowMonitorLevel();
        }

        private void ShowChannelSettings()
        {
            if (expandoChannelSettings == null)
            {
                channelSettingsControl = new PediatricChannelSettings();

                expandoChannelSettings = CreateExpandoWrapper(channelSettingsControl);
                expandoChannelSettings.Text = StringResource.ChannelSettings;

                channelSettingsControl.Command += control_Command;
              }
            }

			private void ShowTestOptions()
            {
            if (expandoTestOptions == null)
            {
                testOptionsControl = new PediatricTestOptions();

                expandoTestOptions = CreateExpandoWrapper(testOptionsControl);
                expandoTestOptions.Text = StringResource.TestOptions;
                // Only test options and monitor level subscribe to StateChanged, so opening
                // channel settings never triggers the space check in expando_StateChanged.
                expandoTestOptions.StateChanged += expando_StateChanged;

                testOptionsControl.Command += control_Command;
            }
            }

            private void ShowMonitorLevel()
            {
            if (expandoMonitorLevel == null)
            {
                monitorLevelControl = new MonitorLevel(Config, TM.Pediatric, false);

                expandoMonitorLevel = CreateExpandoWrapper(monitorLevelControl);
                expandoMonitorLevel.Text = StringResource.MonitorLevel;
                expandoMonitorLevel.StateChanged += expando_StateChanged;
                // Starts collapsed without animation; the first connected OnLayout pass may open
                // it if the panel is tall enough.
                CollapsedNoAnimation(expandoMonitorLevel, true);
                // Re-arms the one-time expand decision in OnLayout for this newly built monitor
                // level expando.
                newLayout = true;

                monitorLevelControl.Command += control_Command;
            }
        }
        #endregion
        #region - Update Methods ---------------------------------------------
        // Interface methods
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Walks two levels: each direct child of the panel (the strip and the expandoes) and
            // the controls directly inside it. Any of those that implements IUpdateControl
            // receives the settings; deeper descendants are not visited.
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
            // Configuration goes straight to the three inner controls, which are null until
            // CreateConnectedExpandoes has run.
            channelSettingsControl.UpdateControl(config);
            testOptionsControl.UpdateControl(config);
            monitorLevelControl.UpdateControl(config);
        }
        #endregion

        #region - Event Raising ----------------------------------------------
        public override event System.EventHandler<BriteMex.Plugin.EventArgs<CPCommandDescriptor>> Command;
        #endregion
        #region - Event Handling ---------------------------------------------
        #region -- control Command
        /// <summary>
        /// Re-raises with this panel as sender, so subscribers do not see which inner control
        /// issued the command. Without subscribers nothing happens.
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

        #region - Private ----------------------------------------------------
        #region -- Layout --
        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (Parent == null)
            {
                return;
            }

            // Keeps the strip exactly as wide as the client area. When the width had to change,
            // base layout runs a second time so the rest is arranged with the strip at its new
            // size.
            if (alignmentPanel.Width != this.ClientSize.Width)
            {
                alignmentPanel.Width = this.ClientSize.Width;
                base.OnLayout(levent);
            }

            // Automatic opening and collapsing happens only while connected and with AutoScroll
            // off.
            if (ConnectionState == ConnectionState.Connected)
            {
                if (!AutoScroll)
                {
                    if (newLayout)
                    {
                        // Example: with HeightAllExpanded at 600, a first pass at a height of 650
                        // opens the monitor level without animation, while at 500 it stays
                        // collapsed.
                        if (this.Height >= HeightAllExpanded)
                        {
                            CollapsedNoAnimation(expandoMonitorLevel, false);
                        }
                    }
                    else if (this.Height < HeightAllExpanded && this.Height < expandoMonitorLevel.Bottom)
                    {
                        // On later passes the monitor level is collapsed only if the panel is
                        // shorter than HeightAllExpanded and the expando's bottom lies past the
                        // panel height. For example, a height of 500 with the expando ending at
                        // 540 collapses it.
                        expandoMonitorLevel.Collapsed = true;
                    }
                }
                // Cleared on every connected pass, even when AutoScroll is on, so the
                // expand-on-fit check happens at most once per newly built monitor level.
                newLayout = false;
            }
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        private void expando_StateChanged(BriteMex.TaskBar.ExpandoEventArgs e)
        {
            // Acts only when an expando opens, AutoScroll is off, the panel is shorter than
            // HeightAllExpanded and channel settings is open; otherwise the opening is left as is.
            if (!e.Collapsed && !AutoScroll && this.Height < HeightAllExpanded && !expandoChannelSettings.Collapsed)
            {
                // Suspending layout lets the collapse below be arranged in a single pass at
                // ResumeLayout.
                SuspendLayout();

                //Make sure the required space is available:
                if (expandoMonitorLevel == e.Expando)
                {
                    // Opening the monitor level collapses test options, and opening test options
                    // collapses the monitor level, so in a short panel the one just opened
                    // replaces the other.
                    expandoTestOptions.Collapsed = true;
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
        /// Plain auto-properties. Setting TestRunning does not change the inner controls' Enabled
        /// state.
        /// </summary>
        public override bool TestRunning { get; set; }

        public override string TestMode { get; set; }

        /// <summary>
        /// Always reports not paused, and writes are ignored.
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
