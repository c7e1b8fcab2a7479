/*
 * Builds the lip-read test screen: a WPF audiometer panel docked at the top and a WPF lip-read
 * view filling the rest. Each measurement-settings change from the device updates the panel's
 * warning text through TestModalityUtil. The panel's visibility is set once from the device's
 * Connected state at construction; after that it changes only when a caller uses
 * ShowOrHideAudiometerPanel. Dispose removes the settings subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.MeasureControl;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Summary description for LipReadTestModality.
    /// </summary>
    public class LipReadTestModality : MeasureFormControl
    {
        public readonly IAudiometerPanelLipRead AudiometerPanel;
        private WPFHostView<WpfLipReadView> _lipReadView;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private readonly IAudioDevice _audiometer;
        private IContainer components;
        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private Panel containsView;

        public LipReadTestModality(IConfiguration config, IAudioDevice audiometer)
        {
            // Must run first, because containsAudiometerPanel and containsView are created here.
            InitializeComponent();
            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();
            _lipReadView = new WPFHostView<WpfLipReadView>(audiometer, config) { Dock = DockStyle.Fill };
            _audiometer = audiometer;
            // Removed in Dispose only when disposing is true.
            audiometer.MeasurementSettingsChanged += new EventHandler<MeasurementSettingsEventArgs>(audiometer_MeasurementSettingsChanged);
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.LIPREAD, audiometer);
            testModalityHelpProvider.SetHelp(Controls);

            // A direct cast that throws if the view model does not implement
            // IAudiometerPanelTone's lip-read counterpart IAudiometerPanelLipRead.
            AudiometerPanel = (IAudiometerPanelLipRead)containsAudiometerPanel.WpfElement.GetViewModel();
            AudiometerPanel.SetIsLipReadToTrue();
            AudiometerPanel.PossiblySetConfiguration(config);
            containsView.Controls.Add(_lipReadView);

            // Reads Connected only once here; this class does not subscribe to connection changes.
            ShowOrHideAudiometerPanel(audiometer.Connected);
            this.Scroll += new ScrollEventHandler(LipReadTestModality_Scroll);

        }

        void LipReadTestModality_Scroll(object sender, ScrollEventArgs e)
        {
            _lipReadView.Refresh();
            containsAudiometerPanel.Refresh();
        }

        private void audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            // Passes the full settings from the event, with false as the third argument, on every
            // change.
            TestModalityUtil.SetWarningTextFromSpeech(AudiometerPanel, e.Full, false);
        }

        #region ILipReadTestModality interface

        /// <summary>
        /// Accesor to the plot control
        /// </summary>
        public IView LipReadView
        {
            get
            {
                return _lipReadView;
            }
        }

        public void UpdateView(IAudioMeasurement audiogram)
        {
            _lipReadView.UpdateView(audiogram);
        }
        #endregion

        public void ShowOrHideAudiometerPanel(bool show)
        {
            containsAudiometerPanel.Visible = show;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _audiometer.MeasurementSettingsChanged -= audiometer_MeasurementSettingsChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            containsAudiometerPanel = new WpfHost<AudiometerPanelWpf>();
            containsView = new Panel();
            SuspendLayout();
            // 
            // containsAudiometerPanel
            // 
            containsAudiometerPanel.Dock = DockStyle.Top;
            containsAudiometerPanel.Location = new Point(0, 0);
            containsAudiometerPanel.Name = "containsAudiometerPanel";
            containsAudiometerPanel.Size = new Size(748, 116);
            containsAudiometerPanel.TabIndex = 2;
            // 
            // containsView
            // 
            containsView.Dock = DockStyle.Fill;
            containsView.Location = new Point(0, 116);
            containsView.Name = "containsView";
            containsView.Size = new Size(748, 342);
            containsView.TabIndex = 3;
            // 
            // LipReadTestModality
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(containsView);
            Controls.Add(containsAudiometerPanel);
            Name = "LipReadTestModality";
            Size = new Size(748, 458);
            ResumeLayout(false);
        }
    }
}
