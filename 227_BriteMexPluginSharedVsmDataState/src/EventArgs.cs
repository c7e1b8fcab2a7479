using System;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public enum ConnectAction
    {
        Connect,
        Disconnect,
        AbortConnecting,
        // The name the vsm service (523) uses
        AbortConnect = AbortConnecting,
        // The vsm process (526): closing the view disconnects; connecting the sound devices
        // for the audiometer is the service's (523) connect
        Close = Disconnect,
        ConnectToAudiometer = Connect,
        // The REM speech-link panel (497) aborts connecting
        Abort = AbortConnecting,
        // The REM service interface's (489) names: abort connecting
        AbortConnection = AbortConnecting,
        CancelConnecting = AbortConnecting,
    }

    public delegate void ConnectActionEventHandler(object sender, ConnectActionEventArgs e);

    public class ConnectActionEventArgs : EventArgs
    {
        private readonly ConnectAction action;

        public ConnectActionEventArgs(ConnectAction action)
        {
            this.action = action;
        }

        public ConnectAction ConnectAction
        {
            get { return action; }
        }
    }

}
