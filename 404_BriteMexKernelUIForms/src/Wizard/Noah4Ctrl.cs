using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using BriteMex.Utility;
using HelpInfo = BriteMex.Kernel.Data.Types.HelpInfo;

namespace BriteMex.Kernel.UI.Forms.Wizard
{
    /// <summary>
    /// Lets the user decide if and how he is to connect NOAH4
    /// </summary>
    public class Noah4Ctrl : JalvetroWizardPageBase
    {
        private bool noah4Present = false;
        private bool otobasePresent = false;
        private string helpNamespace;
        private string helpKeyword;
        private System.ComponentModel.IContainer components;
        private CheckBox closeWithoutPromptCheckBox1;
        private Label label1;
        private CheckBox fastViewDataEnabledCheckbox;
        private FileSystemWatcher fileSystemWatcher1;
        private RadioButton connectToNoah4;
        private RadioButton connectToOTObase;
        private CheckBox runStandalone;

		public Noah4Ctrl(bool noah4Present, bool otobasePresent)
		{
			this.noah4Present = noah4Present;
			this.otobasePresent = otobasePresent;
			InitializeComponent();
			// Both present gives "NOAH / OTObase", one present gives its own name, and neither
			// present leaves the title empty.
			string text = string.Empty;
			if (noah4Present)
				text += "NOAH";
			if (noah4Present && otobasePresent)
				text += " / ";
			if (otobasePresent)
				text += "OTObase";
			this.Text = text;
			this.HelpNamespace = HelpNamespaceProvider.HelpNamespace;
			this.HelpKeyword   = HelpInfo.ConfigurationWizardNoahHelp;
			  
			// This raises the CheckedChanged handler wired in InitializeComponent. That handler
			// checks connectToNoah4 if NOAH is present, otherwise connectToOTObase. It runs before
			// the buttons are hidden.
			this.runStandalone.Checked = true;	

			// Hiding a radio button does not uncheck it. With neither database present,
			// connectToOTObase is hidden but still checked.
			if( !noah4Present )
				this.connectToNoah4.Visible = false;

			if( !otobasePresent )
				this.connectToOTObase.Visible = false;
		}

		#region Help

		/// <summary>
		/// Get or set the Help Namespace of this component.
		/// </summary>
		[System.ComponentModel.Category("Misc"), 
		 System.ComponentModel.Description("Get or set the Help Namespace of this component.")]
		public string HelpNamespace
		{
			get{  return helpNamespace; }
			set{  helpNamespace = value; }
		}

		/// <summary>
		/// Get or set the Help Keyword of this component.
		/// </summary>
		[System.ComponentModel.Category("Misc"), 
		 System.ComponentModel.Description("Get or set the Help Keyword of this component.")]
		public string HelpKeyword
		{
			get{  return helpKeyword; }
			set{  helpKeyword = value; }
		}
		#endregion

		/// <summary>
		/// Property to get or set if NOAH4 Standalone is to be connected.
		/// </summary>
		public bool ConnectNoah4Standalone
		{
			get
			{
				return connectToNoah4.Checked;
			}
			set
			{
				// The setter keeps an absent database unchecked whatever value is passed.
				if( noah4Present ) 
					connectToNoah4.Checked = value;
				else
					connectToNoah4.Checked = false;
			}
		}

		/// <summary>
		/// Property to get or set if Database is to be connected.
		/// </summary>
		public bool ConnectToDatabase
		{
			get
			{
				// Despite the property name, this reads and writes runStandalone. Setting it runs
				// the handler that picks or clears the radio buttons.
				return runStandalone.Checked;
			}
			set
			{
				runStandalone.Checked = value;
			}
		}

		/// <summary>
		/// Property to get or set if fast view data is enabled.
		/// </summary>
		public bool FastViewDataEnabled
		{
			get
			{
				return fastViewDataEnabledCheckbox.Checked;
			}
			set
			{
				fastViewDataEnabledCheckbox.Checked = value;
			}
		}

		/// <summary>
		/// Property to get or set if OTObase Standalone is to be connected.
		/// </summary>
		public bool ConnectOTObaseStandalone
		{
			get
			{
				return connectToOTObase.Checked;
			}
			set
			{
				if( otobasePresent ) 
					connectToOTObase.Checked = value;
				else
					connectToOTObase.Checked = false;
			}
		}

		/// <summary>
		/// Gets or sets the property to run OpenUserTests without promting for 
		/// confirmation of closure seesion.
		/// </summary>
		public bool CloseWithoutPrompt
		{
			get { return this.closeWithoutPromptCheckBox1.Checked;}
			set { this.closeWithoutPromptCheckBox1.Checked = value;}
		}

		/// <summary>
		/// Handles the Help button in the upper right corner of the GUI
		/// </summary>
		/// <param name="sender">An instance of the class calling this method</param>
		/// <param name="hlpevent">Arguments and properties for the current event</param>
		private void Noah4Ctrl_HelpRequested(object sender, 
			System.Windows.Forms.HelpEventArgs hlpevent)
		{			
			HelpLogger.ShowHelp( this.Parent.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent );
		}	

        private void Noah4Ctrl_Load(object sender, EventArgs e)
        {

        }

        private void Noah4Ctrl_RunStandalone_CheckedChanged(object sender, EventArgs e)
        {
            // The label and both radio buttons are enabled only while runStandalone is checked.
            label1.Enabled = connectToNoah4.Enabled = connectToOTObase.Enabled = this.runStandalone.Checked;
            if (this.runStandalone.Checked)
            {
                // NOAH is chosen first when both databases are present.
                if (noah4Present)
                    this.connectToNoah4.Checked = true;
                else
                    this.connectToOTObase.Checked = true;
            
            }
            else
            {
                // Both are cleared, so ConnectNoah4Standalone and ConnectOTObaseStandalone read
                // false while runStandalone is unchecked.
                this.connectToNoah4.Checked = false;
                this.connectToOTObase.Checked = false;
            }
        }

        /// <summary>
        /// Disposes the Wizard page and all components
        /// </summary>
        /// <param name="disposing">true=dispose, false=do not dispose</param>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        /// <summary>
        /// Gets called when the components get initialized
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Noah4Ctrl));
            this.closeWithoutPromptCheckBox1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.fastViewDataEnabledCheckbox = new System.Windows.Forms.CheckBox();
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.connectToOTObase = new System.Windows.Forms.RadioButton();
            this.connectToNoah4 = new System.Windows.Forms.RadioButton();
            this.runStandalone = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.SuspendLayout();
            // 
            // closeWithoutPromptCheckBox1
            // 
            resources.ApplyResources(this.closeWithoutPromptCheckBox1, "closeWithoutPromptCheckBox1");
            this.closeWithoutPromptCheckBox1.Name = "closeWithoutPromptCheckBox1";
            this.closeWithoutPromptCheckBox1.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // fastViewDataEnabledCheckbox
            // 
            resources.ApplyResources(this.fastViewDataEnabledCheckbox, "fastViewDataEnabledCheckbox");
            this.fastViewDataEnabledCheckbox.Name = "fastViewDataEnabledCheckbox";
            this.fastViewDataEnabledCheckbox.UseVisualStyleBackColor = true;
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.SynchronizingObject = this;
            // 
            // connectToOTObase
            // 
            resources.ApplyResources(this.connectToOTObase, "connectToOTObase");
            this.connectToOTObase.Name = "connectToOTObase";
            this.connectToOTObase.TabStop = true;
            this.connectToOTObase.UseVisualStyleBackColor = true;
            // 
            // connectToNoah4
            // 
            resources.ApplyResources(this.connectToNoah4, "connectToNoah4");
            this.connectToNoah4.Name = "connectToNoah4";
            this.connectToNoah4.TabStop = true;
            this.connectToNoah4.UseVisualStyleBackColor = true;
            // 
            // runStandalone
            // 
            resources.ApplyResources(this.runStandalone, "runStandalone");
            this.runStandalone.Name = "runStandalone";
            this.runStandalone.UseVisualStyleBackColor = true;
            this.runStandalone.CheckedChanged += new System.EventHandler(this.Noah4Ctrl_RunStandalone_CheckedChanged);
            this.runStandalone.TabStop = true;
            // 
            // Noah4Ctrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.runStandalone);
            this.Controls.Add(this.fastViewDataEnabledCheckbox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.connectToNoah4);
            this.Controls.Add(this.connectToOTObase);
            this.Controls.Add(this.closeWithoutPromptCheckBox1);
            this.Name = "Noah4Ctrl";
            this.Load += new System.EventHandler(this.Noah4Ctrl_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Noah4Ctrl_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
    }
}
