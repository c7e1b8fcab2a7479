using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ModuleServer;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.MeasureControl;
namespace BriteMex.Kernel.Data.Noah
{
	/// <summary>
	/// A form needed for the Noah Modulserver
	/// </summary>
	internal class ModuleServerForm:  MeasureForm
	{
        #region Data (2)

        /// <summary>
        /// These are the answers given to the module server. LOWERED refuses closing and RAISED
        /// allows it.
        /// </summary>
        private const short BAR_IS_LOWERED = 0;
        private const short BAR_IS_RAISED = 32767;

        private AxModuleServer.AxModuleServer axModuleServer1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

        #endregion Data

        #region Properties (1)


        /// <summary>
        /// Return the handle of the object instance
        /// </summary>
        internal AxModuleServer.AxModuleServer ModuleServer
        {
            get
            {
                return axModuleServer1;
            }
        }


        #endregion Properties

        #region Constructors (1)

        public ModuleServerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

        #endregion Constructors

        #region Methods (3)

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
                // A failure while disposing the ActiveX control is swallowed, so the components
                // and the base form are still released.
                if ( axModuleServer1 != null && ! axModuleServer1.IsDisposed )
                {
                    try
                    {
                        axModuleServer1.Dispose();
                    }
                    catch
                    {

                    }
                    axModuleServer1 = null;

                }

				if (components != null) 
				{
					components.Dispose();
				}

			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleServerForm));
            this.axModuleServer1 = new AxModuleServer.AxModuleServer();
            ((System.ComponentModel.ISupportInitialize)(this.axModuleServer1)).BeginInit();
            this.SuspendLayout();
            // 
            // axModuleServer1
            // 
            this.axModuleServer1.Enabled = true;
            this.axModuleServer1.Location = new System.Drawing.Point(8, 8);
            this.axModuleServer1.Name = "axModuleServer1";
            this.axModuleServer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axModuleServer1.OcxState")));
            this.axModuleServer1.Size = new System.Drawing.Size(192, 56);
            this.axModuleServer1.TabIndex = 0;
            this.axModuleServer1.ClientUpdated += new System.EventHandler(this.axModuleServer1_ClientUpdated);
            this.axModuleServer1.SafeToClose += new AxModuleServer.DModuleServerEvents_SafeToCloseEventHandler(this.axModuleServer1_SafeToClose);
            // 
            // ModuleServerForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(208, 75);
            this.Controls.Add(this.axModuleServer1);
            this.Name = "ModuleServerForm";
            this.Text = "ModuleServerForm";
            ((System.ComponentModel.ISupportInitialize)(this.axModuleServer1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion


        /// <summary>
        /// Raised when the module server reports an updated client.
        /// </summary>
        public event EventHandler ClientUpdated;



        /// <summary>
        /// Event handler for ModuleServer.ClientUpdated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void axModuleServer1_ClientUpdated(object sender, System.EventArgs e)
        {
            OnClientUpdated();
        }

        /// <summary>
        /// Raises the ClientUpdated event
        /// </summary>
        protected void OnClientUpdated()
        {
            if (ClientUpdated != null)
                ClientUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Answers the module server's query whether it is safe to close.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void axModuleServer1_SafeToClose(object sender, AxModuleServer.DModuleServerEvents_SafeToCloseEvent e)
        {

            OdsTrace.Instance.WriteVerbose("axModuleServer1_SafeToClose BEGIN");
            // While a command is running, closing is refused without raising Closing, so
            // subscribers are not asked.
            if (!CommandExecuter.SafeToClose())
            {
                e.result = BAR_IS_LOWERED;
                OdsTrace.Instance.WriteVerbose("axModuleServer1_SafeToClose END (we are in the middle of a command.execute and cannot close down)");
                return;
            }
            CancelEventArgs ce = new CancelEventArgs();
            // Raises Closing. Ark turns it into an ApplicationClosing notification, and a
            // cancel from any subscriber refuses the close.
            OnClosing(ce);
            e.result = ce.Cancel ? BAR_IS_LOWERED : BAR_IS_RAISED;
            // userInformed is set only on this path and not on the early refusal.
            e.userInformed = BAR_IS_RAISED;
            OdsTrace.Instance.WriteVerbose("axModuleServer1_SafeToClose END (Normal)");
        }

        #endregion Methods
    }
}
