/*
 * Wraps a creatable COM output device class that is marked hidden and restricted in the type
 * library and has no managed body.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("87EB890D-03AD-4E9D-9866-376E5EC572ED")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FRestricted)]
    [DefaultMember("Name")]
    public class MSVidOutputClass :
        IMSVidOutputDevice,
        MSVidOutput
    {
        /// <summary>
        /// Dispatch id 144 identifies this call for late binding, and the COM boolean result
        /// arrives as a managed bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(144)]
        public virtual extern bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);
    }
}
