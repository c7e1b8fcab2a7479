/*
 * Defines the dispatch-only callback interface the server control raises, with a command call and
 * a stop notice.
 */
namespace SolroFen
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [ComImport, Guid("58029D52-0D1B-11D3-9660-00C04F8305AC"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IIMCServerCtrlEvents
    {
        /// <summary>
        /// pvData and pResult are passed by reference, so a handler can write a reply back to the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void ClientCmd(int CommandID, int lParam, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvData, [In, Out] ref int pResult);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Stop();
    }
}
