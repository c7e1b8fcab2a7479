using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Noah;
using BriteMex.MeasureControl;
namespace BriteMex.Kernel.Data.Noah
{
	/// <summary>
	/// Summary description for IMCServerForm.
	/// </summary>
	public class IMCServerForm : MeasureForm, BriteMex.Plugin.IIMCHandler
	{
            // Events
            public event System.EventHandler<BriteMex.Plugin.IMCClientCmdEventArgs> IMCClientCmd;

        
		private System.ComponentModel.IContainer components;
		private AxSolroFen.AxIMCServerCtrl axIMCServerCtrl1;


		/// <summary>
		/// The client object is passed straight to the ActiveX control. IMCServer can be null once
		/// the form has been disposed.
		/// </summary>
		private void SetIMCClient(object pIMCClient)
		{   
			IMCServer.SetIMCClient(pIMCClient);
		}

		/// <summary>
		/// Since IxbeVel.MeasurementMetaDataServer.UI.Views.MeasurementMetaDataView is a User control that was added to the WindowsForm editor
        /// it cannot catch unhandleExceptions. The wiril result of this is that the programs cash without notification to the operator. TheFollowing
        /// logic was insterted as the " MTS specification" say that this problem is Not our responsibillity and that the reslult has to be handled in 
        /// the DSM afterward.
		/// </summary>
        [HandleProcessCorruptedStateExceptions]
		public bool SafeInitialization() 
		{
			// InitializeComponent creates the ActiveX control, and that can fail when the control
			// is not installed or registered. The attribute lets even corrupted-state exceptions
			// from that step land here, so the caller gets false and can carry on.
			try
			{
				InitializeComponent();
                // The handlers are attached only after the control exists. If initialization
                // fails, no events are wired.
                axIMCServerCtrl1.ClientCmd += new AxSolroFen._IIMCServerCtrlEvents_ClientCmdEventHandler( axIMCServerCtrl1_ClientCmd);

                axIMCServerCtrl1.Stop += new EventHandler(axIMCServerCtrl1_Stop);
				return true;
			}
			catch (Exception ex)
			{
				BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("unable to initialize IMC server form " + ex);
				return false;
			}
		}

        /// <summary>
        /// When the server control raises Stop, the whole application exits, not just this form.
        /// </summary>
        void axIMCServerCtrl1_Stop(object sender, EventArgs e)
        {
            Application.Exit();
        }

   
        /// <summary>
        /// Returns the IMCServer as AxIMCServer.
        /// </summary>
        [CLSCompliant(false)]
        public AxSolroFen.AxIMCServerCtrl IMCServer
        {
            get
            {
                //CAUTION: Caller is responsible for checking that the IMCServer object is not null.
                return axIMCServerCtrl1;
            }
        }

		/// <summary>
		/// Any failure inside the control is swallowed, so callers get no sign that the data was
		/// not delivered.
		/// </summary>
		public void IMCDataReady(object data)
		{
			try
			{
				IMCServer.IMCDataReady(data);
			}
			catch
			{
			}

		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
                // A control that is already disposed is skipped. Errors from disposing the COM
                // control are ignored, so they cannot stop the rest of the form from being
                // disposed.
                if((axIMCServerCtrl1 != null)&&(!axIMCServerCtrl1.IsDisposed))
                {
                    try
                    {
                        axIMCServerCtrl1.Dispose();
                    }
                    catch
                    {
                    ;
                    }
                    // Nulling the field makes IMCServer return null after disposal.
                    axIMCServerCtrl1 = null;
                }
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMCServerForm));
            this.axIMCServerCtrl1 = new AxSolroFen.AxIMCServerCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.axIMCServerCtrl1)).BeginInit();
            this.SuspendLayout();
            // 
            // axIMCServerCtrl1
            // 
            this.axIMCServerCtrl1.Enabled = true;
            this.axIMCServerCtrl1.Location = new System.Drawing.Point(41, 26);
            this.axIMCServerCtrl1.Name = "axIMCServerCtrl1";
            this.axIMCServerCtrl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axIMCServerCtrl1.OcxState")));
            this.axIMCServerCtrl1.Size = new System.Drawing.Size(192, 192);
            this.axIMCServerCtrl1.TabIndex = 0;
            // 
            // IMCServerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(270, 246);
            this.Controls.Add(this.axIMCServerCtrl1);
            this.Name = "IMCServerForm";
            this.Text = "IMCServerForm";
            ((System.ComponentModel.ISupportInitialize)(this.axIMCServerCtrl1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Copies the control's event into plugin arguments, raises IMCClientCmd, and writes back
        /// any result and data the handlers set.
        /// </summary>
        private void axIMCServerCtrl1_ClientCmd(object sender, AxSolroFen._IIMCServerCtrlEvents_ClientCmdEvent e)
        {
            BriteMex.Plugin.IMCClientCmdEventArgs args = new BriteMex.Plugin.IMCClientCmdEventArgs();
            // The command ID is cast directly to TOCmdNo, so values outside that enum pass through
            // unchanged.
            args.commandID = (BriteMex.Plugin.TOCmdNo)e.commandID;
            args.lParam = e.lParam;
            args.lResult = e.pResult;
            args.pvData = e.pvData;
            // Send an event outside that says we received a command.
            if (IMCClientCmd != null)
            {
                // An exception from a handler is logged and not passed on to the COM caller. The
                // result values are still written back afterwards.
                try
                {
                    IMCClientCmd(this, args);
                }
                catch (Exception ex)
                {
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteError("ClientCmd " + ex.ToString());
                }
            }
            // The result starts as the value the control sent, so when there is no handler it is
            // returned unchanged.
            e.pResult = args.lResult;
            e.pvData = args.pvData;
        }	
	}
}
