/*
 * Wraps a BigTimerBox and turns its Play and Stop buttons into CPCommand requests raised through
 * the Command event. PlayState lets the owner move the timer to match the channel's measurement
 * state. The buttons only request a state change; the timer itself changes only when the owner
 * calls PlayState.
 */
using System;
using System.ComponentModel;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls;

namespace BriteMex.Plugin.Aud.UI
{

    public class DLITimer : UserControlNoDlgKeys
    {
        private IContainer components;
        private BigTimerBox timerBox;

        #region Event handling
        public event CommandEventHandler Command;
        #endregion

        public DLITimer()
        {
            InitializeComponent();
            timerBox.PlayButton.Click += onPlayButton_Click;
            timerBox.StopButton.Click += onStopButton_Click;
        }

        /// <summary>
        /// Command is raised without a null check, so a handler must be attached before the buttons
        /// are used.
        /// </summary>
        private void onPlayButton_Click(Object sender, EventArgs e)
        {
            CPCommandDescriptor command = new CPCommandDescriptor(CPCommandID.SetChannelState2, MeasurementState.StimulusAndRecord);
            Command(this, new CommandEventArgs("CPCommand", command));
        }

        private void onStopButton_Click(Object sender, EventArgs e)
        {
            CPCommandDescriptor command = new CPCommandDescriptor(CPCommandID.SetChannelState2, MeasurementState.Off);
            Command(this, new CommandEventArgs("CPCommand", command));
        }

        /// <summary>
        /// StimulusAndRecord starts the timer, OnlyRecord stops it, and Off resets it; any other
        /// state leaves it unchanged.
        /// </summary>
        public void PlayState(MeasurementState measurementState)
        {
            if (measurementState == MeasurementState.StimulusAndRecord)
            {
                timerBox.StartTimer();
            }
            else if (measurementState == MeasurementState.OnlyRecord)
            {
                timerBox.StopTimer();
            }
            else if (measurementState == MeasurementState.Off)
            {
                timerBox.ResetTimer();
            }
        }
        
        #region Dispose and Designer code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.timerBox = new BriteMex.Plugin.Aud.UI.WpfControls.BigTimerBox(false);
            this.SuspendLayout();
            // 
            // timerBox
            // 
            this.timerBox.BackColor = System.Drawing.Color.Transparent;
            this.timerBox.Location = new System.Drawing.Point(0, 0);
            this.timerBox.Name = "timerBox";
            this.timerBox.Priority = 1;
            this.timerBox.Size = new System.Drawing.Size(116, 72);
            this.timerBox.TabIndex = 0;
            this.timerBox.Type = BriteMex.Plugin.Aud.BoxType.Pause;
            // 
            // DLITimer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.timerBox);
            this.Name = "DLITimer";
            this.Size = new System.Drawing.Size(116, 72);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
