/*
 * Exposes the creatable COM class for the server control. Its two methods forward to the COM
 * object, and its two events deliver the callbacks named by the source interface.
 */
namespace SolroFen
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    /// <summary>
    /// ComSourceInterfaces names the events interface whose callbacks feed the ClientCmd and Stop
    /// events below.
    /// </summary>
    [ComImport, Guid("58029D51-0D1B-11D3-9660-00C04F8305AC"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("SolroFen._IIMCServerCtrlEvents\0\0")]
    public class IMCServerCtrlClass : IIMCServerCtrl, IMCServerCtrl, _IIMCServerCtrlEvents_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void IMCDataReady([In, MarshalAs(UnmanagedType.Struct)] object vaCmd);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void SetIMCClient([MarshalAs(UnmanagedType.IDispatch)] object pDispIMCClient);
        public virtual extern event _IIMCServerCtrlEvents_ClientCmdEventHandler ClientCmd;
        public virtual extern event _IIMCServerCtrlEvents_StopEventHandler Stop;
    }
}
