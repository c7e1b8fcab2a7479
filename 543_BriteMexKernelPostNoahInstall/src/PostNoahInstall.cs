/*
 * Shows a dialog that asks whether to install the single suite module or the set of separate
 * modules, and whether to install them as a Noah 3 module. Pressing OK picks one of two static
 * module lists, raises InstallModules with that list and the check box state, and then closes the
 * form. Cancel closes the form without raising the event. The help button and the form's
 * HelpRequested event both go through ShowHelp, which passes the namespace and keyword set in the
 * constructor to HelpLogger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using BriteMex.Utility;
using System.Xml.Serialization;

namespace BriteMex.Kernel.PostNoahInstall
{
    public class PostNoahInstall : System.Windows.Forms.Form
    {
        private string helpNamespace;
        private string helpKeyword;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButtonSuite;
        private System.Windows.Forms.RadioButton radioButtonMultiple;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button ButtonOK;
        private System.Windows.Forms.Button ButtonCancel;

        /// <summary>
        /// Both lists are static and shared by every instance, and subscribers get the list object
        /// itself, so a handler that changes it changes what every later OK click sends.
        /// </summary>
        private static List<OmsModule> separateModules = new List<OmsModule>() { OmsModule.DataAcquisit, OmsModule.Editor, OmsModule.Start, OmsModule.QaQc, OmsModule.Project, OmsModule.Target, OmsModule.Pyroxene};
        private static List<OmsModule> suiteModule = new List<OmsModule>() { OmsModule.Suite };
        private System.Windows.Forms.Button helpButton;
        private System.Windows.Forms.CheckBox installAsNoah3checkBox1;

        /// <summary>
        /// Create the dialog in the constructor.
        /// </summary>
        public PostNoahInstall()
        {
            InitializeComponent();
            // When the box is hidden, its Checked value stays at the designer default of false, so
            // OK sends false as the Noah 3 flag.
            installAsNoah3checkBox1.Visible = BriteMex.Kernel.Data.Noah.NoahInstaller.IsNOAH4Present(); // do NOT offer this check box if Noah 4 is not present
            this.Text = this.Text + InstalledInfo.EvaluationString; // show Eval if (Evaluation == true)
            HelpNamespace = HelpNamespaceProvider.HelpNamespace;
            HelpKeyword = HelpInfo.PostNoahInstallHelp;
        }

        #region IOmsForm Members

        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }

        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        private void ButtonOK_Click(object sender, System.EventArgs e)
        {

            List<OmsModule> thisOne;
            // radioButtonSuite starts checked, so if the user changes nothing the suite list is
            // sent. Any other state, meaning radioButtonMultiple is selected, sends the separate
            // modules.
            if (radioButtonSuite.Checked)
                thisOne = suiteModule;
            else
                thisOne = separateModules;

            // With no subscribers, OK only closes the dialog and nothing is installed.
            if (InstallModules != null)
                InstallModules(this, new EventArgs<Tuple<List<OmsModule>, bool>>(Tuple.Create(thisOne, installAsNoah3checkBox1.Checked)));
            this.Close();
        }

        private void ButtonCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            // A null HelpEventArgs marks the request as coming from the button and not from the
            // form's HelpRequested event.
            ShowHelp(null);
        }

        private void ShowHelp(HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        /// <summary>
        /// OmsForm.HelpRequested event manager
        /// </summary>
        private void PostNoahInstall_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp(hlpevent);
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose call, not on the
            // finalizer path.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostNoahInstall));
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonSuite = new System.Windows.Forms.RadioButton();
            this.radioButtonMultiple = new System.Windows.Forms.RadioButton();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.installAsNoah3checkBox1 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // radioButtonSuite
            // 
            resources.ApplyResources(this.radioButtonSuite, "radioButtonSuite");
            this.radioButtonSuite.Checked = true;
            this.radioButtonSuite.Name = "radioButtonSuite";
            this.radioButtonSuite.TabStop = true;
            this.radioButtonSuite.UseVisualStyleBackColor = true;
            // 
            // radioButtonMultiple
            // 
            resources.ApplyResources(this.radioButtonMultiple, "radioButtonMultiple");
            this.radioButtonMultiple.Name = "radioButtonMultiple";
            this.radioButtonMultiple.UseVisualStyleBackColor = true;
            // 
            // ButtonOK
            // 
            resources.ApplyResources(this.ButtonOK, "ButtonOK");
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.UseVisualStyleBackColor = true;
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // ButtonCancel
            // 
            resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // helpButton
            // 
            resources.ApplyResources(this.helpButton, "helpButton");
            this.helpButton.Name = "helpButton";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // installAsNoah3checkBox1
            // 
            resources.ApplyResources(this.installAsNoah3checkBox1, "installAsNoah3checkBox1");
            this.installAsNoah3checkBox1.Name = "installAsNoah3checkBox1";
            this.installAsNoah3checkBox1.UseVisualStyleBackColor = true;
            // 
            // PostNoahInstall
            // 
            this.AcceptButton = this.ButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ButtonCancel;
            this.Controls.Add(this.installAsNoah3checkBox1);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.radioButtonMultiple);
            this.Controls.Add(this.radioButtonSuite);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "PostNoahInstall";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PostNoahInstall_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Event that is fired when user wants to install Modules
        /// </summary>
        public event EventHandler<EventArgs<Tuple<List<OmsModule>, bool>>> InstallModules;

    }
}
