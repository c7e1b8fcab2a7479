/*
 * Declares the control's event interface as dispatch-only, so each event reaches the host through
 * IDispatch with just its DispId and positional arguments. InterfaceType 2 is InterfaceIsIDispatch
 * and TypeLibType 4096 is FDispatchable. One delegate per event follows, giving the shape of the
 * managed event a subscriber attaches to. Method names and declaration order play no part in
 * matching; only the id and the parameter types and order do. The reflex curve events pass an
 * address held in an int with a GUID string, the tymp curve events pass a curve selector, and the
 * ETFP events pass no arguments at all.
 */
namespace TMImpETFPViewLib {
    
    
    /// <summary>
    /// Source interface for the events the control raises; the ComSourceInterfaces entry on the
    /// class names it, and these dispatch ids must match the ones the control fires.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("E14C98B2-2B32-4400-966B-113289BDC68B")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface _DGenericTMEvents {

        /// <summary>
        /// lAddrTNewCrvSel is an address carried as an int and is only meaningful together with the
        /// layout the GUID names.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        void OnReflexDetectedOverride([System.Runtime.InteropServices.In()] int lAddrTNewCrvSel, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

        /// <summary>
        /// lCurveIndex matches the index given to UpdateTympCurve.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        void OnTympResultOverride([System.Runtime.InteropServices.In()] int lCurveIndex, [System.Runtime.InteropServices.In()] int lNewType);

        /// <summary>
        /// Same parameters as OnReflexDetectedOverride but id 24 instead of 22; swapping the ids
        /// would send each event to the other's handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        void OnNewReflexCurveSelection([System.Runtime.InteropServices.In()] int lAddrTNewCrvSel, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

        /// <summary>
        /// The same CurveSelector parameter also comes with OnRequestTympData and
        /// OnDeleteTympCurve.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        void OnNewTympCurveSelection([System.Runtime.InteropServices.In()] int CurveSelector);

        /// <summary>
        /// TRflxTestType arrives as a bare int, and the interface defines no enum for it, so its
        /// values come from the control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        void OnNewReflexTable([System.Runtime.InteropServices.In()] int TRflxTestType);

        /// <summary>
        /// No arguments, so the event itself is the whole message. PreserveSig on a void method
        /// also means no HRESULT is ever turned into an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        void OnNewAUDCurve();

        /// <summary>
        /// Raised when the control needs curve data; answer it by calling UpdateTympCurve.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        void OnRequestTympData([System.Runtime.InteropServices.In()] int CurveSelector, [System.Runtime.InteropServices.In()] int TestType, [System.Runtime.InteropServices.In()] int ProbeTone);

        /// <summary>
        /// Takes no selector, test type or probe tone, unlike OnRequestTympData, so the host cannot
        /// tell from the call which ETFP data is wanted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        void OnRequestETFPData();

        /// <summary>
        /// Passes a single structure address, unlike the update calls, which pass a VARIANT holding
        /// several.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        void OnDeleteReflexCurve([System.Runtime.InteropServices.In()] int lCurveStructAddr, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

        /// <summary>
        /// Id 32 carries one int, while OnDeleteReflexCurve (31) passes an address and a GUID
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        void OnDeleteTympCurve([System.Runtime.InteropServices.In()] int CurveSelector);

        /// <summary>
        /// Ids 35, 36 and 37 are the three ETFP events, and none of them carries an argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        void OnDeleteETFPCurve();

        /// <summary>
        /// Shares the Override suffix with ids 22 and 23 but, unlike them, carries no curve or new
        /// type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        void OnETFPResultOverride();

        /// <summary>
        /// Id 8 is declared last yet is the lowest of all the ids; since dispatch goes by id, its
        /// position here changes nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void OnNewViewSettingsChange([System.Runtime.InteropServices.In()] int TMOrigin);
    }
    
    /// <summary>
    /// Event delegates are not COM-visible because they exist only on the managed side, where COM
    /// events are turned into .NET events; each one must keep the signature of the matching event
    /// method.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnReflexDetectedOverrideEventHandler([System.Runtime.InteropServices.In()] int lAddrTNewCrvSel, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

    /// <summary>
    /// Mirrors OnTympResultOverride (id 23), with the curve index first and the new type second; as
    /// both are int, swapping them would still compile but give each value the wrong meaning.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnTympResultOverrideEventHandler([System.Runtime.InteropServices.In()] int lCurveIndex, [System.Runtime.InteropServices.In()] int lNewType);

    /// <summary>
    /// Has the same shape as the OnReflexDetectedOverride handler, so one method can be attached to
    /// both events when it has no need to tell them apart.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnNewReflexCurveSelectionEventHandler([System.Runtime.InteropServices.In()] int lAddrTNewCrvSel, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

    /// <summary>
    /// Mirrors OnNewTympCurveSelection (id 25): only the curve selector.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnNewTympCurveSelectionEventHandler([System.Runtime.InteropServices.In()] int CurveSelector);

    /// <summary>
    /// Mirrors OnNewReflexTable (id 26).
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnNewReflexTableEventHandler([System.Runtime.InteropServices.In()] int TRflxTestType);

    /// <summary>
    /// Mirrors OnNewAUDCurve (id 27), with no parameters.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnNewAUDCurveEventHandler();

    /// <summary>
    /// Same parameters as OnRequestTympData: curve selector, test type and probe tone.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnRequestTympDataEventHandler([System.Runtime.InteropServices.In()] int CurveSelector, [System.Runtime.InteropServices.In()] int TestType, [System.Runtime.InteropServices.In()] int ProbeTone);

    /// <summary>
    /// Mirrors OnRequestETFPData (id 35); with no parameters, the handler gets nothing that says
    /// which data is wanted.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnRequestETFPDataEventHandler();

    /// <summary>
    /// lCurveStructAddr is a raw address held in an int; it is valid only as long as the control
    /// keeps that curve alive.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnDeleteReflexCurveEventHandler([System.Runtime.InteropServices.In()] int lCurveStructAddr, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

    /// <summary>
    /// Mirrors OnDeleteTympCurve (id 32).
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnDeleteTympCurveEventHandler([System.Runtime.InteropServices.In()] int CurveSelector);

    /// <summary>
    /// Mirrors OnDeleteETFPCurve (id 36).
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnDeleteETFPCurveEventHandler();

    /// <summary>
    /// Mirrors OnETFPResultOverride (id 37).
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnETFPResultOverrideEventHandler();

    /// <summary>
    /// Mirrors OnNewViewSettingsChange (id 8); TMOrigin is a plain int passed through unchanged.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DGenericTMEvents_OnNewViewSettingsChangeEventHandler([System.Runtime.InteropServices.In()] int TMOrigin);
}
