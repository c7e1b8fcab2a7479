/*
 * Extends the base audiometer panel with a lip-reading counter panel and two horizontal VU meters.
 * The counter panel holds three labels: list name, scored/total words and score percentage. The
 * public constructor creates the child controls and then forces a layout pass. In that pass
 * OnLayout centers the counter panel and lines each meter up with the base class's gradient
 * controls. The write-only counter setters cache their last value and rewrite a label only when
 * that value changes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Summary description for AudiometerPanelLipRead.
    /// </summary>
    public class AudiometerPanelLipRead : AudiometerPanelBase, IAudiometerPanelLipRead
    {
        /// <summary>
        /// Cached label values. All start at 0, so assigning 0 before any other value leaves the
        /// label with its designer resource text.
        /// </summary>
        private int numberOfWordsCurrentlyScored;
        private int totalNumberOfScorableWords;
        private int scorePercentage;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel counterPanel;
        private Label listCounterLabel;
        private Label wordCounterLabel;
        private Label percentageCounterLabel;
        private VUMeterControlHorizontal rightVUMeter;
        private VUMeterControlHorizontal leftVUMeter;

        public AudiometerPanelLipRead(IConfiguration config)
            : base(config)
        {
            InitializeComponent();
            PerformLayout(); // We need this so that we can center the flags
        }

        // This is for SonarQube, so that it will not complain about unused private default ctor
        private AudiometerPanelLipRead()
        {
            // nothing to do
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // If layout runs before InitializeComponent, every child field is still null. Checking
            // counterPanel alone is enough because InitializeComponent creates the meters earlier
            // in the same call. Centering uses integer division: a 800-wide panel and a 332-wide
            // counter give Left 400 - 166 = 234.
            if (this.counterPanel == null)
            {
                return;
            }

            // Position counter panel (this panel default layout is centered horizontally)
            this.counterPanel.Left = (Width / 2) - (this.counterPanel.Width / 2);

            // Align the VU meters with the two My Gain GradientControls
            this.leftVUMeter.Left = this.GradientCtrlLeft.Left - 8;
            // The left meter starts 8 pixels left of its gradient control and ends at that
            // control's right edge; Left 100 and Width 60 give Left 92 and Width 68. The right
            // meter instead starts at its control's Left and reaches 8 pixels past its right edge.
            this.leftVUMeter.Width = this.GradientCtrlLeft.Width + 8;
            this.rightVUMeter.Left = this.GradientCtrlRight.Left;
            this.rightVUMeter.Width = this.GradientCtrlRight.Width + 8;
        }

        public override void SetChannelInfo(RightLeft rightOrLeft, string intensity, EarStates routing, bool masking)
        {
            base.SetChannelInfo(rightOrLeft, intensity, routing, masking);
            // Brackets are shown only for a masked channel, on that channel's side. With masking
            // false this override adds nothing to the base call and hides no brackets.
            if (masking && rightOrLeft == RightLeft.Right)
            {
                // temporarily show brackets
                ShowRightBrackets();
            }
            if (masking && rightOrLeft == RightLeft.Left)
            {
                ShowLeftBrackets();
            }

        }

        /// <summary>
        /// Levels go to the meters unchanged; the designer gives each meter a range of -20 to 3.
        /// </summary>
        public void VuMeter(float dBLeft, float dBRight)
        {
            leftVUMeter.Value = dBLeft;
            rightVUMeter.Value = dBRight;
        }

        #region IAudiometerPanelLipRead Members

        public bool ShowLipReadCounter
        {
            set
            {
                counterPanel.Visible = value;
            }
        }

        /// <summary>
        /// Both word setters share UpdateWordCounterLabel, so the label shows the latest pair:
        /// scored 3 and total 10 give 3 and 10 joined by AudStringResources.Slash.
        /// </summary>
        public int NumberOfLipReadWordsCurrentlyScored
        {
            set
            {
                if (value != numberOfWordsCurrentlyScored)
                {
                    numberOfWordsCurrentlyScored = value;
                    UpdateWordCounterLabel();
                }
            }
        }

        public int TotalNumberOfScorableLipReadWords
        {
            set
            {
                if (value != totalNumberOfScorableWords)
                {
                    totalNumberOfScorableWords = value;
                    UpdateWordCounterLabel();
                }
            }
        }

        private void UpdateWordCounterLabel()
        {
            wordCounterLabel.Text = numberOfWordsCurrentlyScored +
                AudStringResources.Slash + totalNumberOfScorableWords;
        }

        public int LipReadScorePercentage
        {
            set
            {
                // An unchanged value returns early; otherwise the text is the number followed by
                // AudStringResources.Percent.
                if (value == scorePercentage)
                    return;

                scorePercentage = value;
                percentageCounterLabel.Text = value + AudStringResources.Percent;
            }
        }

        public string CurrentLipReadListName
        {
            set
            {
                // Unlike the numeric setters, this writes the label on every call without
                // comparing to a cached value.
                listCounterLabel.Text = value;
            }
        }

        #endregion IAudiometerPanelLipReadMembers

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelLipRead));
            this.wordCounterLabel = new System.Windows.Forms.Label();
            this.percentageCounterLabel = new System.Windows.Forms.Label();
            this.listCounterLabel = new System.Windows.Forms.Label();
            this.rightVUMeter = new BriteMex.Plugin.Aud.UI.VUMeterControlHorizontal();
            this.leftVUMeter = new BriteMex.Plugin.Aud.UI.VUMeterControlHorizontal();
            this.counterPanel = new System.Windows.Forms.Panel();
            this.counterPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // listCounterLabel
            //
            resources.ApplyResources(this.listCounterLabel, "listCounterLabel");
            this.listCounterLabel.Name = "listCounterLabel";
            //
            // wordCounterLabel
            //
            resources.ApplyResources(this.wordCounterLabel, "wordCounterLabel");
            this.wordCounterLabel.Name = "wordCounterLabel";
            //
            // percentageCounterLabel
            //
            resources.ApplyResources(this.percentageCounterLabel, "percentageCounterLabel");
            this.percentageCounterLabel.Name = "percentageCounterLabel";
            //
            // rightVUMeter
            //
            resources.ApplyResources(this.rightVUMeter, "rightVUMeter");
            this.rightVUMeter.Maximum = 3F;
            this.rightVUMeter.Minimum = -20F;
            this.rightVUMeter.Name = "rightVUMeter";
            this.rightVUMeter.Value = -40F;
            this.rightVUMeter.Anchor = ((AnchorStyles) (AnchorStyles.Top));
            //
            // leftVUMeter
            //
            resources.ApplyResources(this.leftVUMeter, "leftVUMeter");
            this.leftVUMeter.Maximum = 3F;
            this.leftVUMeter.Minimum = -20F;
            this.leftVUMeter.Name = "leftVUMeter";
            this.leftVUMeter.Value = -40F;
            this.leftVUMeter.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left)));
            //
            // counterPanel
            //
            this.counterPanel.BackColor = System.Drawing.Color.Transparent;
            this.counterPanel.Controls.Add(this.wordCounterLabel);
            this.counterPanel.Controls.Add(this.percentageCounterLabel);
            this.counterPanel.Controls.Add(this.listCounterLabel);
            resources.ApplyResources(this.counterPanel, "counterPanel");
            this.counterPanel.MinimumSize = new System.Drawing.Size(332, 0);
            this.counterPanel.Name = "counterPanel";
            //
            // AudiometerPanelLipRead
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.rightVUMeter);
            this.Controls.Add(this.leftVUMeter);
            this.Controls.Add(this.counterPanel);
            this.Controls.SetChildIndex(this.rightVUMeter, 0);
            this.Controls.SetChildIndex(this.leftVUMeter, 0);
            this.Controls.SetChildIndex(this.counterPanel, 0);
            this.Name = "AudiometerPanelLipRead";
            this.counterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
