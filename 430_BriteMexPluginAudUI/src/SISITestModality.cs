/*
 * A measurement control that stacks a WPF audiometer status panel above an SISI view and relays
 * between them and the audiometer device. The constructor builds both panels, takes the panel's
 * view model and subscribes to the device's MeasurementSettingsChanged event. That event feeds the
 * full and delta settings into the view and the full settings into the panel's warning text, and
 * the Designer's Dispose removes the subscription. Commands from the view are re-raised as this
 * control's Command. Configuration and audiogram updates, the frequency range and graph visibility
 * are passed on to the view.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;
using System;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class SISITestModality : BriteMex.MeasureControl.MeasureFormControl, ISISITestModality, ICommonTestModality
    {
        /// <summary>
        /// Starts with an empty handler, so invoking it without a null check, as the relay lambda
        /// in the constructor does, does not throw when nobody has subscribed.
        /// </summary>
        public event System.EventHandler<System.EventArgs> Command = (a,e) =>{};

        private readonly SISIView sisiView;
        private readonly IAudiometerPanelSISI audiometerPanelSISI;
        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private readonly IAudioDevice audiometer;

        public SISITestModality(IAudioDevice audiometer, ISISIMeasurementSettings sisiMeasurementSettings, IToneSymbolProvider symbolProvider, IConfiguration config)
        {
            this.InitializeComponent();
            this.AutoScrollMinSize = GuiTools.DpiTools.Instance.GetDpiScaledMinScrollSize();
            // The panel's view model is cast to IAudiometerPanelSISI. The AudiometerPanel calls on
            // the next lines read this field, so this assignment must run first.
            this.audiometerPanelSISI = (IAudiometerPanelSISI)this.containsAudiometerPanel.WpfElement.GetViewModel();
            this.AudiometerPanel.SetIsMadsToTrue();
            this.AudiometerPanel.PossiblySetConfiguration(config);
            this.containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            // The view receives this control along with the device, config and symbol provider,
            // and it is docked to fill the lower panel.
            this.sisiView = new SISIView(audiometer, config, this, symbolProvider);
            this.sisiViewPanel.Controls.Add(this.sisiView);
            this.sisiViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sisiView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sisiView.CommandRequest += new System.EventHandler<BriteMex.Plugin.EventArgs<CPCommandDescriptor>>(this.sisiView_CommandRequest);
            // The view's Command is relayed with the view's own sender. CommandRequest, registered
            // just above, is re-raised with this control as the sender.
            this.sisiView.Command += (s, args) => this.Command(s, args);
            this.audiometer = audiometer;
            // The device reference is stored so that the Designer's Dispose can unsubscribe. While
            // the subscription exists, the device's event holds a delegate that references this
            // control.
            audiometer.MeasurementSettingsChanged += audiometer_MeasurementSettingsChanged;
            this.testModalityHelpProvider = new TestModalityHelpProvider(this, Aud.TM.SISI, audiometer);
            this.testModalityHelpProvider.SetHelp(this.Controls);
        }

        private void audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            this.sisiView.UpdateControls(e.Full, e.Delta);
            TestModalityUtil.SetWarningTextFromSpeech(this.AudiometerPanel, e.Full, false);
        }
        void sisiView_CommandRequest(object sender, BriteMex.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            if (this.Command != null)
            {
                this.Command(this, e);
            }
        }

        /// <summary>
        /// 描画領域
        /// </summary>
        public ISISIView SISIView
        {
            get
            {
                return this.sisiView;
            }
        }

        public void RefreshView()
        {
        }

        public bool ShowMeasurementStatusPanel
        {
            get
            {
                return this.containsAudiometerPanel.Visible;
            }
            set
            {
                MeasurementPanelSlider.SlidePanel(this.containsAudiometerPanel, value);
            }
        }

        public IAudiometerPanelSISI AudiometerPanel
        {
            get { return this.audiometerPanelSISI; }
        }

        public void GraphVisible(bool visible)
        {
            if (visible && this.IsHandleCreated)
            {
                this.sisiView.GraphVisible(visible);
            }
            else
            {
                this.sisiView.GraphVisible(visible);
            }
        }
        public Aud.FrequencyRange FrequencyRange
        {
            get
            {
                return this.sisiView.FrequencyRange;
            }
            set
            {
                // Setting the same range returns early, so ViewChanged is raised only when the
                // range actually changes.
                if (this.sisiView.FrequencyRange == value)
                {
                    return;
                }
                this.sisiView.FrequencyRange = value;
                this.OnViewChanged();
            }
        }
        public event System.EventHandler ViewChanged;

        private void OnViewChanged()
        {
            if (this.ViewChanged != null)
            {
                this.ViewChanged(this, null);
            }
        }


        public void UpdateControls(IConfiguration configParam)
        {
            this.sisiView.UpdateControls(configParam);
        }

        public void UpdateViews(IAudioMeasurement audiogram)
        {
            this.sisiView.UpdateViews(audiogram);
        }
    }
}
