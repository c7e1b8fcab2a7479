/*
 * Wraps a creatable COM composition segment so that `new` creates the native object named by the
 * class Guid. It is reached through IMSVidCompositionSegment and its coclass interface, since no
 * class interface is generated. Each member is an extern InternalCall, so the managed side only
 * fixes the marshaling and all work happens in COM.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("9193A8F9-0CBA-400E-AA97-EB4709164576")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MSVidSBESourceToCCClass :
        IMSVidCompositionSegment,
        MSVidSBESourceToCC
    {
        /// <summary>
        /// The class identifier is written into the out Guid, and failure comes back as an
        /// exception because the signature has no HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out Guid pClassID);

        /// <summary>
        /// Gives back a filter enumerator as an interface wrapper through the out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void EnumFilters([MarshalAs(UnmanagedType.Interface)] out IEnumFilters pNewEnum);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Build();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void PreRun();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void PostRun();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void PreStop();

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void PostStop();

        /// <summary>
        /// The two event parameters carry the LONG_PTR alias in the type library but are declared
        /// as int here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OnEventNotify(int lEventCode,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm1,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Decompose();

        /// <summary>
        /// Takes the upstream and downstream segments as [In] interface pointers, so the caller's
        /// references are left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Compose([In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment upstream,
            [In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment downstream);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Up([MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment upstream);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Down([MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment downstream);
    }
}
