/*
 * Hosts the ABLB test screen, with a WPF audiometer status panel docked at the top and an ABLBView
 * filling the rest. Commands raised by the view are raised again through Command with this control
 * as sender. Changes to the audiometer's measurement settings update the warning text on the
 * panel. Configuration, the symbol provider, view updates and measurement settings pass straight
 * through to the view. The audiometer subscription made in the constructor is removed again in
 * Dispose.
 */
using System;
using BriteMex.MeasureControl;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;

namespace BriteMex.Plugin.Aud.UI
{
    public class ABLBTestModality : MeasureFormControl, IABLBTestModality, ICommonTestModality
    {
        private IAudiometerPanelABLB audiometerPanelABLB;
        private readonly TestModalityHelpProvider testModalityHelpProvider;

        public event EventHandler<EventArgs> Command;

        private ABLBView ablbView;
        private IConfiguration config;
        private readonly IAudioDevice audiometer;
        private string helpNamespace;
        private string helpKeyword;

        /// <summary>
        /// InitializeComponent must run first because it creates containsAudiometerPanel and
        /// ablbViewPanel, which the following steps read. The hosted element's view model is cast
        /// to IAudiometerPanelABLB, so a view model of another type makes the cast throw.
        /// </summary>
        public ABLBTestModality(AudService service)
        {
            InitializeComponent();
            this.AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();

            config = service.Configuration;
            audiometerPanelABLB = (IAudiometerPanelABLB)containsAudiometerPanel.WpfElement.GetViewModel();
            audiometerPanelABLB.SetIsMadsToTrue();
            audiometerPanelABLB.PossiblySetConfiguration(config);
            containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;

            ablbView = new ABLBView(service, this);
            ablbViewPanel.Controls.Add(ablbView);
            ablbViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ablbView.Dock = System.Windows.Forms.DockStyle.Fill;

            ablbView.CommandRequest += ablbView_CommandRequest;

            audiometer = service.Audiometer;
            audiometer.MeasurementSettingsChanged += audiometer_MeasurementSettingsChanged;

            // Help wiring is handed to a TestModalityHelpProvider for the ABLB modality, over the
            // child controls that exist at this point.
            testModalityHelpProvider = new TestModalityHelpProvider(this, TM.ABLB, service.Audiometer);
            testModalityHelpProvider.SetHelp(this.Controls);
        }

        /// <summary>
        /// Does its wiring only while HelpNamespace is null, so a second call adds no duplicate
        /// handlers. It hooks HelpRequested on each direct child and on this control, then stores
        /// the namespace and keyword that _HelpRequested reads.
        /// </summary>
        private void SetHelp(System.Windows.Forms.Control.ControlCollection controls, string helpKeyword)
        {
            if (HelpNamespace == null)
            {
                foreach (System.Windows.Forms.Control control in controls)
                {
                    HelpKeyword = helpKeyword;
                    control.HelpRequested += _HelpRequested;
                }
                this.HelpRequested += _HelpRequested;
                HelpNamespace = Utility.HelpNamespaceProvider.HelpNamespace;
                HelpKeyword = helpKeyword;
            }
        }

        private void _HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            Utility.HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        /// <summary>
        /// Raised by the audiometer; the full settings in e.Full decide the warning text shown on
        /// the audiometer panel.
        /// </summary>
        private void audiometer_MeasurementSettingsChanged(object sender, BriteMex.Plugin.Aud.MeasurementSettingsEventArgs e)
        {
            TestModalityUtil.SetWarningTextFromSpeech(AudiometerPanel, e.Full, false);
        }

        /// <summary>
        /// Raises the view's request again with this control as sender and the original event data,
        /// so listeners receive the CPCommandDescriptor unchanged. With no subscribers the request
        /// is dropped.
        /// </summary>
        private void ablbView_CommandRequest(object sender, BriteMex.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            if (Command != null)
            {
                Command(this, e);
            }
        }

        #region Symbol provider
        public ISymbolProviderGeneric SymbolProvider
        {
            get
            {
                return ablbView.SymbolProvider;
            }
            set
            {
                ablbView.SymbolProvider = value;
            }
        }
        #endregion Symbol provider

        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }

        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        #region IABLBTestModality Members

        public IView ABLBView
        {
            get
            {
                return ablbView;
            }
        }

        public BriteMex.Plugin.Aud.FrequencyRange FrequencyRange
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void GraphVisible(bool visible)
        {
        }

        public void RefreshView()
        {
        }

        /// <summary>
        /// Visibility is read from the host directly, but changes go through MeasurementPanelSlider
        /// instead of setting Visible.
        /// </summary>
        public bool ShowMeasurementStatusPanel
        {
            get
            {
                return containsAudiometerPanel.Visible;
            }
            set
            {
                MeasurementPanelSlider.SlidePanel(containsAudiometerPanel, value);
            }
        }

        #endregion

        #region IABLBTestModality Members


        public IAudiometerPanelABLB AudiometerPanel
        {
            get
            {
                return audiometerPanelABLB;
            }
        }

        #endregion

        /// <summary>
        /// Pushes a new configuration to the view only; the audiometer panel keeps the
        /// configuration it was given in the constructor.
        /// </summary>
        public void UpdateView(IConfiguration config)
        {
            ablbView.UpdateView(config);
        }

        #region ICommonTestModality Members

        /// <summary>
        /// Forwards both the full and the delta measurement settings unchanged to the view.
        /// </summary>
        public void UpdateControl(BriteMex.Plugin.Aud.IMeasurementSettings measSettings, BriteMex.Plugin.Aud.IDeltaMeasurementSettings deltaMeasSettings)
        {
            ablbView.UpdateControl(measSettings, deltaMeasSettings);
        }
        #endregion

        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Without this unsubscription the audiometer keeps a reference to this control
                // through the handler and would keep calling it after disposal.
                audiometer.MeasurementSettingsChanged -= audiometer_MeasurementSettingsChanged;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.containsAudiometerPanel = new WpfHost<AudiometerPanelWpf>();
            this.ablbViewPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // containsAudiometerPanel
            // 
            this.containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.containsAudiometerPanel.Location = new System.Drawing.Point(0, 0);
            this.containsAudiometerPanel.Name = "containsAudiometerPanel";
            this.containsAudiometerPanel.Size = new System.Drawing.Size(764, 100);
            this.containsAudiometerPanel.TabIndex = 0;
            // 
            // ablbViewPanel
            // 
            this.ablbViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ablbViewPanel.Location = new System.Drawing.Point(0, 100);
            this.ablbViewPanel.Name = "ablbViewPanel";
            this.ablbViewPanel.Size = new System.Drawing.Size(764, 440);
            this.ablbViewPanel.TabIndex = 1;
            // 
            // ABLBTestModality
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.ablbViewPanel);
            this.Controls.Add(this.containsAudiometerPanel);
            this.Name = "ABLBTestModality";
            this.Size = new System.Drawing.Size(290, 266);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Created in InitializeComponent. Its Visible state backs ShowMeasurementStatusPanel, and
        /// its view model is the AudiometerPanel.
        /// </summary>
        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private System.Windows.Forms.Panel ablbViewPanel;
        #endregion


    }
}
