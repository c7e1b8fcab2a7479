/*
 * Defines the dispatch interface that drives the view component: activation, curve and
 * online-value updates, navigation and scaling, plus five settings properties. InterfaceType 2
 * makes it dispatch-only, so each call travels through IDispatch::Invoke keyed by DispId rather
 * than through a vtable slot. TypeLibType 4096 marks it as dispatchable. Curve data goes in as
 * VARIANTs passed by reference together with a GUID string, and handles and selectors go in as
 * plain ints. TMImpTympViewClass carries the same members with the same DispIds.
 */
namespace TMImpTympViewLib {
    
    
    /// <summary>
    /// The Guid is the interface ID the runtime uses when it asks the COM object for this
    /// interface, so it must match the type library.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("13AFC968-8F99-4CBE-8B21-C2C588C39A59")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface _DGenericTM {

        /// <summary>
        /// Invoke identifies members by DispId, not by name or declaration order. The IDs here are
        /// not in sequence, and each one must equal its type-library value. Both handles are
        /// OLE_HANDLE values carried as 32-bit ints, and hToolbar is in/out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        void UseToolbarHandle([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")] ref int hToolbar, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")] int hFrameWnd);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        void SetActiveEar([System.Runtime.InteropServices.In()] int lEar);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        void SetDataEditable([System.Runtime.InteropServices.In()] bool vbEditable);

        /// <summary>
        /// The metadata VARIANT is in/out: the caller passes a variable and reads the result from
        /// it after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        void GetMetaInfo([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarMeta);

        /// <summary>
        /// MarshalAs Struct sends the object as a VARIANT, so any value convertible to a VARIANT
        /// fits, and the by-ref form lets the callee write a new value back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        void UpdateETFPCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID, [System.Runtime.InteropServices.In()] bool vbFullUpdate);

        /// <summary>
        /// The four ints go in the declared order: leak status, pressure, volume, then target
        /// pressure. Invoke passes them positionally, so reordering them here would swap values
        /// without any error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        void SetOnlineMeasValues([System.Runtime.InteropServices.In()] int LeakStatus, [System.Runtime.InteropServices.In()] int lPressure_daPa, [System.Runtime.InteropServices.In()] int lVolume_ml100, [System.Runtime.InteropServices.In()] int lTargetPressure);

        /// <summary>
        /// lNoOfCurves and vbFullUpdate follow the GUID string. UpdateTympCurve puts lCurveIndex in
        /// the same position, and the int types match, so the two calls look alike.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        void UpdateReflexCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID, [System.Runtime.InteropServices.In()] int lNoOfCurves, [System.Runtime.InteropServices.In()] bool vbFullUpdate);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        void UpdateTympCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID, [System.Runtime.InteropServices.In()] int lCurveIndex, [System.Runtime.InteropServices.In()] bool vbFullUpdate);

        /// <summary>
        /// The two DateTime arguments cross as OLE Automation DATE values, which carry no
        /// DateTime.Kind.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        void UpdateAUDCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] System.DateTime AudiogramDate, [System.Runtime.InteropServices.In()] System.DateTime AudiogramRefDate, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

        /// <summary>
        /// lTympCurveSel matches the single argument of SetTympCrvSelection by name and type, and
        /// the GUID string again comes last.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        void UpdateReflexTable([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveSelectorAddrsThisEar, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveSelectorAddrsOtherEar, [System.Runtime.InteropServices.In()] int lTympCurveSel, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveSelectorGUID);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        void DeleteCurrentCurve();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        void MeasurementState([System.Runtime.InteropServices.In()] int lTRunningState);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        void SetTympCrvSelection([System.Runtime.InteropServices.In()] int lTympCurveSel);

        /// <summary>
        /// TMOrigin is an int with the same name as the argument of the OnNewViewSettingsChange
        /// callback in _DGenericTMEvents.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        void SharedViewSettingsChanged([System.Runtime.InteropServices.In()] int TMOrigin);

        /// <summary>
        /// DeActivateView (4) and ActivateView (5) hold the lowest DispIds in the interface and
        /// take no arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void DeActivateView();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void ActivateView();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        void PropertiesChanged();

        /// <summary>
        /// The declared return type is void, so the answer comes back only through the out bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        void TranslateAccel([System.Runtime.InteropServices.In()] int pMsg, [System.Runtime.InteropServices.Out()] out bool pHandled);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        void SetToolStrip([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pToolStrip);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        void Back();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        void Forward();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        void ShowY();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        void ShowGB();

        /// <summary>
        /// AutoScale (46) is a method distinct from the IsAutoScaled property (51), which has its
        /// own DispId, getter and setter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        void AutoScale();

        /// <summary>
        /// A property with get and set uses one DispId for both, and Invoke tells reads from writes
        /// by its flags, not by the ID. The IUnknown marshaling applies separately to the returned
        /// value and to the incoming value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        object pUnkSettings {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            set;
        }

        /// <summary>
        /// ResponseCurvesShown, CurrentNumberOfCurves and CurrentResponseCurveIndex are read-write
        /// ints with the consecutive DispIds 47 to 49. The interface declares no range for the
        /// index relative to the count.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        int ResponseCurvesShown { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(48)]
        int CurrentNumberOfCurves { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(49)]
        int CurrentResponseCurveIndex { get; set; }

        /// <summary>
        /// TympComplexMode and IsAutoScaled are bools, which Invoke exchanges as VARIANT booleans.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        bool TympComplexMode { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(51)]
        bool IsAutoScaled { get; set; }
    }
}
