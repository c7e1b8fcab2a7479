/*
 * Wraps a creatable COM composition segment identified by the class Guid, reached through
 * IMSVidCompositionSegment and its coclass interface. It declares graph build and run hooks, event
 * notification, and Compose, Up and Down for linking segments. None of these has a managed body,
 * so the native object decides how segments are joined and in what order the hooks may run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("3C4708DC-B181-46A8-8DA8-4AB0371758CD")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MSVidStreamBufferSourceToVideoRendererClass :
        IMSVidCompositionSegment,
        MSVidStreamBufferSourceToVideoRenderer
    {
        /// <summary>
        /// Fills the out Guid with the class identifier, and failure is raised as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetClassID(out Guid pClassID);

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
        /// Takes an event code plus two int parameters whose type-library alias is LONG_PTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OnEventNotify(int lEventCode,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm1,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Decompose();

        /// <summary>
        /// Receives both neighbouring segments as input-only interface pointers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Compose([In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment upstream,
            [In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment downstream);

        /// <summary>
        /// Up and Down each return a segment wrapper through their out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Up([MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment upstream);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Down([MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment downstream);
    }
}
