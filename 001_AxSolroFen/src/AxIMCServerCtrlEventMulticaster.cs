namespace AxSolroFen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The event sink the control calls back through _IIMCServerCtrlEvents; each call is raised
    /// again on the hosting AxIMCServerCtrl, and the handlers' pvData and pResult go back to the
    /// caller.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxIMCServerCtrlEventMulticaster : SolroFen._IIMCServerCtrlEvents
    {
        private AxIMCServerCtrl parent;

        public AxIMCServerCtrlEventMulticaster(AxIMCServerCtrl parent)
        {
            this.parent = parent;
        }

        public virtual void ClientCmd(int commandID, int lParam, ref object pvData, ref int pResult)
        {
            _IIMCServerCtrlEvents_ClientCmdEvent e = new _IIMCServerCtrlEvents_ClientCmdEvent(commandID, lParam, pvData, pResult);
            parent.RaiseOnClientCmd(parent, e);
            pvData = e.pvData;
            pResult = e.pResult;
        }

        public virtual void Stop()
        {
            parent.RaiseOnStop(parent, new System.EventArgs());
        }
    }
}
