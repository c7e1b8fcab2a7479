/*
 * Modal dialog asking the user what to do when Noah 3 is running during setup, with the choice
 * returned to the caller as a NoahRunningDialogResult. ShowNoahRunningDialog builds the form and
 * stores the installation folder for the manual-registration help. It then blocks on ShowDialog
 * and returns the result that a button handler set before closing the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.Data.Noah
{
    internal enum NoahRunningDialogResult
    {
        Continue,
        TryAgain,
        Abort,
        Kill,
        Cancel
    }
    internal class NoahRunningDialog : MeasureForm
    {
        private System.ComponentModel.IContainer components;
        private Label lblText;
        private Button btnTryAgain;
        private Button KillNoah;
        private Button btnContinue;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private LinkLabel lnkManual;

        /// <summary>
        /// Starts as TryAgain, so a dialog closed without any button click reports TryAgain.
        /// </summary>
        private NoahRunningDialogResult result = NoahRunningDialogResult.TryAgain;
        private string pathToZalriVio = "";

        private NoahRunningDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks until the form closes; the path has to be assigned before ShowDialog because the
        /// link handler reads it while the dialog is open.
        /// </summary>
        internal static NoahRunningDialogResult ShowNoahRunningDialog(IWin32Window owner, string pathToZalriVio)
        {
            NoahRunningDialog form = new NoahRunningDialog();
            form.pathToZalriVio = pathToZalriVio;
            form.ShowDialog(owner);
            return form.result;
        }

        void btnTryAgain_Click(object sender, EventArgs e)
        {
            result = NoahRunningDialogResult.TryAgain;
            this.Close();
        }
        void KillNoah_Click(object sender, EventArgs e)
        {
            result = NoahRunningDialogResult.Kill;
            this.Close();
        }
        void btnContinue_Click(object sender, EventArgs e)
        {
            result = NoahRunningDialogResult.Continue;
            this.Close();
        }

        /// <summary>
        /// Shows fixed instructions for registering or unregistering the module by hand, ending
        /// with the folder given to ShowNoahRunningDialog; it leaves result unchanged and keeps the
        /// dialog open.
        /// </summary>
        private void lnkManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Manual registration/unregistration of ZalriVio as a module under NOAH 3:" +
                "\n\nIn NOAH Client Browser, click ‘Tools’ in menu bar, click ‘Setup’ and ‘Install Module’." +
                "\n\nTo register ZalriVio, click ‘Install New Module’. Browse to ‘Support\\NOAH 3 Module’-\nfolder in the ZalriVio installation folder. Select ‘ZalriVio install.ini.’" +
                "\n\nTo unregister ZalriVio, select ZalriVio in the list and click ‘Uninstall’." +
                "\n\nZalriVio installation folder:\n" + pathToZalriVio,
                            "ZalriVio Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ControlBox is false, so the three buttons are the intended way out; each Click is wired
        /// here to the handler that sets result and closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblText = new Label();
            this.btnTryAgain = new Button();
            this.KillNoah = new Button();
            this.btnContinue = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.lnkManual = new LinkLabel();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblText.Location = new Point(24, 17);
            this.lblText.Name = "lblText";
            this.lblText.Size = new Size(449, 16);
            this.lblText.TabIndex = 4;
            this.lblText.Text = "ZalriVio Setup has detected that NOAH 3 is running. \r\n\r\n";
            // 
            // btnTryAgain
            // 
            this.btnTryAgain.Location = new Point(48, 137);
            this.btnTryAgain.Name = "btnTryAgain";
            this.btnTryAgain.Size = new Size(95, 23);
            this.btnTryAgain.TabIndex = 0;
            this.btnTryAgain.Text = "Try Again";
            this.btnTryAgain.UseVisualStyleBackColor = true;
            this.btnTryAgain.Click += new EventHandler(this.btnTryAgain_Click);
            // 
            // KillNoah
            // 
            this.KillNoah.Location = new Point(48, 218);
            this.KillNoah.Name = "KillNoah";
            this.KillNoah.Size = new Size(95, 23);
            this.KillNoah.TabIndex = 1;
            this.KillNoah.Text = "Close NOAH 3";
            this.KillNoah.UseVisualStyleBackColor = true;
            this.KillNoah.Click += new EventHandler(this.KillNoah_Click);
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new Point(48, 303);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new Size(95, 23);
            this.btnContinue.TabIndex = 3;
            this.btnContinue.Text = "Continue";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new EventHandler(this.btnContinue_Click);
            // 
            // label1
            // 
            this.label1.Location = new Point(24, 257);
            this.label1.Name = "label1";
            this.label1.Size = new Size(449, 30);
            this.label1.TabIndex = 6;
            this.label1.Text = "Or click Continue to continue installation/uninstallation of ZalriVio without registering/unregistering ZalriVio as a module under NOAH 3.";
            // 
            // label2
            // 
            this.label2.Location = new Point(24, 176);
            this.label2.Name = "label2";
            this.label2.Size = new Size(449, 26);
            this.label2.TabIndex = 7;
            this.label2.Text = "Or click Close NOAH 3 to close NOAH 3 (unsaved data may be lost), register/unregister ZalriVio and continue installation/uninstallation. \r\n";
            // 
            // label3
            // 
            this.label3.Location = new Point(24, 49);
            this.label3.Name = "label3";
            this.label3.Size = new Size(449, 28);
            this.label3.TabIndex = 8;
            this.label3.Text = "ZalriVio Setup cannot register/unregister ZalriVio as a module under NOAH 3 automatically while NOAH 3 is running.";
            // 
            // label4
            // 
            this.label4.Location = new Point(24, 93);
            this.label4.Name = "label4";
            this.label4.Size = new Size(449, 28);
            this.label4.TabIndex = 9;
            this.label4.Text = "Save data in NOAH 3, close NOAH 3, and click Try Again to register/unregister ZalriVio and continue installation/uninstallation.\r\n";
            // 
            // lnkManual
            // 
            this.lnkManual.Location = new Point(27, 342);
            this.lnkManual.Name = "lnkManual";
            this.lnkManual.Size = new Size(446, 31);
            this.lnkManual.TabIndex = 12;
            this.lnkManual.TabStop = true;
            this.lnkManual.Text = "Some versions of NOAH 3 support manual registration/unregistration of modules. Click here to see how to manually register/unregister ZalriVio at a later time.\r\n";
            this.lnkManual.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkManual_LinkClicked);
            // 
            // NoahRunningDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(498, 397);
            this.ControlBox = false;
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.lnkManual);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.KillNoah);
            this.Controls.Add(this.btnTryAgain);
            this.Controls.Add(this.lblText);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NoahRunningDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ZalriVio Setup";
            this.ResumeLayout(false);
        }
    }
}
