/*
 * Wraps a creatable COM stream buffer sink segment whose members are all extern InternalCalls into
 * the native object. It implements two sink interfaces, the graph segment interface and two event
 * interfaces, and ComSourceInterfaces names the event sources as a null-separated list, Event2
 * first. Handlers added through the _Event interfaces are wired to the object's COM connection
 * points. Many sink members are explicit implementations of IMSVidStreamBufferSink, so they can
 * only be reached by casting to that interface, while a few have public duplicates.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("9E77AAC4-35E5-42A1-BDC2-8F3FF399847C")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("MSVidCtlLib.IMSVidStreamBufferSinkEvent2\0MSVidCtlLib.IMSVidStreamBufferSinkEvent\0\0")]
    public class MSVidStreamBufferSinkClass :
        IMSVidStreamBufferSink2,
        MSVidStreamBufferSink,
        IMSVidStreamBufferSinkEvent2_Event,
        IMSVidStreamBufferSink,
        IMSVidGraphSegment,
        IMSVidStreamBufferSinkEvent_Event
    {
        /// <summary>
        /// A call through a class reference lands here, while a call through IMSVidStreamBufferSink
        /// goes to the explicit IsEqualDevice below; both are marshaled the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(144)]
        public virtual extern bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);

        /// <summary>
        /// SpecialName and dispatch id 171 make this the accessor behind the indexed recorder
        /// property. The file name crosses as a BSTR and the result comes back as an interface
        /// wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(171)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MSVidStreamBufferRecordingControl get_ReferenceRecorder([In, MarshalAs(UnmanagedType.BStr)] string pszFilename);

        /// <summary>
        /// A class reference reaches this public NameSetLock, and an IMSVidStreamBufferSink
        /// reference reaches the explicit one further down.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(176)]
        public virtual extern void NameSetLock();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(198)]
        public virtual extern void UnlockProfile();

        /// <summary>
        /// The name comes back as a BSTR converted to a managed string, reachable only through the
        /// interface.
        /// </summary>
        extern string IMSVidStreamBufferSink.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IMSVidStreamBufferSink.Status
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A read-write property, so both accessors go to COM, and the setter's value is passed in
        /// only.
        /// </summary>
        extern bool IMSVidStreamBufferSink.Power
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Category and ClassID return strings, while the hidden _Category and _ClassID below
        /// return the same kind of identifiers as Guids.
        /// </summary>
        extern string IMSVidStreamBufferSink.Category
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern string IMSVidStreamBufferSink.ClassID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Restricted and hidden in the type library, so late-bound clients do not see it.
        /// </summary>
        extern Guid IMSVidStreamBufferSink._Category
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
            get;
        }

        extern Guid IMSVidStreamBufferSink._ClassID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IMSVidStreamBufferSink.IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);

        /// <summary>
        /// Indexed by file name, this is the interface-side counterpart of the public
        /// get_ReferenceRecorder accessor.
        /// </summary>
        extern MSVidStreamBufferRecordingControl IMSVidStreamBufferSink.this[[In, MarshalAs(UnmanagedType.BStr)] string pszFilename]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Both accessors marshal the name as a BSTR, and the setter passes it in only.
        /// </summary>
        extern string IMSVidStreamBufferSink.SinkName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IMSVidStreamBufferSink.NameSetLock();

        /// <summary>
        /// Marshaled as IUnknown, so the caller gets back an untyped object and must cast it to the
        /// interface it needs.
        /// </summary>
        extern object IMSVidStreamBufferSink.SBESink
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        /// <summary>
        /// These segment hooks are public virtual externs that implement IMSVidGraphSegment
        /// directly on the class.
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
        /// The event parameters are declared as int despite their LONG_PTR alias.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OnEventNotify(int lEventCode,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm1,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Decompose();
    }
}
