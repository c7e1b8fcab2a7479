/*
 * Builds the SISI audiometer panel: a frequency spin control, a store button and a
 * patient-response panel that holds the frequency label. The constructor copies the configured
 * responder selection into the response panel and draws the response state. That state is drawn
 * again whenever the panel's visibility changes or PatientResponse is called. OnLayout centres the
 * spin control and response panel as one group, then puts the store button in the middle of the
 * gap to their left. The listener methods attach or detach the caller's handlers directly on the
 * child controls' events.
 */
using System;
using System.Windows.Forms;

using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
	public partial class AudiometerPanelSISI : AudiometerPanelBase, IAudiometerPanelSISI
	{
		public AudiometerPanelSISI(IConfiguration config)
			: base(config)
		{
			InitializeComponent();

            midFreqLabel.Text = string.Empty;
            patientResponsePanel.PatientResponderSelection = config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder;
            
			this.VisibleChanged += new EventHandler(AudiometerPanelSisi_VisibleChanged);
			SetPatientResponse();
			PerformLayout();
		}

		private void SetPatientResponse()
		{
            patientResponsePanel.PatientResponse(Config, GradientCtrlLeft.Routing, GradientCtrlRight.Routing);
        }

		private void AudiometerPanelSisi_VisibleChanged(object sender, EventArgs e)
		{
			SetPatientResponse();
		}

		public override void PatientResponse(bool? leftResponseOn, bool? rightResponseOn)
		{
            patientResponsePanel.PatientResponderSelection = Config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder;
            SetPatientResponse();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Layout can be raised before InitializeComponent has created the child controls, so
			// positioning is skipped while they are missing.
			if (patientResponsePanel == null)
			{
				return;
			}

			int left;
			if (spinUpDownFrq.Visible)
			{
				int spinMargins = spinUpDownFrq.Margin.Right + patientResponsePanel.Margin.Left;

				int totalWidth = patientResponsePanel.Width + spinUpDownFrq.Width + spinMargins;

				// Centres the spin control and response panel as one block; for example, Width 600
				// and totalWidth 300 put the spin control at 150.
				spinUpDownFrq.Left = (Width - totalWidth) / 2;
				patientResponsePanel.Left = spinUpDownFrq.Right + spinMargins;
				left = spinUpDownFrq.Left;
			}
			else
			{
				patientResponsePanel.Left = Width / 2 - patientResponsePanel.Width / 2;
				left = patientResponsePanel.Left;
			}

			// Whichever branch ran, left now holds the left edge of the centred group; this value
			// is the right edge of the gap the store button is placed in.
			int rightSideOfFloydL = GetCoordinateFromLeftSpinUpDown(RightLeft.Right);

			if (btStore.Visible)
			{
				// Centres the button between the two edges; for example, 100 and 300 with an
				// 80-wide button give 100 + (300 - 100 - 80) / 2 = 160, leaving 60 px on each
				// side.
				btStore.Left = rightSideOfFloydL + (left - rightSideOfFloydL - btStore.Width) / 2;

			}
		}

		public void SetFrequency(string value)
		{
			// Only an actual change assigns the text and forces an immediate repaint with Update.
			if (midFreqLabel.Text != value)
			{
				midFreqLabel.Text = value;
				midFreqLabel.Update();
			}
		}

		public SpinUpDown SpinUpDownFreqency
		{
			get { return spinUpDownFrq; }
		}

		public Button ButtonStore
		{
			get { return btStore; }
		}

		#region IAudiometerPanelSISI Members

		/// <summary>
		/// Showing or hiding the spin control and store button also picks the branches OnLayout
		/// takes on the next layout pass.
		/// </summary>
		public override bool ControlsVisible
		{
			set
			{
				base.ControlsVisible = value;
    			spinUpDownFrq.Visible = value;
				btStore.Visible = value;
			}
		}

		public void AddButtonEventListener(EventHandler listener, ButtonId buttonId,
										   ButtonEventType eventType)
		{
			// The store button is registered under ButtonId.Cancel, and only for Click. Press and
			// Release are accepted but attach nothing, and any other id is ignored.
			if (buttonId == ButtonId.Cancel)
			{
				switch (eventType)
				{
					case ButtonEventType.Press:
						break;

					case ButtonEventType.Release:
						break;

					case ButtonEventType.Click:
						btStore.Click += listener;
						break;
				}
			}
		}

		public void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId,
											  ButtonEventType eventType)
		{
			// To detach a handler, pass the same id and event type that were used to attach it.
			if (buttonId == ButtonId.Cancel)
			{
				switch (eventType)
				{
					case ButtonEventType.Press:
						break;

					case ButtonEventType.Release:
						break;

					case ButtonEventType.Click:
						btStore.Click -= listener;
						break;
				}
			}
		}

		public void AddSpinUpDownEventListener(EventHandler<global::BriteMex.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
		{
			// Only the frequency id is handled; the increase flag chooses between the spin
			// control's increase and decrease events.
			if (spinUpDownId == SpinUpDownId.Frequency)
			{
				if (increase)
				{
					spinUpDownFrq.IncreaseEvent += listener;
				}
				else    // Decrease 
				{
					spinUpDownFrq.DecreaseEvent += listener;
				}
			}
		}

		public void RemoveSpinUpDownEventListener(EventHandler<global::BriteMex.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
		{
			if (spinUpDownId == SpinUpDownId.Frequency)
			{
				if (increase)
				{
					spinUpDownFrq.IncreaseEvent -= listener;
				}
				else
				{
					spinUpDownFrq.DecreaseEvent -= listener;
				}
			}
		}

		#endregion
	}
}
