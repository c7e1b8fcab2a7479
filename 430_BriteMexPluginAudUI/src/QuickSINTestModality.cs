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
    /// The QuickSIN test modality: the WPF audiometer panel (as a QuickSIN panel) above the WPF
    /// QuickSIN view, laid out as LipReadTestModality.
    /// </summary>
    public class QuickSINTestModality : MeasureFormControl
    {
        public readonly IAudiometerPanelQuickSIN AudiometerPanel;
        private WPFHostView<WPFQuickSINView> _quickSINView;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private readonly IAudioDevice _audiometer;
        private IContainer components;
        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private Panel containsView;

        /// <summary>
        /// InitializeComponent must run before containsAudiometerPanel and containsView are used.
        /// </summary>
        public QuickSINTestModality(IConfiguration config, IAudioDevice audiometer)
        {
            InitializeComponent();
            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();
            _quickSINView = new WPFHostView<WPFQuickSINView>(audiometer, config) { Dock = DockStyle.Fill };
            _audiometer = audiometer;
            audiometer.MeasurementSettingsChanged += new EventHandler<MeasurementSettingsEventArgs>(audiometer_MeasurementSettingsChanged);
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.QuickSIN, audiometer);
            testModalityHelpProvider.SetHelp(Controls);

            // The cast throws InvalidCastException if the hosted panel's view model does not
            // implement IAudiometerPanelQuickSIN.
            AudiometerPanel = (IAudiometerPanelQuickSIN)containsAudiometerPanel.WpfElement.GetViewModel();
            AudiometerPanel.SetIsQuickSinToTrue();
            AudiometerPanel.PossiblySetConfiguration(config);
            containsView.Controls.Add(_quickSINView);

            // Panel visibility is taken from the connection state only once, here. Later changes
            // take effect only through ShowOrHideAudiometerPanel.
            ShowOrHideAudiometerPanel(audiometer.Connected);
            this.Scroll += new ScrollEventHandler(QuickSINTestModality_Scroll);
        }

        void QuickSINTestModality_Scroll(object sender, ScrollEventArgs e)
        {
            _quickSINView.Refresh();
            containsAudiometerPanel.Refresh();
        }

        /// <summary>
        /// The warning text is rebuilt from the full settings on every settings change.
        /// </summary>
        private void audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            TestModalityUtil.SetWarningTextFromSpeech(AudiometerPanel, e.Full, false);
        }

        /// <summary>
        /// Accesor to the QuickSIN view
        /// </summary>
        public IView QuickSINView
        {
            get
            {
                return _quickSINView;
            }
        }

        public void UpdateView(IAudioMeasurement audiogram)
        {
            _quickSINView.UpdateView(audiogram);
        }

        /// <summary>
        /// Refreshes the result table and score control only, leaving the play controls as they
        /// are (QuickSINModalityUI calls it when the QuickSIN licence is missing).
        /// </summary>
        public void UpdateReadonlyPartOfView(IAudioMeasurement audiogram)
        {
            _quickSINView.UpdateReadonlyPartOfView(audiogram);
        }

        /// <summary>
        /// Shows the configured test type in the view.
        /// </summary>
        public void UpdateTestType(QuickSinTestType testType)
        {
            _quickSINView.WPFElement.SelectedTestType = testType;
        }

        /// <summary>
        /// Sets the view's continuous playback from the device's settings.
        /// </summary>
        public void Check_Or_Uncheck_ContinuousPlayback(bool contPlayback)
        {
            _quickSINView.WPFElement.IsContinuousPlaybackEnabled = contPlayback;
        }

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
            // QuickSINTestModality
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(containsView);
            Controls.Add(containsAudiometerPanel);
            Name = "QuickSINTestModality";
            Size = new Size(748, 458);
            ResumeLayout(false);
        }
    }
}
