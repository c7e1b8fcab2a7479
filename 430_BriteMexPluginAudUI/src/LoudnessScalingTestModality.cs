/*
 * Builds the loudness-scaling test screen: a single panel filled by a WPF loudness-scaling view.
 * Command requests from the view are raised again as this control's Command event with the same
 * sender and arguments. The update methods and stimulus description are forwarded straight to the
 * view. The configuration given at construction is kept for the ShowMeasurementStatusPanel setter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Summary description for LoudnessScalingTestModality.
    /// </summary>
    public class LoudnessScalingTestModality : MeasureFormControl
    {
        #region Designer Stuff

        private IContainer components;
        private Panel containsView;

        #endregion

        /// <summary>
        /// Subscribers receive the view's EventArgs&lt;CPCommandDescriptor&gt; typed as plain
        /// EventArgs, so they must cast it to read the descriptor.
        /// </summary>
        public event EventHandler<EventArgs> Command;

        private IConfiguration _config;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private WPFHostView<WPFLoudnessScalingView> loudnessScalingView;

        public LoudnessScalingTestModality(IConfiguration config, IAudioDevice audiometer)
        {
            InitializeComponent();
            loudnessScalingView = new WPFHostView<WPFLoudnessScalingView>(audiometer, config) { Dock = DockStyle.Fill };
            loudnessScalingView.CommandRequest += new System.EventHandler<Plugin.EventArgs<Plugin.Aud.CPCommandDescriptor>>(loudnessScalingView_CommandRequest);

            _config = config;
            containsView.Controls.Add(loudnessScalingView);
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.LOUDNESS_SCALING, audiometer);
            testModalityHelpProvider.SetHelp(base.Controls);
        }

        private void loudnessScalingView_CommandRequest(object sender, BriteMex.Plugin.EventArgs<Plugin.Aud.CPCommandDescriptor> e)
        {
            // With no subscribers the request is dropped.
            if (Command != null)
                Command(sender, e);
        }

        #region ILoudnessScalingTestModality interface

        public WPFHostView<WPFLoudnessScalingView> LoudnessScalingView
        {
            get {
                return loudnessScalingView; }
        }

        /// <summary>
        /// The getter always returns true; the setter ignores the value and only refreshes the view
        /// with the constructor's config.
        /// </summary>
        public bool ShowMeasurementStatusPanel { get { return true; } set { loudnessScalingView.UpdateControl(_config); } }

        public void UpdateViews(IAudioMeasurement audiogram)
        {
            // Guards against a null view; the other forwarding methods do not check.
            if (loudnessScalingView!=null) 
                loudnessScalingView.UpdateView(audiogram);
        }

        /// <summary>
        /// Does not replace _config, so the ShowMeasurementStatusPanel setter still uses the
        /// constructor's configuration.
        /// </summary>
        public void UpdateControl(IConfiguration config)
        {
            loudnessScalingView.UpdateControl(config);
        }

        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            loudnessScalingView.UpdateControl(measSettings, deltaMeasSettings);
        }

        public void SetStimulusDescription(string description)
        {
            loudnessScalingView.SetStimulusDescription(description);
        }


        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            containsView = new Panel();
            SuspendLayout();
            // 
            // containsView
            // 
            containsView.Dock = DockStyle.Fill;
            containsView.Location = new Point(0, 0);
            containsView.Name = "containsView";
            containsView.Size = new Size(748, 458);
            containsView.TabIndex = 1;
            // 
            // LoudnessScalingTestModality
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(containsView);
            Name = "LoudnesScalingTestModality";
            Size = new Size(748, 458);
            ResumeLayout(false);
        }
    }
}
