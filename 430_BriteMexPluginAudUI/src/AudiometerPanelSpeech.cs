/*
 * Speech-test panel with a status label for score, word score and count, two horizontal VU meters
 * under the channel controls, and store, mask and stimulus buttons. The three status strings are
 * kept in fields. UpdateSpeechInfoString combines them into the label each time one of the public
 * methods, or the VisibleWordsScore setter, changes them. The plain property setters do not
 * refresh the label. Which buttons appear depends on the audiometer type reported by AudService. A
 * subscription to the speech settings relabels the mask button when the output configuration
 * changes.
 */
using System;
using System.Windows.Forms;

using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;


namespace BriteMex.Plugin.Aud.UI
{
	public partial class AudiometerPanelSpeech : AudiometerPanelBase, IAudiometerPanelSpeech
	{
		private string _speechCountString;
		private string _score;
		private string _wordsScore;
		private bool _visibleWordsScore = false;

		public AudiometerPanelSpeech(IConfiguration config)
			: base(config)
		{
			InitializeComponent();

			PerformLayout();
			// All three parts start empty, so the label first shows only the separator ", ".
			SpeechCountString = string.Empty;
			Score = string.Empty;
            WordsScore = string.Empty;
            UpdateSpeechInfoString();

			// Config must be set before the subscription and SetPatientResponse below read it.
			Config = config;
            Config.SpeechMeasurementSettings.OptionsChanged += this.SpeechMeasurementSettings_OptionsChanged;

            patientResponsePanel.PatientResponderSelection = config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder;
            SetPatientResponse();
            
            this.VisibleChanged += new EventHandler(AudiometerPanelSpeech_VisibleChanged);

            UpdateMaskButtonLabel();
        }

        private void UpdateSpeechInfoString()
        {
            // A non-empty word score is followed by ", ", so with VisibleWordsScore set, score
            // 80%, words 12 and count 25 come out as score, words and count in that order. An
            // empty word score drops that part.
            string words = String.IsNullOrEmpty(WordsScore) ? "" : WordsScore + ", ";
            string info = VisibleWordsScore ?
                    string.Format("{0}, {1} {2}", Score, words, SpeechCountString) :
                    string.Format("{0}, {1}", Score, SpeechCountString);

            speechStatusLabel.Text = info;
            // Refresh repaints the label at once instead of waiting for the next paint cycle.
            speechStatusLabel.Refresh();
        }

        private void SpeechMeasurementSettings_OptionsChanged(object sender, EventArgs e)
        {
            // The cast requires the sender to raise Plugin.EventArgs<AudNotificationID>; any other
            // EventArgs type throws InvalidCastException.
            AudNotificationID notification = ((Plugin.EventArgs<AudNotificationID>)e).Value;

            switch (notification)
            {
                case AudNotificationID.OutputConfigurationUpdated:
                    UpdateMaskButtonLabel();
                    break;
            }
        }

        private void UpdateMaskButtonLabel()
        {
            // Channel 2 carrying either amplified source (analog or not) makes this a masking
            // button; any other signal labels it as the second stimulus.
            string buttonText = (Config.SpeechMeasurementSettings.Channel2.Signal == Signal.AnalogAmplifiedSource || Config.SpeechMeasurementSettings.Channel2.Signal == Signal.AmplifiedSource) ? StringResource.Mask : StringResource.Stim2;

            if (buttonMask.Text.Equals(buttonText) == false)
            {
                buttonMask.Text = buttonText;
            }
        }

        private void AudiometerPanelSpeech_VisibleChanged(object sender, EventArgs e)
		{
			SetPatientResponse();
        }

        private void SetPatientResponse()
		{
			// Without a configuration, the panel shows no response and no routing on either ear.
			if (Config != null)
			{
                patientResponsePanel.PatientResponse(Config.RuntimeState.LeftResponseOn, Config.RuntimeState.RightResponseOn,
					GradientCtrlLeft.Routing, GradientCtrlRight.Routing);
			}
			else
			{
				patientResponsePanel.PatientResponse(null, null, EarStates.None, EarStates.None);
			}
		}

		/// <summary>
		/// The flags passed in are not used; SetPatientResponse reads the response flags from
		/// Config.RuntimeState instead.
		/// </summary>
		public override void PatientResponse(bool? leftResponseOn, bool? rightResponseOn)
		{
            patientResponsePanel.PatientResponderSelection = Config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder;
            SetPatientResponse();
		}


		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			if (patientResponsePanel == null)
			{
				return;
			}

			patientResponsePanel.Left = Width / 2 - patientResponsePanel.Width / 2;

			// The left meter starts 8 px left of its channel control and is 8 px wider, so both
			// right edges line up. The right meter shares its control's left edge and runs 8 px
			// past its right edge.
			leftVUMeter.Left = GradientCtrlLeft.Left - 8;
            leftVUMeter.Width = GradientCtrlLeft.Width + 8;

			rightVUMeter.Left = GradientCtrlRight.Left;
            rightVUMeter.Width = GradientCtrlRight.Width + 8;
            
            // The mask and stimulus buttons are positioned only while visible, at fixed offsets
            // from the coordinates that the base class gives for the spin controls.
            if(buttonMask.Visible)
                buttonMask.Left = GetCoordinateFromRightSpinUpDown(RightLeft.Left) - 75;
            if (buttonStim.Visible)
                buttonStim.Left = GetCoordinateFromLeftSpinUpDown(RightLeft.Left) + 60;
		}

		public void SpeechScore(string value)
		{
			Score = value;
			UpdateSpeechInfoString();
		}

		public void SpeechWordsScore(string value)
		{
			WordsScore = value;
			UpdateSpeechInfoString();
		}

		public string SpeechCountString
		{
			get { return _speechCountString; }
			set { _speechCountString = value; }
		}

		public string Score
		{
			get { return _score; }
			set { _score = value; }
		}

		public string WordsScore
		{
			get { return _wordsScore; }
			set { _wordsScore = value; }
		}

		public bool VisibleWordsScore
		{
			get { return _visibleWordsScore; }
            set
            {
                _visibleWordsScore = value;
                UpdateSpeechInfoString();
            }
		}

		public void VisibleSpeechWordsScore(bool visible)
		{
			VisibleWordsScore = visible;
            UpdateSpeechInfoString();
		}

		public void SpeechCount(string value)
		{
			SpeechCountString = value;
			UpdateSpeechInfoString();
		}

		/// <summary>
		/// Values are in dB; the designer sets each meter's range to -20 to 3.
		/// </summary>
		public void VuMeter(float dBLeft, float dBRight)
		{
			leftVUMeter.Value = dBLeft;
			rightVUMeter.Value = dBRight;
		}

		/// <summary>
		/// These handlers are attached straight to the button Click events.
		/// </summary>
		public void AddStoreEventListener(EventHandler listener)
		{
			buttonStore.Click += listener;
		}

		public void AddMaskingEventListener(EventHandler listener)
		{
            buttonMask.Click += listener;
		}

        public void AddStimulusEventListener(EventHandler listener)
		{
			buttonStim.Click += listener;
		}

        public override void SetChannelInfo(RightLeft rightOrLeft, string intensity, EarStates routing, bool masking)
        {
            base.SetChannelInfo(rightOrLeft, intensity, routing, masking);
            // A meter is shown only when its channel has an intensity text and manual entry is
            // off. A RightLeft value other than Right or Left throws after the base method has
            // already run.
            switch(rightOrLeft)
            {
                case RightLeft.Right:
                    if (String.IsNullOrEmpty(intensity) || Config.GeneralMeasurementSettings.ManualEntry)
                        rightVUMeter.Visible = false;
                    else
                        rightVUMeter.Visible = true;
                    break;
                case RightLeft.Left:
                    if (String.IsNullOrEmpty(intensity) || Config.GeneralMeasurementSettings.ManualEntry)
                        leftVUMeter.Visible = false;
                    else
                        leftVUMeter.Visible = true;
                    break;

                default:
                    throw new ArgumentException("Unknown RightLeft: " + rightOrLeft);
            }
        }

		public override bool ControlsVisible
		{
			set
			{
				base.ControlsVisible = value;

                var deviceCapabilities = Plugin.Aud.Logic.AudService.Instance.Audiometer.DeviceCapabilities;
                // hasMask is true for every audiometer except Aurical and Aurical2.
                var hasMask = !(deviceCapabilities.Audiometer == Audiometers.Aurical || deviceCapabilities.Audiometer == Audiometers.Aurical2);

                // Those other audiometers get only the store button. Aurical and Aurical2 hide the
                // store button and show the stimulus button. The mask button appears only when the
                // current ear is Left or Right.
                if (hasMask == true)
                {
                    buttonStore.Visible = value;
                    buttonMask.Visible = false;
                    buttonStim.Visible = false;
                }
                else
                {
                    buttonStore.Visible = false;
                    if (AudService.Instance.Ear == Plugin.EarStates.Left || AudService.Instance.Ear == Plugin.EarStates.Right)
                    {
                        buttonMask.Visible = value;
                    }
                    else
                    {
                        buttonMask.Visible = false;
                    }

                    buttonStim.Visible = value;
                }
			}
		}
	}
}
