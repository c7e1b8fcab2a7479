/*
 * Declares the COM interface a caller uses to pass command data to the server control and to
 * register its client object.
 */
namespace SolroFen
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [ComImport, Guid("58029D50-0D1B-11D3-9660-00C04F8305AC"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IIMCServerCtrl
    {
        /// <summary>
        /// The argument is marshaled as a VARIANT, so any boxable value can be sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void IMCDataReady([In, MarshalAs(UnmanagedType.Struct)] object vaCmd);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void SetIMCClient([MarshalAs(UnmanagedType.IDispatch)] object pDispIMCClient);
    }
}
