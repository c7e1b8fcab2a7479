using System;

namespace BriteMex.Plugin
{
    /// <summary>
    /// Results of an IMC server request (IMCClientCmdEventArgs.lResult): eSuccess when a plug-in
    /// took the request (the action handler (398) takes 1 as the protocol accepted), eDone when
    /// none supports it (no error), eError when it failed.
    /// </summary>
    public enum IMCServerEvent
    {
        eSuccess = 1,
        eDone = 0,
        eError = -1
    }

    /// <summary>
    /// Inter module Communication client commando  EventArgs
    /// </summary>
    public class IMCClientCmdEventArgs: EventArgs
    {
        /// <summary>
        /// Public mutable fields. The same instance goes to every handler, so a handler can write
        /// lResult for the raiser to read afterwards.
        /// </summary>
        public TOCmdNo commandID;
        public Int32 lParam;
        public Int32 lResult;
        public Object pvData;
    }
    /// <summary>
    /// Inter module handler class for messages
    /// </summary>
    [Serializable]
    public class IMCHandler : IIMCHandlerKernel, IIMCHandlerPlugin
    {
        /// <summary>
        /// The current protocol: TCP1 or TCP2
        /// </summary>
        private TOCProtocol currentProtocol = TOCProtocol.Undefined;

        /// <summary>
        /// Gets or sets the protocol.
        /// </summary>
        /// <value>The protocol.</value>
        public TOCProtocol CurrentProtocol
        {
            get { return currentProtocol; }
            set { currentProtocol = value; }
        }

        private IIMCHandler iimcServerKernel = null;

        private IIMCHandler noah4ImcServerKernel = null;


        /// <summary>
        /// Raises the IMC client command event.
        /// </summary>
        /// <param name="e">The e.</param>
        public void RaiseIMCClientCmdEvent(IMCClientCmdEventArgs e)
        {
            // Does nothing when no handler is subscribed.
            if (IMCClientCmd != null)
            {
                IMCClientCmd(this, e);
            }
        }

        /// <summary>
        /// Sets the IIMC server kernel.
        /// </summary>
        /// <param name="iimcServerKernel">The iimc server kernel.</param>
        public void SetIIMCServerKernel(IIMCHandler iimcServerKernel)
        {
            // Replaces any earlier kernel; null detaches it.
            this.iimcServerKernel = iimcServerKernel;
        }

        /// <summary>
        /// Sets the Noah4 IMC server kernel.
        /// </summary>
        /// <param name="noah4ImcServerKernel">The Noah4 IMC server kernel.</param>
        public void SetNoah4IMCServerKernel(IIMCHandler noah4ImcServerKernel)
        {
            this.noah4ImcServerKernel = noah4ImcServerKernel;
        }

        /// <summary>
        /// Occurs when [IMC client CMD].
        /// </summary>
        public event EventHandler<IMCClientCmdEventArgs> IMCClientCmd;

        /// <summary>
        /// Data received that should be processed for messaging
        /// </summary>
        /// <param name="data"></param>
        public void IMCDataReady(object data)
        {
            // The data goes to both kernels, the general one first and then the Noah4 one. An
            // unset kernel is skipped.
            if (iimcServerKernel != null)
                iimcServerKernel.IMCDataReady(data);
            if (noah4ImcServerKernel != null)
                noah4ImcServerKernel.IMCDataReady(data);
        }
    }
}
