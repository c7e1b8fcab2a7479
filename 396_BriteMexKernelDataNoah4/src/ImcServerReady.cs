/*
 * Hands an IMC helper to the IMC client that RegisterCommand captured, telling that client the
 * server is ready. Execute does nothing unless RegisterCommand.ImcClient is non-null and the
 * ImcConnector property has been assigned.
 */
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah4
{
    sealed class ImcServerReady : ICommand
    {
        private Noah4ImcHelper helper;
        private NoahImcConnector imcConnector;

        internal override void Execute()
        {
            if (RegisterCommand.ImcClient != null && imcConnector != null)
            {
                try
                {
                    // Noah4ImcHelperEx is tried first. If constructing it throws anything, the
                    // plain Noah4ImcHelper is built instead.
                    TryCreateHelperEx();
                }
                catch
                {
                    TryCreateHelper();
                }

                object imcServer = helper;
                // ServerReady is called on a new thread, so Execute returns without waiting for
                // the client. The helper is passed by reference through the captured imcServer
                // variable.
                Thread thread = new Thread(delegate()
                {
                    ((Himsa.Noah.IMC.IIMCClient)RegisterCommand.ImcClient).ServerReady(ref imcServer);
                });
                thread.Start();
            }
        }

        private void TryCreateHelperEx()
        {
            helper = new Noah4ImcHelperEx(imcConnector, (Himsa.Noah.IMC.IIMCClient)RegisterCommand.ImcClient);
        }

        private void TryCreateHelper()
        {
            helper = new Noah4ImcHelper(imcConnector, (Himsa.Noah.IMC.IIMCClient)RegisterCommand.ImcClient);
        }

        public NoahImcConnector ImcConnector
        {
            set { imcConnector = value; }
            get { return imcConnector; }
        }
    }
}
