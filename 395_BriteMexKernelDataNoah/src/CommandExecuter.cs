/*
 * Runs commands on the thread that owns this hidden form and counts how many are in progress, so
 * shutdown can be refused while any command is still running. InvokeExecute raises a shared static
 * counter under a lock and then runs the command. From another thread it marshals the call through
 * Control.Invoke; on the owning thread it runs the command directly, with trace logging. It lowers
 * the counter in a finally block. SafeToClose reads the counter and returns true only when it is
 * zero.
 */
using System;
using System.Reflection;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.Data.Noah
{
    internal class CommandExecuter : MeasureForm
    {
        /// <summary>
        /// Static, so it is shared by every instance: the number of InvokeExecute calls that have
        /// entered and not yet left.
        /// </summary>
        static int safeToCloseCounter = 0;

        private System.ComponentModel.Container components;

        /// <summary>
        /// Lock taken around each increment and decrement of the counter.
        /// </summary>
        object invokeLockObject = new object();

        public CommandExecuter()
        {
            InitializeComponent();
        }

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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CommandExecuter
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(208, 75);
            this.Name = "CommandExecuter";
            this.Text = "CommandExecuter";
            this.ResumeLayout(false);

        }
        #endregion

        private delegate void ExecuteDelegate(ICommand command);

        internal void InvokeExecute(ICommand command)
        {
            // The increment happens before the try block so that the decrement in the finally
            // block always pairs with it.
            System.Threading.Monitor.Enter(invokeLockObject);
            safeToCloseCounter += 1;
            System.Threading.Monitor.Exit(invokeLockObject);

            try
            {
                if (base.InvokeRequired)
                {
                    try
                    {
                        // Invoke blocks until Execute has returned on the owning thread, so the
                        // counter stays raised for the whole run. This path goes through Execute,
                        // which writes no trace lines.
                        base.Invoke(new ExecuteDelegate(Execute), new Object[] { command });
                        return;
                    }
                    catch (TargetInvocationException e)
                    {
                        // Rethrows the wrapped exception so the caller sees the command's own
                        // exception instead of the reflection wrapper.
                        throw e.InnerException;
                    }
                }

                try
                {
#pragma warning disable 612
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(String.Format("Executing OMS command: {0}", command.ToString()));
                    command.Execute();
#pragma warning restore 612
                    return;
                }
                catch (Exception e)
                {
#pragma warning disable 612
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteError(String.Format("The command: {0} threw the following exception", command.ToString()));
                    BriteMex.Diagnostics.OdsTrace.Instance.TraceException(e);
#pragma warning restore 612
                    // The exception is logged here and then rethrown unchanged to the caller.
                    throw;
                }
            }
            finally
            {
                // Runs after success, after a failure and after the marshalled return, so every
                // increment is undone.
                System.Threading.Monitor.Enter(invokeLockObject);
                safeToCloseCounter -= 1;
                System.Threading.Monitor.Exit(invokeLockObject);
            }
        }

        private void Execute(ICommand command)
        {
            command.Execute();
            return;
        }

        /// <summary>
        /// We will not close the application until all calls to CommandExecutor.Execute has
        /// returned. Called from the Kernel.Data.axModuleServer.SafeToClose
        /// </summary>
        internal static bool SafeToClose()
        {
#pragma warning disable 612
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("SafeToClose BEGIN");
#pragma warning restore 612
            // A count above zero means at least one InvokeExecute call is still inside a command.
            if (safeToCloseCounter > 0)
            {
#pragma warning disable 612
                BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("axModuleServer1_SafeToClose END (we are in the middle of a command.execute and cannot close down)");
#pragma warning restore 612
                return false;
            }
#pragma warning disable 612
            BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose("SafeToClose END (Normal)");
#pragma warning restore 612
            return true;
        }
    }
}
