/*
 * Extends the base audiometer panel with a QuickSIN counter panel and two horizontal VU meters.
 * The counter panel shows a list counter and a word counter. Construction and layout follow the
 * same pattern as the other panels: the controls are created, then a forced layout pass centers
 * the counter panel and aligns the meters with the base gradient controls. Four integer properties
 * cache list and word values and can be read back. Their setters refresh the matching label only
 * when a value changes, and each label is rebuilt from both of its cached numbers.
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
    /// Summary description for AudiometerPanelQuickSIN.
    /// </summary>
    public class AudiometerPanelQuickSIN : AudiometerPanelBase, IAudiometerPanelQuickSIN
    {
        /// <summary>
        /// Built once at construction, so UpdateListCounterLabel only appends the numbers after it.
        /// </summary>
        private readonly string _listPrefix = AudStringResources.List + AudStringResources.Space;
        /// <summary>
        /// These fields back the getters, not the label texts. They start at 0, so a first
        /// assignment of 0 leaves the designer text in place.
        /// </summary>
        private int _numberOfWordsCurrentlyScored;
        private int _totalNumberOfScorableWords;
        private int _currentListIndex;
        private int _totalNumberOfLists;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel counterPanel;
        private Label listCounterLabel;
        private Label wordCounterLabel;
        private VUMeterControlHorizontal rightVUMeter;
        private VUMeterControlHorizontal leftVUMeter;


        public AudiometerPanelQuickSIN(IConfiguration config)
            : base(config)
        {
            InitializeComponent();
            PerformLayout();   // We need this so that we can center the counter            
        }
        
        // This is for SonarQube, so that it will not complain about unused private default ctor
        private AudiometerPanelQuickSIN()
        {
            // nothing to do
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // When layout runs before InitializeComponent, counterPanel and both meters are still
            // null. InitializeComponent creates the meters before counterPanel, so this single
            // check covers all three.
            if (this.counterPanel == null)
            {
                return;
            }

            // Position counter panel (this panel default layout is centered horizontally)
            this.counterPanel.Left = (Width / 2) - (this.counterPanel.Width / 2);

            // Align the VU meters with the two My Gain GradientControls
            this.leftVUMeter.Left = this.GradientCtrlLeft.Left - 8;
            // Meter widths are the gradient widths plus 8. The left meter's right edge matches its
            // control's right edge, while the right meter overhangs its control by 8 on the right.
            this.leftVUMeter.Width = this.GradientCtrlLeft.Width + 8;
            this.rightVUMeter.Left = this.GradientCtrlRight.Left;
            this.rightVUMeter.Width = this.GradientCtrlRight.Width + 8;
        }

        public void VuMeter(float dBLeft, float dBRight)
        {
            // Values are passed on as given; the meters' -20 to 3 range comes from the designer.
            leftVUMeter.Value = dBLeft;
            rightVUMeter.Value = dBRight;
        }

        #region IAudiometerPanelQuickSIN Members
        public bool ShowQuickSinCounter
        {
            set
            {
                counterPanel.Visible = value;
            }
        }

        public int NumberOfQuickSinWordsCurrentlyScored
        {
            get { return _numberOfWordsCurrentlyScored; }

            set
            {
                // The comparison uses the cached field, so repeated equal values cause no label
                // rewrite.
                if (value != _numberOfWordsCurrentlyScored)
                {
                    _numberOfWordsCurrentlyScored = value;
                    UpdateWordCounterLabel();
                }
            }

        }

        public int TotalNumberOfScorableQuickSinWords
        {
            get { return _totalNumberOfScorableWords;  }

            set 
            {
                if (value != _totalNumberOfScorableWords)
                {
                    _totalNumberOfScorableWords = value;
                    UpdateWordCounterLabel();
                }                
            }
        }

        private void UpdateWordCounterLabel()
        {
            // For example, 4 scored of 6 gives 4, AudStringResources.Slash, 6.
            wordCounterLabel.Text = _numberOfWordsCurrentlyScored +
                AudStringResources.Slash + _totalNumberOfScorableWords;
        }

        public int CurrentQuickSinListIndex
        {
            get { return _currentListIndex; }

            set 
            {
                // Both list setters call UpdateListCounterLabel, which reads both fields, so
                // setting either one refreshes the whole text.
                if (value != _currentListIndex)
                {
                    _currentListIndex = value;
                    UpdateListCounterLabel();
                }              
            }
        }

        public int TotalNumberOfQuickSinLists
        {
            get { return _totalNumberOfLists; }

            set
            {
                if (value != _totalNumberOfLists)
                {
                    _totalNumberOfLists = value;
                    UpdateListCounterLabel();
                }
            }
        }

        private void UpdateListCounterLabel()
        {
            // For example, index 2 of 6 lists gives the prefix, then 2, the slash resource and 6.
            listCounterLabel.Text = _listPrefix + _currentListIndex + AudStringResources.Slash +
                _totalNumberOfLists;
        }
        #endregion IAudiometerPanelQuickSIN members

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelQuickSIN));
            this.wordCounterLabel = new System.Windows.Forms.Label();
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
            this.counterPanel.Controls.Add(this.listCounterLabel);
            resources.ApplyResources(this.counterPanel, "counterPanel");
            this.counterPanel.MinimumSize = new System.Drawing.Size(200, 0);
            this.counterPanel.Name = "counterPanel";
            //
            // AudiometerPanelQuickSIN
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

            this.Name = "AudiometerPanelQuickSIN";
            this.counterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion        
    }
}
