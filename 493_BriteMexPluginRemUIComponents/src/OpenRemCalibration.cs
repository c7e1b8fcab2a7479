/*
 * Shows a fixed-size dialog with the instructions for an OpenRem or StoredEQ calibration and the
 * state of that calibration. The constructor stores which speakers to calibrate and the fitting
 * mode, builds the controls, then fills in the instruction texts and clears the status. Clicking
 * Start does not run anything here: it only raises StartButton_Clicked with the stored speaker
 * pair. Status changes come in from outside through SetCalibrationStatus, which also turns the
 * Start button on and off.
 */
using System;
using System.Windows.Forms;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem;

using BriteMex.SoundUtility;
using System.ComponentModel;
using System.Drawing;
using BriteMex.MeasureControl;
#pragma warning disable 1591

namespace BriteMex.Plugin.Rem.UI.Components
{
    #region

    #endregion

    /// <summary>
    /// This control starts the OpenRem Calibration and displays if the calibration succeeded
    /// </summary>
    public class OpenRemCalibration : MeasureForm
    {
        // (primarySpeakerCalibration, secondarySpeakerCalibration)
        private Tuple<bool, bool> _calibrationSpecifier;
#region Public

        /// <summary>
        /// Triggered when start button is clicked
        /// </summary>
        public event EventHandler<EventArgs<Tuple<bool, bool>>> StartButton_Clicked;

        /// <summary>
        /// Decides if OpenRem or StoredEQ is started.
        /// </summary>
        public FittingMode _fittingMode { get; set; }


        public OpenRemCalibration(FittingMode fittingMode, bool primarySpeaker, bool secondarySpeaker)
        {
            _calibrationSpecifier = Tuple.Create(primarySpeaker, secondarySpeaker);
            _fittingMode = fittingMode;
            // Must run before the text setup below, because textBox1–4, calibrationStatus and
            // Start only exist after InitializeComponent has created them.
            InitializeComponent();

            ChangeTheTextDependingOnFittingMode();
            // Starts with an empty status line and an enabled Start button.
            SetCalibrationStatus(CalibrationState.None, secondarySpeaker);

        }

        void ChangeTheTextDependingOnFittingMode()
        {
            // Any mode other than OpenRem falls into the StoredEQ branch, so the title and all
            // four instruction lines always come from one set.
            if (_fittingMode == FittingMode.OpenRem)
            {
                this.Text = StringResources.strOpenREMCalibration;
                textBox1.Text = StringResources.strPleaseTurnOffOpenREM;
                textBox2.Text = StringResources.strPleaseRepeatOpenREM;
                textBox3.Text = StringResources.strAfterOpenREM;
                textBox4.Text = StringResources.strClickStartOpenREM;
            }
            else
            {
                this.Text = StringResources.strStoredEQ;
                textBox1.Text = StringResources.strPleaseTurnOffStoredEQ;
                textBox2.Text = StringResources.strPleaseRepeatStoredEQ;
                textBox3.Text = StringResources.strAfterStoredEQ;
                textBox4.Text = StringResources.strClickStartStoredEQ;
            }
        }

        void Start_Click(object sender, EventArgs e)
        {
            // With no subscribers the click is silently ignored.
            if (StartButton_Clicked != null)
            {
                StartButton_Clicked(this, new EventArgs<Tuple<bool, bool>>(_calibrationSpecifier));
            }

        }

        public void SetCalibrationStatus(CalibrationState status, bool secondarySpeakerCalibration)
        {
            // Start is disabled only while Running, which blocks a second start during a
            // calibration. None, Failed and Success all enable it again so the user can retry. An
            // unknown state leaves both the text and the button as they were.
            switch (status)
            {
                case CalibrationState.None:
                    calibrationStatus.Text = "";
                    Start.Enabled = true;
                    break;
                case CalibrationState.Running:
                    calibrationStatus.Text = StringResources.strCalibrationRunning;
                    Start.Enabled = false;
                    break;
                case CalibrationState.Failed:
                    calibrationStatus.Text = StringResources.strCalibrationFailed;
                    Start.Enabled = true;
                    break;
                case CalibrationState.Success:
                    calibrationStatus.Text = StringResources.strCalibrationSuccess;
                    Start.Enabled = true;
                    break;
                default:
                    break;
            }
        }

        

        /// <summary>
        /// Pressing F1 passes the framework's HelpEventArgs on, while the Help button passes null.
        /// Both reach HelpLogger with this form's ToString, namespace and keyword.
        /// </summary>
        private void OpenRemCalibration_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp(hlpevent);
        }

#region Helpers

        [Category("Misc"), Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }
        [Category("Misc"), Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        private void Help_Click(object sender, EventArgs e)
        {
            ShowHelp(null);
        }

        private void ShowHelp(HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

#endregion        


#endregion



#region Protected

        /// <summary>
        /// Good practice, just some cleanup.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, and only if it
            // exists. Base cleanup always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#endregion

#region Private

        private string helpNamespace;
        private string helpKeyword;
#endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// CloseButton returns DialogResult.Cancel and is the form's CancelButton, so Esc and Close
        /// both end the dialog with Cancel.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenRemCalibration));
            this.Start = new System.Windows.Forms.Button();
            this.Help = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.calibrationStatus = new System.Windows.Forms.TextBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // Start
            // 
            resources.ApplyResources(this.Start, "Start");
            this.Start.Name = "Start";
            this.Start.UseVisualStyleBackColor = true;
            this.Start.Click += new System.EventHandler(this.Start_Click);
            // 
            // Help
            // 
            resources.ApplyResources(this.Help, "Help");
            this.Help.Name = "Help";
            this.Help.UseVisualStyleBackColor = true;
            this.Help.Click += new System.EventHandler(this.Help_Click);
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.TabStop = false;
            // 
            // textBox2
            // 
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.TabStop = false;
            // 
            // textBox3
            // 
            this.textBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.Name = "textBox3";
            this.textBox3.ReadOnly = true;
            this.textBox3.TabStop = false;
            // 
            // textBox4
            // 
            this.textBox4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.textBox4, "textBox4");
            this.textBox4.Name = "textBox4";
            this.textBox4.ReadOnly = true;
            this.textBox4.TabStop = false;
            // 
            // calibrationStatus
            // 
            this.calibrationStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.calibrationStatus, "calibrationStatus");
            this.calibrationStatus.Name = "calibrationStatus";
            this.calibrationStatus.ReadOnly = true;
            this.calibrationStatus.TabStop = false;
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.UseVisualStyleBackColor = true;
            // 
            // groupBox
            // 
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // OpenRemCalibration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.calibrationStatus);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.Help);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.Start);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenRemCalibration";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OpenRemCalibration_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button Start;
        private System.Windows.Forms.Button Help;
        /// <summary>
        /// Public, so code outside the form can read or overwrite the instruction lines after the
        /// constructor has set them.
        /// </summary>
        public System.Windows.Forms.TextBox textBox1;
        public System.Windows.Forms.TextBox textBox2;
        public System.Windows.Forms.TextBox textBox3;
        public System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.TextBox calibrationStatus;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox groupBox;
        #endregion
    }
}
#pragma warning restore 1591
