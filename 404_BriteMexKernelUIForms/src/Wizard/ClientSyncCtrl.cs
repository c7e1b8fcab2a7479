using System;
using System.Windows.Forms;
using System.ComponentModel;

using System.Drawing;

using BriteMex.Utility;
using HelpInfo = BriteMex.Kernel.Data.Types.HelpInfo;

namespace BriteMex.Kernel.UI.Forms.Wizard
{
    /// <summary>
    /// Lets the user choose if the client is to be in synchronized mode or not
    /// </summary>
    public class ClientSyncCtrl : JalvetroWizardPageBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton rbYes;
		private System.Windows.Forms.RadioButton rbNo;
		private System.Windows.Forms.Label lbHeader;
		private string helpNamespace;
		private string helpKeyword;
		private string alternativeClientName = string.Empty;

		/// <summary>
		/// Constructor for speciafying another client than ZalriVio 
		/// as the one that can enter slave mode.
		/// </summary>
		/// <param name="alternativeClientName"></param>
		public ClientSyncCtrl( string alternativeClientName )
		{
			InitializeComponent();

			// The chained assignment stores the name in ClientProvider as well as in the field.
			// The texts below are formatted from ClientProvider, not from the parameter.
			ClientProvider.AlternativeClient = this.alternativeClientName = alternativeClientName;

			// Show attached client
			this.lbHeader.Text = string.Format( ResourceStrings.ClientSyncCtrl_lbHeaderText,
				ClientProvider.AlternativeClient);

			// Show attached client	
			this.rbYes.Text = string.Format( ResourceStrings.ClientSyncCtrl_rbYesText,
				ClientProvider.AlternativeClient );
		
			// Show attached client	
			this.rbNo.Text = string.Format( ResourceStrings.ClientSyncCtrl_rbNoText,
				ClientProvider.AlternativeClient );

			// Show attached client
			this.Text = string.Format( ResourceStrings.ClientDetails,
				ClientProvider.AlternativeClientInitialCap );

			LastPage = false;
			this.HelpNamespace = HelpNamespaceProvider.HelpNamespace;
			this.HelpKeyword   = HelpInfo.ConfigurationWizardHelp;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientSyncCtrl));
            this.rbYes = new System.Windows.Forms.RadioButton();
            this.rbNo = new System.Windows.Forms.RadioButton();
            this.lbHeader = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rbYes
            // 
            resources.ApplyResources(this.rbYes, "rbYes");
            this.rbYes.Name = "rbYes";
            this.rbYes.TabStop = true;
            this.rbYes.UseVisualStyleBackColor = true;
            // 
            // rbNo
            // 
            resources.ApplyResources(this.rbNo, "rbNo");
            this.rbNo.Name = "rbNo";
            this.rbNo.TabStop = true;
            this.rbNo.UseVisualStyleBackColor = true;
            // 
            // lbHeader
            // 
            this.lbHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
            resources.ApplyResources(this.lbHeader, "lbHeader");
            this.lbHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbHeader.ForeColor = System.Drawing.Color.White;
            this.lbHeader.Name = "lbHeader";
            // 
            // ClientSyncCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
            this.Controls.Add(this.rbYes);
            this.Controls.Add(this.rbNo);
            this.Controls.Add(this.lbHeader);
            this.Name = "ClientSyncCtrl";
            this.Load += new System.EventHandler(this.ClientSyncCtrl_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ClientSyncCtrl_HelpRequested);
            this.ResumeLayout(false);

		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets if the user has chosen to have the client in slave mode or not
		/// </summary>
		public bool SlaveMode
		{
			get
			{	
				return rbYes.Checked;
			}
			set
			{
				rbYes.Checked = value;
				// Unchecking rbYes alone would leave neither button checked, so rbNo gets the
				// opposite value. The getter reads only rbYes, so a state with neither button
				// checked reads as false.
				rbNo.Checked =! value;
			}
		}
		#endregion

		/// <summary>
		/// Handles the Help button in the upper right corner of the GUI
		/// </summary>
		/// <param name="sender">An instance of the class calling this method</param>
		/// <param name="hlpevent">Arguments and properties for the current event</param>
		private void ClientSyncCtrl_HelpRequested(object sender, 
			System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Parent must be set when help is requested, because ToString is called on it
			// directly.
			HelpLogger.ShowHelp( this.Parent.ToString(), this.HelpNamespace, this.HelpKeyword, hlpevent );
		}	

        #region Help

        /// <summary>
        /// Get or set the Help Namespace of this component.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the Help Namespace of this component.")]
        public string HelpNamespace
        {
            get { return helpNamespace; }
            set { helpNamespace = value; }
        }

        /// <summary>
        /// Get or set the Help Keyword of this component.
        /// </summary>
        [System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Get or set the Help Keyword of this component.")]
        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }
        #endregion

        /// <summary>
        /// If it is the first time the page is opened, the default page
        /// is shown. If the page has already been opened it is refreshed.
        /// </summary>
        override public void Activate()
		{
			// Show attached client
			this.lbHeader.Text = string.Format( ResourceStrings.ClientSyncCtrl_lbHeaderText,
				ClientProvider.AlternativeClient);

			// Show attached client	
			this.rbYes.Text = string.Format( ResourceStrings.ClientSyncCtrl_rbYesText,
				ClientProvider.AlternativeClient );
		
			// Show attached client	
			this.rbNo.Text = string.Format( ResourceStrings.ClientSyncCtrl_rbNoText,
				ClientProvider.AlternativeClient );

			// Show attached client
			this.Text = string.Format( ResourceStrings.ClientDetails,
				ClientProvider.AlternativeClientInitialCap );

			// The texts are rebuilt from ClientProvider on every activation, so a name set there
			// after construction is shown. base.Activate then raises Initialize, but only on the
			// first activation.
			base.Activate();
		}

		private void ClientSyncCtrl_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
