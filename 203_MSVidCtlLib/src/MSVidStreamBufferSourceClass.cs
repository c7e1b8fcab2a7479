/*
 * Wraps a creatable COM stream buffer source with playback, rating and graph segment members, all
 * extern InternalCalls into the native object. ComSourceInterfaces lists Event2 before the older
 * event interface, and handlers attached through the two _Event interfaces are bound to its
 * connection points. The playback and rating members carry dispatch ids for late binding, while
 * the segment hooks do not.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSVidCtlLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [Guid("AD8E510D-217F-409B-8076-29C5E73B98E8")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("MSVidCtlLib.IMSVidStreamBufferSourceEvent2\0MSVidCtlLib.IMSVidStreamBufferSourceEvent\0\0")]
    public class MSVidStreamBufferSourceClass :
        IMSVidStreamBufferSource,
        MSVidStreamBufferSource,
        IMSVidStreamBufferSourceEvent2_Event,
        IMSVidGraphSegment,
        IMSVidStreamBufferSourceEvent_Event
    {
        /// <summary>
        /// The device is passed as an interface pointer, and the COM boolean result comes back as a
        /// bool.
        /// </summary>
        [DispId(144)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool IsEqualDevice([In, MarshalAs(UnmanagedType.Interface)] MSVidDevice Device);

        /// <summary>
        /// The value goes by reference as a VARIANT, so the caller's object can be replaced by what
        /// COM writes back.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool IsViewable([In, MarshalAs(UnmanagedType.Struct)] ref object v);

        /// <summary>
        /// Uses the same by-reference VARIANT marshaling as IsViewable, with the same object able
        /// to change.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void View([In, MarshalAs(UnmanagedType.Struct)] ref object v);

        /// <summary>
        /// Run, Pause and Stop take no arguments, and any failing HRESULT from them is raised as an
        /// exception.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Run();

        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Pause();

        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Stop();

        /// <summary>
        /// The step count is an input-only 32-bit integer.
        /// </summary>
        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Step([In] int lStep);

        /// <summary>
        /// Returns three values through out parameters: a rating system, a generic level, and an
        /// int of attribute bits.
        /// </summary>
        [DispId(182)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void CurrentRatings([ComAliasName("MSVidCtlLib.EnTvRat_System")] out EnTvRat_System pEnSystem,
            [ComAliasName("MSVidCtlLib.EnTvRat_GenericLevel")] out EnTvRat_GenericLevel pEnRating, out int pBfEnAttr);

        /// <summary>
        /// Takes the same three kinds of value that CurrentRatings returns, this time as inputs, so
        /// one call's output has the shape of the other's input.
        /// </summary>
        [DispId(183)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void MaxRatingsLevel([In, ComAliasName("MSVidCtlLib.EnTvRat_System")] EnTvRat_System enSystem,
            [In, ComAliasName("MSVidCtlLib.EnTvRat_GenericLevel")] EnTvRat_GenericLevel enRating, [In] int lbfEnAttr);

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
        /// Both event parameters are declared as int although their alias is LONG_PTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void OnEventNotify(int lEventCode,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm1,
            [ComAliasName("MSVidCtlLib.LONG_PTR")] int lEventParm2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Decompose();
    }
}
