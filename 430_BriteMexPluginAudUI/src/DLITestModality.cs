using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// DLI test modality.
    /// </summary>
    public class DLITestModality : MeasureFormControl, IDLITestModality, ICommonTestModality, IUpdateControl
    {
        #region Attributes
        private readonly DLIView dliView;
        private readonly IAudiometerPanelDLI audiometerPanelDLI;

        private readonly TestModalityHelpProvider testModalityHelpProvider;
        private readonly IConfiguration config;

        //// help declarations
        private string helpNamespace;
        private string helpKeyword;

        private System.ComponentModel.IContainer components = null;

        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private System.Windows.Forms.Panel dliViewPanel;
        #endregion Attributes

        #region Public Events

        /// <summary>
        /// The command event is raised when the test modality wants the measurement IP to perform commands.
        /// The command is then distributed through a chain of test modalities and the ExecuteCommand function.
        /// </summary>
        public event EventHandler<EventArgs> Command = delegate { };
        #endregion Public Events

        #region CLS

        /// <summary>
        /// Initializes a new instance of the <see cref="DLITestModality"/> class.
        /// </summary>
        /// <param name="audiometer">Interface to the audiometer connection
        /// independent of the audiometer type.</param>
        /// <param name="dliMeasurementSettings">The distortion measurement settings.</param>
        /// <param name="symbolProvider">The tone symbol provider.</param>
        /// <param name="config">The config</param>
        public DLITestModality(IAudioDevice audiometer, IDLIMeasurementSettings dliMeasurementSettings,
            IToneSymbolProvider symbolProvider, IConfiguration config)
        {
            // InitializeComponent must run first: it creates containsAudiometerPanel and
            // dliViewPanel, which the following lines read and fill.
            InitializeComponent();

            // Applied after InitializeComponent has switched AutoScroll on; the minimum scroll
            // size comes from the current DPI scaling.
            AutoScrollMinSize = DpiTools.Instance.GetDpiScaledMinScrollSize();

            this.config = config;

            // The hosted WPF panel's view model is cast, not converted. It must implement
            // IAudiometerPanelDLI or construction fails with InvalidCastException. Everything this
            // control does with the panel goes through this reference.
            this.audiometerPanelDLI = (IAudiometerPanelDLI)containsAudiometerPanel.WpfElement.GetViewModel();
            this.audiometerPanelDLI.SetIsMadsToTrue();
            this.audiometerPanelDLI.PossiblySetConfiguration(config);

            // Create the view and add it to the test modality
            dliView = new DLIView(audiometer, config, dliMeasurementSettings, this, symbolProvider);
            dliViewPanel.Controls.Add(dliView);
            this.dliViewPanel.Dock = DockStyle.Fill;
            dliView.Dock = DockStyle.Fill;
            // The lambda reads Command when the view raises it, so handlers added after
            // construction also receive the view's commands. The view's own sender is passed on
            // unchanged.
            dliView.Command += (sender, args) => { Command(sender, args); };
            // Unlike the line above, this path re-raises with this control as sender and keeps the
            // same event arguments.
            dliView.CommandRequest += this.mldView_CommandRequest;

            // Button listener
            this.audiometerPanelDLI.AddButtonEventListener(this.ButtonStimulate_MouseDown,
                             ButtonId.Stimulate, ButtonMouseEventType.MouseDown);
            // Press starts and release stops the stimulus, so the stimulus runs only while the
            // button is held.
            this.audiometerPanelDLI.AddButtonEventListener(this.ButtonStimulate_MouseUp,
                             ButtonId.Stimulate, ButtonMouseEventType.MouseUp);
            // Hover and leave act only when silence mode is on; see the handlers below.
            this.audiometerPanelDLI.AddButtonEventListener(this.ButtonStimulate_MouseHover, ButtonId.Stimulate,
                             ButtonEventType.MouseEnter);
            this.audiometerPanelDLI.AddButtonEventListener(this.ButtonStimulate_MouseLeave, ButtonId.Stimulate,
                             ButtonEventType.MouseLeave);
            this.audiometerPanelDLI.AddButtonEventListener(this.ButtonStore_MouseClick, ButtonId.Store,
                             ButtonMouseEventType.MouseClick);

            // Created after the view and every button listener are in place, so SetHelp sees the
            // complete control tree.
            this.testModalityHelpProvider = new TestModalityHelpProvider(
                 this, TM.TmDLI, audiometer);

            this.testModalityHelpProvider.SetHelp(this.Controls);
        }

        #region Description
        /// <summary>
        /// Get or set the Help Namespace of this component.
        /// </summary>
        [Category("Misc")]
        [Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }

        /// <summary>
        /// Get or set the Help Keyword of this component.
        /// </summary>
        [Category("Misc")]
        [Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }
        #endregion

        /// <summary>
        /// Recursively assign controls help keyword
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <param name="helpKeyword">The help keyword.</param>
        private void SetHelp(Control.ControlCollection controls, string helpKeyword)
        {
            // HelpNamespace doubles as an already-done flag. The first call assigns it, so later
            // calls do not subscribe the help handler a second time. Only the direct children in
            // controls are subscribed, not their descendants.
            if (HelpNamespace == null)
            {
                foreach (Control childControl in controls)
                {
                    this.HelpKeyword = helpKeyword;
                    childControl.HelpRequested += this._HelpRequested;
                }

                this.HelpRequested += this._HelpRequested;
                this.HelpNamespace = HelpNamespaceProvider.HelpNamespace;
                this.HelpKeyword = helpKeyword;
            }
        }

        /// <summary>
        /// Shows the help when help is requested.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="hlpevent">The hlpevent.</param>
        private void _HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, this.HelpKeyword, hlpevent);
        }
        #endregion CLS

        #region Public Functions

        /// <summary>
        /// updates measurement settings object based upon the XAxis level requested.
        /// </summary>
        /// <param name="measSettings">ToneMeasurementSettings object.</param>
        /// <param name="deltaMeasSettings">DistortionDeltaMeasurementSettings object.</param>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // The warning text on the audiometer panel is derived from the tone settings before
            // the view itself is updated.
            TestModalityUtil.SetWarningTextFromTone(this.AudiometerPanel, measSettings, false);
            dliView.UpdateControl(measSettings, deltaMeasSettings);
        }

		#endregion Public Functions

		#region Private Functions

		/// <summary>
		/// Forwards the command request of the view.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void mldView_CommandRequest(object sender, Plugin.EventArgs<CPCommandDescriptor> e)
        {
            if (this.Command != null)
            {
                // The sender is replaced by this control; the descriptor in e is passed on
                // unchanged.
                this.Command(this, e);
            }
        }

        #endregion Private Functions

        #region IDLITestModality members
        /// <summary>
        /// Read-only property Gets DLI View
        /// </summary>
        public IDLIView IDliView
        {
            get { return this.dliView; }
        }

        /// <summary>
        /// Refreshes the current views.
        /// </summary>
        public void RefreshView()
        {
        }

        /// <summary>Indicates whether to show measurement status panel.</summary>
        public bool ShowMeasurementStatusPanel
        {
            get
            {
                // Reports the panel's visibility; the setter animates it through
                // MeasurementPanelSlider rather than setting Visible directly.
                return this.containsAudiometerPanel.Visible;
            }
            set
            {
                MeasurementPanelSlider.SlidePanel(this.containsAudiometerPanel, value);
            }
        }

        /// <summary>
        /// Read-only property Gets Audiometer panel
        /// </summary>
        public IAudiometerPanelDLI AudiometerPanel
        {
            get
            {
                return this.audiometerPanelDLI;
            }
        }

        ///<summary>
        /// Make graph visible.
        ///</summary>
        ///<param name="visible">True/False.</param>
        public void GraphVisible(bool visible)
        {
            if (visible && IsHandleCreated)
            {
                this.dliView.GraphVisible(true);
            }
            else
            {
                this.dliView.GraphVisible(visible);
            }
        }
        #endregion


        #region Events
        /// <summary>
        /// The command event is raised when the test modality wants the measurement IP to perform commands.
        /// The command is then distributed throug a chain of test modalities and the ExecuteCommand function.
        /// </summary>
        private void OnCommandRequest(CPCommandDescriptor descriptor)
        {
            if (this.Command != null)
            {
                // Every button handler below goes through here, wrapping its descriptor for the
                // Command chain.
                this.Command(this, new Plugin.EventArgs<CPCommandDescriptor>(descriptor));
            }
        }

        #region Button clicked
        private void ButtonStimulate_MouseDown(object sender, MouseEventArgs e)
        {
            // Paired with the StopConditional sent on mouse up.
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.IPStimulusID, MeasurementSettingsChange.StartConditional));
        }

        private void ButtonStimulate_MouseUp(object sender, MouseEventArgs e)
        {
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.IPStimulusID, MeasurementSettingsChange.StopConditional));
        }

        private void ButtonStimulate_MouseHover(object sender, EventArgs e)
        {
            // In silence mode the stimulus follows the pointer: entering the button starts it and
            // leaving stops it, without a press.
            if (this.config.GeneralViewOptions.OnScreenControls.ShowSilenceMode)
            {
                OnCommandRequest(new CPCommandDescriptor(CPCommandID.IPStimulusID, MeasurementSettingsChange.StartConditional));
            }
        }

        private void ButtonStimulate_MouseLeave(object sender, EventArgs e)
        {
            if (this.config.GeneralViewOptions.OnScreenControls.ShowSilenceMode)
            {
                OnCommandRequest(new CPCommandDescriptor(CPCommandID.IPStimulusID, MeasurementSettingsChange.StopConditional));
            }
        }

        private void ButtonStore_MouseClick(object sender, MouseEventArgs e)
        {
            // Stores the current point with normal status. It fires on a click, not on mouse down.
            OnCommandRequest(new CPCommandDescriptor(CPCommandID.StorePointID, BriteMex.Data.Audiogram.AudCommon.TPointStatus.TMPointStatusNormal));
        }
        #endregion

        #endregion Events

        #region available IDLITestModality methods
        /// <summary>
        /// The Frequency range in which the Test Modality functions.
        /// </summary>
        public FrequencyRange FrequencyRange
        {
            get { return default(FrequencyRange); }
            set { }
        }

        /// <summary>
        /// Update different views.
        /// </summary>
        /// <param name="audiogram">current audiogram</param>
        public void UpdateViews(IAudioMeasurement audiogram)
        {
            this.dliView.UpdateViews(audiogram);
        }

        /// <summary>
        /// Update the views related to the indicated configuration.
        /// </summary>
        /// <param name="config">The current configuration.</param>
        public void UpdateControl(IConfiguration config)
        {
            // The view is updated before the panel visibility rules below are applied.
            this.dliView.UpdateControl(config);

            // On-screen controls appear only when all three conditions hold: the device is
            // connected, the device can be controlled, and the option is enabled. Losing the
            // connection hides them.
            var isButtonsVisible = config.RuntimeState.ConnectionState == ConnectionState.Connected &&
                                   config.RuntimeState.DeviceCapabilities.CanBeControlled &&
                                   config.GeneralViewOptions.OnScreenControls.ShowOnScreenControls;

            // The chained assignment gives both sides the same visibility.
            this.audiometerPanelDLI.IsLeftSpinUpDownVisible = this.audiometerPanelDLI.IsRightSpinUpDownVisible = isButtonsVisible;
            this.audiometerPanelDLI.IsFrequencySpinUpDownVisible = isButtonsVisible;
            this.audiometerPanelDLI.SetButtonVisibility(ButtonId.Store, isButtonsVisible);
            this.audiometerPanelDLI.SetButtonVisibility(ButtonId.Stimulate, isButtonsVisible);
            // Silent mode follows the option alone, independent of isButtonsVisible, so it can be
            // on while the buttons are hidden.
            this.audiometerPanelDLI.LeftEnableSilentMode = this.audiometerPanelDLI.RightEnableSilentMode = config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.containsAudiometerPanel = new WpfHost<AudiometerPanelWpf>();
			this.dliViewPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
            // 
            // containsAudiometerPanel
			// 
			this.containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.containsAudiometerPanel.Location = new System.Drawing.Point(0, 0);
            this.containsAudiometerPanel.Name = "containsAudiometerPanel";
			this.containsAudiometerPanel.Size = new System.Drawing.Size(764, 100);
			this.containsAudiometerPanel.TabIndex = 1;
			// 
			// dliViewPanel
			// 
			this.dliViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dliViewPanel.Location = new System.Drawing.Point(0, 100);
			this.dliViewPanel.Name = "mldViewPanel";
			this.dliViewPanel.Size = new System.Drawing.Size(764, 440);
			this.dliViewPanel.TabIndex = 2;
			this.dliViewPanel.TabStop = true;
            // 
            // DLITestModality
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
            this.Controls.Add(this.dliViewPanel);
            this.Controls.Add(this.containsAudiometerPanel);
            this.Name = "DLITestModality";
            this.Size = new System.Drawing.Size(495, 301);
            this.ResumeLayout(false);
        }

        #endregion
        #endregion available IDLITestModality methods
    }
}
