/*
 * Describes the dispatch-only event interface through which a COM object reports mouse input,
 * mostly with a pressure value. The object invokes these members by their DispId numbers, and the
 * delegates below give .NET handlers matching signatures, one per event.
 */
#pragma warning disable 1591

namespace GFXGenericLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With InterfaceIsIDispatch, calls are matched by DispId rather than by vtable order. Changing
    /// a DispId breaks the link to the native event even when the method name stays the same.
    /// </summary>
    [Guid("F4A34310-C01A-472D-947D-5B31103DA244"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IJalvetroGenericEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void MouseLButtonDown(int Pressure);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void MouseMove(int Pressure);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void MouseLButtonUp(int Pressure);
        /// <summary>
        /// MouseLeave is the only event without a Pressure argument, so its handler delegate also
        /// takes no parameters.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void MouseLeave();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void MouseDblClick(int Pressure);
    }

    /// <summary>
    /// ComVisible(false) keeps these managed delegates out of what COM clients see.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IJalvetroGenericEvents_MouseDblClickEventHandler(int Pressure);

    [ComVisible(false)]
    public delegate void _IJalvetroGenericEvents_MouseLButtonDownEventHandler(int Pressure);

    [ComVisible(false)]
    public delegate void _IJalvetroGenericEvents_MouseLButtonUpEventHandler(int Pressure);

    [ComVisible(false)]
    public delegate void _IJalvetroGenericEvents_MouseLeaveEventHandler();

    [ComVisible(false)]
    public delegate void _IJalvetroGenericEvents_MouseMoveEventHandler(int Pressure);
}
