/*
 * Exposes a native COM coclass to .NET. The ComImport attribute and the Guid let `new
 * CImpLogicClass()` create the native object from that CLSID. Every member is an extern
 * InternalCall stub that the runtime sends to the matching slot of the COM interface, so no
 * managed logic runs in this class. The MarshalAs attributes set how each argument is converted:
 * strings travel as BSTR, objects as IUnknown pointers or VARIANTs, and arrays as SAFEARRAYs. With
 * ClassInterfaceType.None no class interface is generated, so callers reach these methods through
 * IImpLogic or CImpLogic, and reach events through _IImpLogicEvents_Event, which
 * ComSourceInterfaces ties to the native source interface.
 */
namespace Interop.TMImpLogic
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("ECE589E7-7BED-4AE9-954A-D3ABEB443BED")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(("Interop.TMImpLogic._IImpLogicEvents\0\0"))]
    public partial class CImpLogicClass : IImpLogic, CImpLogic, _IImpLogicEvents_Event
    {

        /// <summary>
        /// Sends two BSTRs and a bool. In COM interop a bool with no MarshalAs is sent as
        /// VARIANT_BOOL, so true arrives as -1. DispId 1 is the dispatch id that late-bound callers
        /// use for this member. A failing HRESULT from the native side is raised as an exception,
        /// because none of these methods uses PreserveSig.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void CreatePhysComm([In, MarshalAs(UnmanagedType.BStr)] string bstrCOMport, [In, MarshalAs(UnmanagedType.BStr)] string bstrBluetoothAddress, [In] bool useOnlyOtoAir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void LockAction();
        /// <summary>
        /// Each object parameter is passed as its IUnknown pointer. A managed object gets a
        /// COM-callable wrapper, and null is passed as a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void InitAction([In, MarshalAs(UnmanagedType.IUnknown)] object ActionR, [In, MarshalAs(UnmanagedType.IUnknown)] object ActionL, [In, MarshalAs(UnmanagedType.IUnknown)] object Audiogram, [In] bool vbReadOnly);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void NewAction([In, MarshalAs(UnmanagedType.IUnknown)] object ClientUnk, [In, MarshalAs(UnmanagedType.IUnknown)] object UserUnk, [In] bool vbLocalOnly);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void PutFriendlyName([In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        /// <summary>
        /// The enum travels as its underlying integer. OLE_HANDLE is carried as a 32-bit int in
        /// both directions: the out value phWndTB is written by the native side, and hFrameWnd is
        /// read by it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void UseToolbarHandle([In, ComAliasName("MSSCommon.t_TMOrderID")] MSSCommon.t_TMOrderID TMOrderId, [ComAliasName("stdole.OLE_HANDLE")] out int phWndTB, [In, ComAliasName("stdole.OLE_HANDLE")] int hFrameWnd);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void SaveAction([In, MarshalAs(UnmanagedType.IUnknown)] object ActionR, [In, MarshalAs(UnmanagedType.IUnknown)] object ActionL);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void SetActiveEar([In, ComAliasName("MSSCommon.TEarSelection")] MSSCommon.TEarSelection eEar);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void SwitchTM([In, ComAliasName("MSSCommon.t_TMOrderID")] MSSCommon.t_TMOrderID tmTestModality);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void UnLockAction();
        /// <summary>
        /// The interface pointer that comes back is wrapped in a runtime callable wrapper, which
        /// then owns the COM reference count for the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void GetInterpreter([MarshalAs(UnmanagedType.IUnknown)] out object InterpreterIF);
        /// <summary>
        /// The first out value is a VARIANT, which is converted to whatever managed type its
        /// variant tag selects. For example, VT_BSTR becomes a string. The second out value is a
        /// SAFEARRAY of VT_I4, which arrives as an int[] with one element per 32-bit entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void GetTmCLSIDs([MarshalAs(UnmanagedType.Struct)] out object TmCLSIDs, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_I4)] out int[] ppTmOrderID);
        /// <summary>
        /// TmCLSIDs is passed as a VARIANT by reference but marked In, so changes made on the
        /// native side are not copied back. TmIfs becomes a SAFEARRAY of VT_UNKNOWN, so each
        /// element must be an object the runtime can expose as IUnknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void PutTmClsidIF([In, MarshalAs(UnmanagedType.Struct)] ref object TmCLSIDs, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] object[] TmIfs);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void TestEvent([In] uint dwEventNo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void PutSettingsIF([In, MarshalAs(UnmanagedType.IUnknown)] object pSettingsIF);
        /// <summary>
        /// The SAFEARRAY of VARIANT comes back as object[], and each element is converted on its
        /// own according to its variant tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void GetTmMetaInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_VARIANT)] out object[] ppTmMetaInfo);
        /// <summary>
        /// The returned BSTR is copied into a managed string, and the runtime frees the native BSTR
        /// afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetFriendlyName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void PutModuleID([In] int ModuleID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void DeleteCurrentCurve();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(23)]
        public virtual extern void IsAnyDirty(out bool pvbIsDirty);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern void IsDirty([In, ComAliasName("MSSCommon.TEarSelection")] MSSCommon.TEarSelection EarSelection, out bool pvbIsDirty);
        /// <summary>
        /// DispId 0x19 is 25 and follows 24 above; later ids mix hex and decimal forms of the same
        /// integers. All nine out strings are BSTRs that become managed strings after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x19)]
        public virtual extern void GetDeviceSystemInfo([MarshalAs(UnmanagedType.BStr)] out string pbstrDevName, [MarshalAs(UnmanagedType.BStr)] out string pbstrSN, [MarshalAs(UnmanagedType.BStr)] out string pbstrVersion, [MarshalAs(UnmanagedType.BStr)] out string pbstrBuildTime, [MarshalAs(UnmanagedType.BStr)] out string pbstrInterfaceVersion, [MarshalAs(UnmanagedType.BStr)] out string pbstrHW_Version, [MarshalAs(UnmanagedType.BStr)] out string pbstrCPLD_Version, [MarshalAs(UnmanagedType.BStr)] out string pbstrBootloader_Version, [MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);
        /// <summary>
        /// The out bool comes back from a VARIANT_BOOL. Any nonzero value reads as true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(26)]
        public virtual extern void ConnectDevice(out bool pvbOwnerOfConnection);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1b)]
        public virtual extern void DisconnectDevice(out bool pvbOwnerOfConnection);
        /// <summary>
        /// The out value is a GUID structure, copied straight into a System.Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1c)]
        public virtual extern void GetSinglePageReport(out Guid pClassID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1d)]
        public virtual extern void PreparePrint([In, MarshalAs(UnmanagedType.IUnknown)] object pIUnknownTM, [In, MarshalAs(UnmanagedType.IUnknown)] object pIUnknownLocalSetting, [In, ComAliasName("MSSCommon.TEarSelection")] MSSCommon.TEarSelection Ear, [MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1e)]
        public virtual extern void InterpreterReleased([In, MarshalAs(UnmanagedType.IUnknown)] object InterpreterIF);
        /// <summary>
        /// A DateTime is marshalled as an OLE Automation DATE, a double that counts days from 30
        /// December 1899. Values outside the range that DATE supports cannot be converted. The
        /// gender enum is passed as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1f)]
        public virtual extern void SetClientInfo([In, MarshalAs(UnmanagedType.BStr)] string FirstName, [In, MarshalAs(UnmanagedType.BStr)] string MiddleName, [In, MarshalAs(UnmanagedType.BStr)] string LastName, [In] DateTime BirthDate, [In] MSSCommon.enumGender Gender);
        /// <summary>
        /// This mirrors SetClientInfo. The DATE that comes back is turned into a DateTime, and each
        /// BSTR becomes a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x20)]
        public virtual extern void GetClientInfo([MarshalAs(UnmanagedType.BStr)] out string pFirstName, [MarshalAs(UnmanagedType.BStr)] out string pMiddleName, [MarshalAs(UnmanagedType.BStr)] out string pLastName, out DateTime pBirthDate, out MSSCommon.enumGender pGender);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x21)]
        public virtual extern void SetUserInfo([In, MarshalAs(UnmanagedType.BStr)] string Initials);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x22)]
        public virtual extern void GetUserInfo([MarshalAs(UnmanagedType.BStr)] out string pInitials);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x23)]
        public virtual extern void SwapEarData();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x24)]
        public virtual extern void DlgResponse([In] uint nIDResponse);
        /// <summary>
        /// The out list arrives as a VARIANT converted to a managed object. ActionSelector is an
        /// enum passed by value as its integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x25)]
        public virtual extern void GetDeviceActionList([MarshalAs(UnmanagedType.Struct)] out object pvSavedActionList, [In, MarshalAs(UnmanagedType.BStr)] string ActionInfoGUID, [In] TActionSelector ActionSelector);
        /// <summary>
        /// TActionID is passed by value with the layout that MSSCommon gives it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x26)]
        public virtual extern void UploadAction([In, ComAliasName("MSSCommon.TActionID")] MSSCommon.TActionID ActionID, [In] bool UploadPatientInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x27)]
        public virtual extern void DeleteAction([In, ComAliasName("MSSCommon.TActionID")] MSSCommon.TActionID ActionID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x2f)]
        public virtual extern void ShowDeviceDlg([In] uint nIDPrompt, [In] uint nType);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x30)]
        public virtual extern void ObjectPrinted([In, MarshalAs(UnmanagedType.IUnknown)] object pPrintObject);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x31)]
        public virtual extern void Reconnect();
        /// <summary>
        /// DispId(50) is written in decimal. It equals 0x32, which places it between 0x31 above and
        /// 0x33 below.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(50)]
        public virtual extern void GetCurrentActionID([ComAliasName("MSSCommon.TActionID")] out MSSCommon.TActionID pActionID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x33)]
        public virtual extern void SetDeviceActionID([In, ComAliasName("MSSCommon.TActionID")] MSSCommon.TActionID ActionID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x34)]
        public virtual extern void GetActionTimeStamp(out DateTime pTimeStamp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x36)]
        public virtual extern void DeleteCurrentTest();
        /// <summary>
        /// The path goes in as a BSTR, and the returned BSTR is copied into a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x37)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ExportXml([In, MarshalAs(UnmanagedType.BStr)] string path);
        /// <summary>
        /// DispId 70 is 0x46, directly before 0x47 on AbortDeviceScan. The two e_MatchType and
        /// e_ScanAction values travel as integers, ScanTime as a 32-bit int, and both flags as
        /// VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(70)]
        public virtual extern void DeviceScan([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] HHImpDef.e_MatchType Match, [In] HHImpDef.e_ScanAction ScanAction, [In] int ScanTime, [In] bool FullBluetoothScan, [In] bool useOnlyOtoAir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x47)]
        public virtual extern void AbortDeviceScan();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x48)]
        public virtual extern void GetAction([In, MarshalAs(UnmanagedType.IUnknown)] object ActionR, [In, MarshalAs(UnmanagedType.IUnknown)] object ActionL);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x49)]
        public virtual extern void SetSaved();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x4a)]
        public virtual extern void SetActivePlugin([In] bool bActive);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x4b)]
        public virtual extern void SetRelatedAudiogram([In, MarshalAs(UnmanagedType.IUnknown)] object RelatedAudiogram);
        /// <summary>
        /// Its DispId of 0x4c, which is 76, is the highest one used in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x4c)]
        public virtual extern void RequestNewActionInPlatform();
    }
}
