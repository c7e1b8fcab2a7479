/*
 * A WinForms control that stacks a hosted WPF audiometer panel, docked at the top, over a filling
 * panel that holds a hosted WPF speech view. The constructor builds the layout first and then
 * joins the parts. It routes both of the view's events into this control's single Command event.
 * It subscribes to the audiometer's settings changes to refresh the panel's warning text. It
 * switches the panel's view model into speech mode. After that, owners push measurements through
 * UpdateViews and configuration through UpdateControl, and Dispose drops the audiometer
 * subscription again.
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
    /// The speech test modality (432's SpeechTestModalityUI creates it for an aided condition): the
    /// WPF audiometer panel (as a speech panel) above the WPF speech view, laid out as
    /// QuickSINTestModality. The view follows the configured view mode itself (UpdateControl).
    /// </summary>
    public class SpeechTestModality : MeasureFormControl
    {
        /// <summary>
        /// The panel's view model, read once in the constructor and cast to the speech interface;
        /// it is public so owners can drive the panel directly.
        /// </summary>
        public readonly IAudiometerPanelSpeech AudiometerPanel;
        private readonly WPFHostView<WpfSpeechView> _speechView;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        /// <summary>
        /// Kept only so Dispose can unsubscribe from the same device the constructor subscribed to.
        /// </summary>
        private readonly IAudioDevice _audiometer;
        private IContainer components;
        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private Panel containsView;

        public SpeechTestModality(IToneSymbolProvider symbolProvider, ISpeechSymbolProvider speechSymbolProvider, AidedCondition aided, IAudioDevice audiometer, IConfiguration config)
        {
            // Must run first, because containsAudiometerPanel and containsView are created here
            // and used further down in the constructor.
            InitializeComponent();
            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();
            _speechView = new WPFHostView<WpfSpeechView>(audiometer, config) { Dock = DockStyle.Fill };
            // The view's commands (store, play, ...) leave through this control's Command event.
            _speechView.Command += (sender, e) => OnCommand(e);
            // CommandRequest is forwarded the same way, so a listener sees one Command event
            // whichever of the two the view raised.
            _speechView.CommandRequest += (sender, e) => OnCommand(e);
            _audiometer = audiometer;
            // Removed again in Dispose; until then the device's event keeps a reference to this
            // control.
            audiometer.MeasurementSettingsChanged += audiometer_MeasurementSettingsChanged;
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.Speech, audiometer);
            testModalityHelpProvider.SetHelp(Controls);

            // The cast throws InvalidCastException if the hosted view model does not implement
            // IAudiometerPanelSpeech.
            AudiometerPanel = (IAudiometerPanelSpeech)containsAudiometerPanel.WpfElement.GetViewModel();
            AudiometerPanel.SetIsSpeechToTrue();
            AudiometerPanel.PossiblySetConfiguration(config);
            containsView.Controls.Add(_speechView);
            // Reflects the connection state only at construction; later changes must set
            // ShowMeasurementStatusPanel again.
            ShowMeasurementStatusPanel = audiometer.Connected;
        }

        public event EventHandler Command;

        /// <summary>
        /// Replaces the view's sender with this control, so subscribers see the modality; with no
        /// subscribers nothing happens.
        /// </summary>
        private void OnCommand(EventArgs e)
        {
            if (Command != null)
                Command(this, e);
        }

        private void audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            TestModalityUtil.SetWarningTextFromSpeech(AudiometerPanel, e.Full, false);
        }

        public IView SpeechView
        {
            get { return _speechView; }
        }

        /// <summary>
        /// The view mode the speech process last applied (it compares it with the configured one).
        /// </summary>
        public MeasurementViewMode ViewMode { get; set; }

        /// <summary>
        /// The speech screen shows no frequency axis; the range is kept as set.
        /// </summary>
        public FrequencyRange FrequencyRange { get; set; }

        /// <summary>
        /// The getter reads the host's Visible flag, while the setter hands the change to
        /// MeasurementPanelSlider.SlidePanel instead of setting Visible itself.
        /// </summary>
        public bool ShowMeasurementStatusPanel
        {
            get { return containsAudiometerPanel.Visible; }
            set { MeasurementPanelSlider.SlidePanel(containsAudiometerPanel, value); }
        }

        public void UpdateViews(IAudioMeasurement audiogram)
        {
            _speechView.UpdateView(audiogram);
        }

        /// <summary>
        /// Configuration goes to both the panel and the view, as in the constructor, so both follow
        /// the same settings.
        /// </summary>
        public void UpdateControl(IConfiguration config)
        {
            AudiometerPanel.PossiblySetConfiguration(config);
            _speechView.UpdateControl(config);
        }

        public void OpenGraphContextMenu()
        {
            _speechView.OpenGraphContextMenu(GraphContextMenuMode.Default);
        }

        public void RefreshView()
        {
            _speechView.Refresh();
        }

        /// <summary>
        /// The unsubscribe runs only on an explicit Dispose, not from a finalizer, and before the
        /// components are disposed.
        /// </summary>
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

        /// <summary>
        /// containsView is added before containsAudiometerPanel; WinForms docks the last added
        /// control first, so the top panel takes its 116 pixels and the fill panel gets the
        /// remaining 458 - 116 = 342.
        /// </summary>
        private void InitializeComponent()
        {
            containsAudiometerPanel = new WpfHost<AudiometerPanelWpf>();
            containsView = new Panel();
            SuspendLayout();
            containsAudiometerPanel.Dock = DockStyle.Top;
            containsAudiometerPanel.Location = new Point(0, 0);
            containsAudiometerPanel.Name = "containsAudiometerPanel";
            containsAudiometerPanel.Size = new Size(748, 116);
            containsAudiometerPanel.TabIndex = 2;
            containsView.Dock = DockStyle.Fill;
            containsView.Location = new Point(0, 116);
            containsView.Name = "containsView";
            containsView.Size = new Size(748, 342);
            containsView.TabIndex = 3;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Controls.Add(containsView);
            Controls.Add(containsAudiometerPanel);
            Name = "SpeechTestModality";
            Size = new Size(748, 458);
            ResumeLayout(false);
        }
    }
}
