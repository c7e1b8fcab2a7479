/*
 * Receives the control's callbacks and forwards each one to the delegate stored for it, doing
 * nothing when that delegate is null.
 */
namespace SolroFen
{
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IIMCServerCtrlEvents_SinkHelper : _IIMCServerCtrlEvents
    {
        /// <summary>
        /// These are public so subscribing code can assign handlers directly, and null means no
        /// handler.
        /// </summary>
        public _IIMCServerCtrlEvents_ClientCmdEventHandler m_ClientCmdDelegate;
        public _IIMCServerCtrlEvents_StopEventHandler m_StopDelegate;
        public int m_dwCookie;

        public void ClientCmd(int CommandID, int lParam, ref object pvData, ref int pResult)
        {
            if (this.m_ClientCmdDelegate != null)
            {
                // Values the handler writes to pvData and pResult flow back to the caller through
                // the ref parameters.
                this.m_ClientCmdDelegate(CommandID, lParam, ref pvData, ref pResult);
                return;
            }
        }

        public void Stop()
        {
            if (this.m_StopDelegate != null)
            {
                this.m_StopDelegate();
                return;
            }
        }
        internal _IIMCServerCtrlEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ClientCmdDelegate = null;
            this.m_StopDelegate = null;
        }
    }
}
