/*
 * Turns the panel's start, stop and counter buttons, and the same requests arriving through
 * PlayerCommandRequest, into CPCommandDescriptor objects raised as "CPCommand" events on Command.
 * Start and stop set the measurement state to Measure or Idle, and the counter buttons send
 * SetCounter with the CounterUp or CounterReset ID. UpdateControls enables the start and stop
 * buttons from the measurement state. The TotalCount and TotalScore properties read and write the
 * label texts directly.
 */
using System;
using System.Windows.Forms;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class SISIPlayerPanel : MeasureFormControl, ISISIPlayerPanel
    {
        IAudioDevice audioDevice = null;
        /// <summary>
        /// Every command path raises this without a null check, so a handler must be attached
        /// before any button or request is used.
        /// </summary>
        public event CommandEventHandler Command;

        public SISIPlayerPanel()
        {
            this.InitializeComponent();
        }

        void audioDevice_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
        }

        public IAudioDevice Device
        {
            set
            {
                // The value must not be null, since the setter subscribes to it at once; Dispose
                // removes the handler from the device held at that time.
                this.audioDevice = value;
                this.audioDevice.SoundStatusChanged +=
                    new EventHandler<SoundStatusEventArgs>(audioDevice_SoundStatusChanged);
            }
        }

        public string TotalCount
        {
            get
            {
                return this.totalCountLabel.Text;
            }

            set
            {
                this.totalCountLabel.Text = value;
            }
        }

        public string TotalScore
        {
            get
            {
                return this.scoreLabel.Text;
            }

            set
            {
                this.scoreLabel.Text = value;
            }
        }

        #region IPlayer Members
        /// <summary>
        /// Pause and any ID not listed do nothing; the rest reuse the click handlers, so a request
        /// and a click send the same command.
        /// </summary>
        public void PlayerCommandRequest(PlayerButtonID button)
        {
            switch (button)
            {
                case PlayerButtonID.Start:
                    this.startButton_Click(this, EventArgs.Empty);
                    break;

                case PlayerButtonID.Pause:
                    break;

                case PlayerButtonID.Stop:
                    this.stopButton_Click(this, EventArgs.Empty);
                    break;

                case PlayerButtonID.CounterReset:
                    this.CounterReset_Command(this, EventArgs.Empty);
                    break;

                case PlayerButtonID.CounterUp:
                    this.CounterUp_Command(this, EventArgs.Empty);
                    break;
            }
        }


        #endregion

        void SetScore(PlayerButtonID newScore)
        {
            // The button ID itself is passed as the counter value.
            CPCommandDescriptor cpCommand = new CPCommandDescriptor(CPCommandID.SetCounter, newScore, null);
            this.Command(this, new CommandEventArgs("CPCommand", cpCommand));
        }

        private void CounterUp_Command(object sender, EventArgs e)
        {
            SetScore(PlayerButtonID.CounterUp);
        }

        void CounterReset_Command(object sender, EventArgs e)
        {
            SetScore(PlayerButtonID.CounterReset);
        }

        void startButton_Click(object sender, EventArgs e)
        {
            CPCommandDescriptor cpCommand = new CPCommandDescriptor(CPCommandID.SetMeasurementState, MeasurementState.Measure, null);
            this.Command(this, new CommandEventArgs("CPCommand", cpCommand));
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            this.Stop();
        }

        private void Stop()
        {
            CPCommandDescriptor cpCommand = new CPCommandDescriptor(CPCommandID.SetMeasurementState, MeasurementState.Idle, null);
            this.Command(this, new CommandEventArgs("CPCommand", cpCommand));
        }

        public void UpdateControls(IMeasurementSettings meas, IDeltaMeasurementSettings delta)
        {

			// Buttons are updated only when the delta carries a State.
			if (delta.State != null)
            {
            
                // Start is enabled only while Idle and stop is set to the opposite, so exactly one
                // of the two is enabled.
                this.startButton.Enabled = (meas.State == MeasurementState.Idle);
                this.stopButton.Enabled = !this.startButton.Enabled;

            
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent, so after construction the unhook below
            // runs on every managed dispose.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();

                // Unhook from audio device
                if (this.audioDevice != null)
                {
                    // Removing with a new delegate instance works because delegates compare equal
                    // by target and method.
                    this.audioDevice.SoundStatusChanged -=
                        new EventHandler<SoundStatusEventArgs>(audioDevice_SoundStatusChanged);
                }
            }

            base.Dispose(disposing);
        }
    }
}
