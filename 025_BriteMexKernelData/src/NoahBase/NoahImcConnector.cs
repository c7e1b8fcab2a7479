/*
 * Turns plugin calls into events: incoming commands become IMCClientCmd event arguments, data
 * deliveries become DataReadyEvent and stop calls become StopServer. Handlers answer a command by
 * changing the arguments they receive, which CommandEx then hands back to the caller.
 */
using System;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.NoahBase
{
    /// <summary>
    /// Implements the <see>IIMCHandlerPlugin</see> interface from which it 
    /// inherits, raising events for the commands, data and stop requests
    /// it receives.
    /// </summary>
    public class NoahImcConnector : IIMCHandlerPlugin, IIMCHandler
    {
        #region IIMCHandlerPlugin Members

        /// <summary>
        /// Gets or sets the current protocol supported by the
        /// <see>NoahImcConnector</see>.
        /// </summary>
        public TOCProtocol CurrentProtocol { get; set; }

        public event EventHandler<IMCClientCmdEventArgs> IMCClientCmd;
        public void IMCDataReady(object data)
        {
            if (DataReadyEvent != null)
            {
                DataReadyEvent(this, new EventArgs<object>(data));
            }
        }

        public event EventHandler StopServer;
        public event EventHandler<EventArgs<object>> DataReadyEvent;
        public int Command(int commandID, int info, out object data)
        {
            int result = 0;
            data = null;
            // Starts from null data and a zero result, then returns whatever CommandEx leaves in
            // result.
            CommandEx(commandID, info, ref data, ref result);
            return result;
        }

        public void CommandEx(int commandID, int info, ref object data, ref int result)
        {
            IMCClientCmdEventArgs e = new IMCClientCmdEventArgs();
            e.commandID = (TOCmdNo)commandID;
            e.lParam = info;
            e.pvData = data;
            if (IMCClientCmd != null)
            {
                IMCClientCmd(this, e);
            }
            // Copied back after the handlers run, so changes they make to pvData and lResult reach
            // the caller; with no subscriber, data comes back as it was passed in.
            data = e.pvData;
            result = e.lResult;
        }

        public void Stop()
        {
            if (StopServer != null)
            {
                StopServer(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
