/*
 * Declares a creatable COM class through which managed code drives an unmanaged view component.
 * Every method and property is extern, so each call goes through the runtime to the COM object
 * named by the class Guid, and the class holds no fields of its own. It carries the same members
 * with the same DispIds as _DGenericTM and adds UpdateToolStrip for IUpdateToolStrip. It names
 * _DGenericTMEvents as its event source, so callbacks come back through that interface. Curve data
 * travels in VARIANTs passed by reference with a GUID string beside them, while handles and
 * selectors travel as plain ints.
 */
namespace TMImpTympViewLib {
    
    
    /// <summary>
    /// TypeLibType 34 combines FCanCreate (2) and FControl (32). ComImport with the Guid makes new
    /// instances come from COM by that CLSID rather than from managed code. The source-interface
    /// string ends in two null characters because ComSourceInterfaces reads a null-separated list,
    /// and this list holds one name. ClassInterfaceType.None means no class interface is generated,
    /// so callers reach the members only through the listed interfaces.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("99E14A5A-CDD1-4644-800D-D2506424E95C")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(34)))]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("TMImpTympViewLib._DGenericTMEvents\0\0")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class TMImpTympViewClass : _DGenericTM, TMImpTympView, _DGenericTMEvents_Event, IUpdateToolStrip {

        /// <summary>
        /// None of the members below has a managed body: extern with InternalCall hands each call
        /// to the runtime, which forwards it to the COM object. Every DispId on this class equals
        /// the one on the same member of _DGenericTM, and the two must stay equal. hToolbar is
        /// in/out, so the caller's variable may hold a different handle after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern void UseToolbarHandle([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")] ref int hToolbar, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_HANDLE")] int hFrameWnd);

        /// <summary>
        /// lEar is a plain int, and nothing on the managed side limits which values reach the COM
        /// object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern void SetActiveEar([System.Runtime.InteropServices.In()] int lEar);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        public virtual extern void SetDataEditable([System.Runtime.InteropServices.In()] bool vbEditable);

        /// <summary>
        /// The return type is void, so the metadata comes back only through pvarMeta: the in/out
        /// VARIANT lets the COM object replace whatever the caller put in it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        public virtual extern void GetMetaInfo([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarMeta);

        /// <summary>
        /// The curve VARIANT is in/out, so the caller's object may have been replaced after the
        /// call; the GUID string travels as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        public virtual extern void UpdateETFPCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID, [System.Runtime.InteropServices.In()] bool vbFullUpdate);

        /// <summary>
        /// All four values are passed by value and nothing comes back, so the call is one-way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        public virtual extern void SetOnlineMeasValues([System.Runtime.InteropServices.In()] int LeakStatus, [System.Runtime.InteropServices.In()] int lPressure_daPa, [System.Runtime.InteropServices.In()] int lVolume_ml100, [System.Runtime.InteropServices.In()] int lTargetPressure);

        /// <summary>
        /// Has the same argument pattern as UpdateETFPCurve, with lNoOfCurves inserted before
        /// vbFullUpdate. Dispatch arguments are positional, so this order cannot change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        public virtual extern void UpdateReflexCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID, [System.Runtime.InteropServices.In()] int lNoOfCurves, [System.Runtime.InteropServices.In()] bool vbFullUpdate);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        public virtual extern void UpdateTympCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID, [System.Runtime.InteropServices.In()] int lCurveIndex, [System.Runtime.InteropServices.In()] bool vbFullUpdate);

        /// <summary>
        /// Unlike the other Update methods, this one takes the GUID string last. It comes after two
        /// DateTime values, which are marshaled as OLE Automation DATE values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        public virtual extern void UpdateAUDCurve([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveStructAddrs, [System.Runtime.InteropServices.In()] System.DateTime AudiogramDate, [System.Runtime.InteropServices.In()] System.DateTime AudiogramRefDate, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveStructGUID);

        /// <summary>
        /// Only the this-ear VARIANT carries [Out]. The other-ear VARIANT is [In] only, so changes
        /// the COM object makes to it are not copied back to the caller's variable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        public virtual extern void UpdateReflexTable([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveSelectorAddrsThisEar, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object varCurveSelectorAddrsOtherEar, [System.Runtime.InteropServices.In()] int lTympCurveSel, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrCurveSelectorGUID);

        /// <summary>
        /// Takes no argument, so the COM object's own state decides which curve is affected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        public virtual extern void DeleteCurrentCurve();

        /// <summary>
        /// Takes an int, not a TRunningState, so an enum value needs an explicit cast to be passed
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern void MeasurementState([System.Runtime.InteropServices.In()] int lTRunningState);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        public virtual extern void SetTympCrvSelection([System.Runtime.InteropServices.In()] int lTympCurveSel);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern void SharedViewSettingsChanged([System.Runtime.InteropServices.In()] int TMOrigin);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern void DeActivateView();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        public virtual extern void ActivateView();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        public virtual extern void PropertiesChanged();

        /// <summary>
        /// pMsg arrives as an int, and pHandled is an out parameter, so the caller's bool is
        /// assigned when the call returns normally.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        public virtual extern void TranslateAccel([System.Runtime.InteropServices.In()] int pMsg, [System.Runtime.InteropServices.Out()] out bool pHandled);

        /// <summary>
        /// The tool strip is passed as a bare IUnknown, so any COM-visible object can be supplied;
        /// its type is not checked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        public virtual extern void SetToolStrip([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pToolStrip);

        /// <summary>
        /// Back, Forward, ShowY, ShowGB and AutoScale take no arguments and hold the consecutive
        /// DispIds 42 to 46, so each one triggers an action inside the COM object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        public virtual extern void Back();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        public virtual extern void Forward();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        public virtual extern void ShowY();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        public virtual extern void ShowGB();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        public virtual extern void AutoScale();

        /// <summary>
        /// Unlike every other member, this method has no DispIdAttribute and is not part of
        /// _DGenericTM.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UpdateToolStrip([System.Runtime.InteropServices.In()] ODSImpDef.TTympCurveSelector selectedCurves, [System.Runtime.InteropServices.In()] bool vbForceDisable);

        /// <summary>
        /// Both accessors marshal the value as IUnknown, so any COM object can be stored, and a
        /// read returns it as an untyped object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        public virtual extern object pUnkSettings {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            get;
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
            set;
        }

        /// <summary>
        /// Each property read or write below is a separate call into the COM object, and the getter
        /// and setter share one DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        public virtual extern int ResponseCurvesShown { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(48)]
        public virtual extern int CurrentNumberOfCurves { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(49)]
        public virtual extern int CurrentResponseCurveIndex { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(50)]
        public virtual extern bool TympComplexMode { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(51)]
        public virtual extern bool IsAutoScaled { get; set; }
    }
}
