/*
 * Wraps a creatable COM rectangle class, hidden and restricted in the type library, that exposes a
 * window handle through a pair of accessor methods.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("CB4276E6-7D5F-4CF1-9727-629C5E6DB6AE")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FRestricted)]
    [ComConversionLoss]
    public class MSVidRectClass :
        IMSVidRect,
        MSVidRect
    {
        /// <summary>
        /// SpecialName marks this as a property getter, and the handle comes back as a plain
        /// IntPtr.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [return: ComAliasName("MSVidCtlLib.wireHWND")]
        public virtual extern IntPtr get_HWnd();

        /// <summary>
        /// Unlike the getter, this setter takes a _RemotableHandle struct by reference, so callers
        /// must fill in that struct rather than pass an IntPtr.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        public virtual extern void set_HWnd([In, ComAliasName("MSVidCtlLib.wireHWND")] ref _RemotableHandle HWndVal);
    }
}
