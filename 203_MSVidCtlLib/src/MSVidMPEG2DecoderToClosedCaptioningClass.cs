/*
 * Wraps a creatable COM class, identified by the Guid on the class, so that `new` makes the native
 * object and each call goes to it. The class has no class interface of its own and is reached
 * through IMSVidCompositionSegment and the coclass interface it implements. Every member is an
 * extern InternalCall with no managed body, so all behaviour, including which order the graph
 * hooks accept, lives in the COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("6AD28EE1-5002-4E71-AAF7-BD077907B1A4")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MSVidMPEG2DecoderToClosedCaptioningClass :
        IMSVidCompositionSegment,
        MSVidMPEG2DecoderToClosedCaptioning
    {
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
        /// Takes an event code and two parameters whose type-library alias is LONG_PTR but which
        /// are declared as int here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OnEventNotify(int lEventCode,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm1,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Decompose();

        /// <summary>
        /// Both segments cross as COM interface pointers, and [In] means nothing is written back
        /// into the caller's references.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Compose([In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment upstream,
            [In, MarshalAs(UnmanagedType.Interface)] IMSVidGraphSegment downstream);

        /// <summary>
        /// Hands back a segment as a runtime-callable wrapper through the out parameter, and a
        /// failing HRESULT surfaces as an exception instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Up([MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment upstream);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Down([MarshalAs(UnmanagedType.Interface)] out IMSVidGraphSegment downstream);
    }
}
