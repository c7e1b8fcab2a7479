using System;
using ModuleServer;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Diagnostics;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;
using BriteMex.Kernel.Data.Noah4;
using BriteMex.Kernel.Data.OTObase;
using BriteMex.Kernel.Data.Types;
using System.ComponentModel;
using ICommand = BriteMex.Kernel.Data.NoahBase.ICommand;
namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Owns the shared module-server form, the IMC form and the command executer as static fields,
    /// so every instance and the static Execute use the same ones.
    /// </summary>
    public class Ark: IDisposable
    {
        #region Data (9)

        private static ModuleServerForm frmModuleServerForm;


        private static IMCServerForm imcServerForm;

        static Ark()
        {
            // The forms are released only here, when the process exits; the instance Dispose
            // releases only the executer.
            AppDomain.CurrentDomain.ProcessExit += StaticDispose;
        }

        private static CommandExecuter commandExecuter;

        private CommandExecuter ownCommandExecuter;

        #endregion Data

        #region Properties (15)

        /// <summary>
        /// Handle to the noah3 modulserver instance.
        /// </summary>
        internal static ModuleServerForm Container
        {
            get
            {
                return frmModuleServerForm;
            }

        }


        /// <summary>
        /// Handle to the IMC form
        /// </summary>
        public static IMCServerForm ImcServerForm
        {
            get
            {
                return imcServerForm;
            }
        }

        #endregion Properties

        #region Constructors (2)

        /// <summary>
		/// Constructor
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public Ark()
		{
            // The executer is static, so each new instance replaces the one that Execute and
            // SafeToClose checks rely on.
            commandExecuter = ownCommandExecuter = new CommandExecuter();
			try
			{
				// The forms are created once, so the Closing and IMC handlers are attached only to
				// the instance that created them.
				if (frmModuleServerForm == null)
				{
					frmModuleServerForm = new ModuleServerForm();
					frmModuleServerForm.Closing += new CancelEventHandler(frmModuleServerForm_Closing);
				}
				if (imcServerForm == null)
				{
					imcServerForm = new IMCServerForm();
					imcServerForm.IMCClientCmd += new EventHandler<IMCClientCmdEventArgs>(imcServerForm_IMCClientCmd);
				}
				// Each environment starts in its own try, so a missing one does not stop the
				// others. The forms above stay even if this throws.
				Noah3.Noah3Support.CreateInstance();
				OdsTrace.Instance.WriteInfo("NOAH3 present");
			}

			catch (Exception)
			{
				OdsTrace.Instance.WriteInfo("NOAH3 NOT present");
			}
			try
			{
				Noah4Support.CreateInstance();
				Noah4Support.Instance.NoahNotificationEvent += new EventHandler<NoahNotificationEventArgs>(Noah4_NoahNotification);
				OdsTrace.Instance.WriteInfo("NOAH4 present");
			}
			catch ( Exception )
			{
				OdsTrace.Instance.WriteInfo("NOAH4 NOT present");
			}

            try
            {
                OTObaseSupport.CreateInstance();
                // OTObase notifications go through the same handler as Noah4, so the closing veto
                // below applies to both.
                OTObaseSupport.Instance.NoahNotificationEvent += new EventHandler<NoahNotificationEventArgs>(Noah4_NoahNotification);
                OdsTrace.Instance.WriteInfo("OTObase present");
            }
            catch (Exception)
            {
                OdsTrace.Instance.WriteInfo("OTObase NOT present");
            }
		}


        #endregion Constructors

        #region Methods (11)

        /// <summary>
        /// Handler for closing of the application
        /// </summary>
        /// <param name="sender">Instance, wherefrom is has been sent</param>
        /// <param name="e">Cancel-information is contained here.</param>
        private void frmModuleServerForm_Closing(object sender, CancelEventArgs e)
        {
            // ApplicationClosing is cancellable: any subscriber that sets Cancel stops the form
            // from closing.
            NoahNotificationEventArgs e1 = new NoahNotificationEventArgs(true, NoahNotification.ApplicationClosing);
            Notify(sender,e1);
            e.Cancel = e1.Cancel;

        
        }

        /// <summary>
        /// Generates an 16bit id out of an 32bit id
        /// the first value is taken (LowOrderWord)
        /// </summary>
        /// <param name="int_">the 32bit id</param>
        /// <returns>the 16bit id</returns>
        private static Int16 MakeModuleId(Int32 int_)
        {
           // Low word, for example 0x00120034 gives 0x0034 (52).
           return (Int16)(int_ & 0xFFFF);
        }

        /// <summary>
        /// Generates an 16bit id out of an 32bit id
        /// the second value is taken (HighOrderWord)
        /// </summary>
        /// <param name="int_">the 32bit id</param>
        /// <returns>the 16bit id</returns>
        private static Int16 MakeManufactureId(Int32 int_)
        {
           // High word, for example 0x00120034 gives 0x0012 (18).
           return (Int16)(int_ >> 16);
        }

        /// <summary>
        /// Forwards a Noah notification event.
        /// </summary>
        /// <param name="sender">Source of the notification</param>
        /// <param name="e">EventArgs</param>
        private void Noah4_NoahNotification(object sender, NoahNotificationEventArgs e)
        {
            // While a command is running, the environment is refused without asking subscribers.
            if ((e.Notification == NoahNotification.EnvironmentClosing) && (!CommandExecuter.SafeToClose()))
            {
                e.Cancel = true;
                return;
            }
            Notify(sender, e);

        }
        
        /// <summary>
        /// Forwards a notification event.
        /// </summary>
        /// <param name="sender">Source ofe the notification</param>
        /// <param name="e">EventArgs</param>
        private void Notify(object sender,NoahNotificationEventArgs e)
        {
            // The sender is always this manager, not the original source.
            if (NoahNotificationEvent != null)
                NoahNotificationEvent(this, e);
        }

        /// <summary>
        /// Releases the static resources when the process exits.
        /// </summary>
        private static void StaticDispose(object sender, EventArgs e)
        {
            if ( LocalNoahInfo.Version != NoahMainVersion.Noah3 ) // prevents unregister:  Noah3 busses itself in way that it causes deadlock)
                Ark.Execute( new UnregisterCommand() ); // manual request, if ok, disconnect everything
            if (commandExecuter != null)
                commandExecuter.Dispose();
            commandExecuter = null;
            if (frmModuleServerForm != null)
                frmModuleServerForm.Dispose();
            frmModuleServerForm = null;
            if (imcServerForm != null)
                imcServerForm.Dispose();
            imcServerForm = null;
        }


        private void frmModuleServerForm_ClientUpdated(object sender, EventArgs e)
        {
            Notify(this,new NoahNotificationEventArgs(false,NoahNotification.EnvironmentRefresh));
        }

        private void imcServerForm_IMCClientCmd(object sender, IMCClientCmdEventArgs e)
        {
            OnIMCClientCmd(e);
        }



        /// <summary>
        /// Checks whether an NMeasurementActionId refers to the same action as an IAction
        /// </summary>
        /// <param name="actionId">The measurement action id</param>
        /// <param name="noahAction">The corresponding Noah action</param>
        internal static bool Equals(ActionId actionId,ModuleServer.IAction noahAction)
        {
            // Actions match on creation date and data type code only.
            return (noahAction.CreateDate == actionId.DateTime)
                && (noahAction.DataType.Code == (int)actionId.DataType); 
        }

        /// <summary>
        /// Runs a command thereby synchronizes access to Noah APIs, as they are not thread-safe
        /// </summary>
        public static void Execute(ICommand command)
        {
            // Requires an Ark to have been constructed and StaticDispose not yet run, since
            // only the constructor sets commandExecuter.
            if (command == null)
                throw new ArgumentNullException("command");
            OdsTrace.Instance.WriteInfo(String.Format("Execute Noah {0} - BEGIN",command.GetType().Name));
            try
            {
                commandExecuter.InvokeExecute(command);
                OdsTrace.Instance.WriteInfo("Execute Noah - END (SUCCESS)");
            }
            catch (Exception )
            {
                OdsTrace.Instance.WriteError("Execute Noah - END (FAIL)");
                // The original exception reaches the caller unchanged after the failure is logged.
                throw;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {

            if (disposing)
            {
                // Disposes this instance's executer only once a newer instance has replaced it;
                // the shared one is released by StaticDispose at process exit.
                if (ownCommandExecuter != null && !Object.ReferenceEquals(ownCommandExecuter, commandExecuter))
                    ownCommandExecuter.Dispose();
                ownCommandExecuter = null;
            }
            
        }

        #endregion

        #endregion Methods


        public event EventHandler<NoahNotificationEventArgs> NoahNotificationEvent;


        private void OnIMCClientCmd(IMCClientCmdEventArgs e)
        {
            if (IMCClientCmd != null)
                IMCClientCmd(this, e);
        }

        public event EventHandler<IMCClientCmdEventArgs> IMCClientCmd;
    }
}
