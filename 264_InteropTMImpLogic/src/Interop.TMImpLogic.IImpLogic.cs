/*
 * Declares the managed view of a COM component so .NET code can call it through a runtime-callable
 * wrapper. IImpLogic carries the calls, and the two structs and the enum describe data that
 * crosses the COM boundary. Each parameter's marshalling attributes fix how it travels: strings as
 * BSTRs, interface pointers as IUnknown, arrays as SAFEARRAYs, and loosely typed values as
 * VARIANTs. Layouts, method order and dispatch numbers here must match the type library exactly,
 * because nothing checks them at run time.
 */
namespace Interop.TMImpLogic
{
	using System.Runtime.InteropServices;
	using System;

	/// <summary>
	/// Sequential layout with Pack = 4 keeps the declared field order, and no field is aligned
	/// beyond 4 bytes, so reordering or retyping a field shifts every later offset.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	[Guid("BE72415D-B6EB-47FF-AC7F-1FCFB829A4EB")]
	public struct TMeasDataInfo
	{
		public HHImpDef.e_TestType eTestType;
		public uint CurveIndex;
		/// <summary>
		/// ComAliasName only records the type library's alias name; the field still marshals as its
		/// declared managed type.
		/// </summary>
		[ComAliasName("MSSCommon.TEarSelection")]
		public MSSCommon.TEarSelection EarSelection;
		[ComAliasName("Interop.TMImpLogic.TTestID")]
		public int TestID;
		public int Unsaved;
		/// <summary>
		/// Under Pack = 4, the int after this 16-bit field begins at the next 4-byte boundary, so
		/// padding may follow it.
		/// </summary>
		[ComAliasName("ODSImpDef.TReflexResult")]
		public short Result;
		public int AutoDetected;
	}

	/// <summary>
	/// ComImport with the dual flags makes early-bound calls go through the vtable in declaration
	/// order, so methods must not be reordered or inserted. DispIds serve only late-bound IDispatch
	/// callers; they skip numbers, and each must stay as the server defines it. Since PreserveSig
	/// is off, a failing HRESULT from any method surfaces as a COMException.
	/// </summary>
	[Guid("919258E7-852C-4A2A-B953-D33ADB897B8A")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[ComImport()]
	public interface IImpLogic
	{
		/// <summary>
		/// A bool in a COM interface method marshals as a VARIANT_BOOL by default, so useOnlyOtoAir
		/// crosses as -1 or 0.
		/// </summary>
		[DispId(1)]
		void CreatePhysComm([In, MarshalAs(UnmanagedType.BStr)] string bstrCOMport, [In, MarshalAs(UnmanagedType.BStr)] string bstrBluetoothAddress, [In()] bool useOnlyOtoAir);

		[DispId(2)]
		void LockAction();

		[DispId(3)]
		void InitAction([In, MarshalAs(UnmanagedType.IUnknown)] object ActionR, [In, MarshalAs(UnmanagedType.IUnknown)] object ActionL, [In, MarshalAs(UnmanagedType.IUnknown)] object Audiogram, [In] bool vbReadOnly);

		[DispId(4)]
		void NewAction([In, MarshalAs(UnmanagedType.IUnknown)] object ClientUnk, [In, MarshalAs(UnmanagedType.IUnknown)] object UserUnk, [In] bool vbLocalOnly);

		[DispId(5)]
		void PutFriendlyName([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		/// <summary>
		/// Both window handles cross as 32-bit integers (I4), and phWndTB is filled in by the
		/// callee.
		/// </summary>
		[DispId(6)]
		void UseToolbarHandle([In, ComAliasName("MSSCommon.t_TMOrderID"), MarshalAs(UnmanagedType.I4)] MSSCommon.t_TMOrderID TMOrderId, [ComAliasName("stdole.OLE_HANDLE"), MarshalAs(UnmanagedType.I4)] out int phWndTB, [In, ComAliasName("stdole.OLE_HANDLE"), MarshalAs(UnmanagedType.I4)] int hFrameWnd);

		[DispId(7)]
		void SaveAction([In, MarshalAs(UnmanagedType.IUnknown)] object ActionR, [In, MarshalAs(UnmanagedType.IUnknown)] object ActionL);

		[DispId(8)]
		void SetActiveEar([In, ComAliasName("MSSCommon.TEarSelection"), MarshalAs(UnmanagedType.I4)] MSSCommon.TEarSelection eEar);

		[DispId(9)]
		void SwitchTM([In, ComAliasName("MSSCommon.t_TMOrderID"), MarshalAs(UnmanagedType.I4)] MSSCommon.t_TMOrderID tmTestModality);

		[DispId(10)]
		void UnLockAction();

		[DispId(11)]
		void GetInterpreter([MarshalAs(UnmanagedType.IUnknown)] out object InterpreterIF);

		/// <summary>
		/// UnmanagedType.Struct on an object parameter means a VARIANT, and the VT_I4 SAFEARRAY
		/// arrives as a managed int array.
		/// </summary>
		[DispId(12)]
		void GetTmCLSIDs([MarshalAs(UnmanagedType.Struct)] out object TmCLSIDs, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)] out int[] ppTmOrderID);

		/// <summary>
		/// The ref VARIANT is passed by pointer, and the IUnknown SAFEARRAY is built from the
		/// managed array of interface objects.
		/// </summary>
		[DispId(13)]
		void PutTmClsidIF([In, MarshalAs(UnmanagedType.Struct)] ref object TmCLSIDs, [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] object[] TmIfs);

		[DispId(14)]
		void TestEvent([In] uint dwEventNo);

		[DispId(17)]
		void PutSettingsIF([In, MarshalAs(UnmanagedType.IUnknown)] object pSettingsIF);

		/// <summary>
		/// Each element of the returned SAFEARRAY is a VARIANT, converted to a boxed managed value
		/// in the object array.
		/// </summary>
		[DispId(18)]
		void GetTmMetaInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] out object[] ppTmMetaInfo);

		/// <summary>
		/// The BStr return becomes the method's [out, retval] parameter, and the string is freed
		/// after conversion.
		/// </summary>
		[DispId(19)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetFriendlyName();

		[DispId(20)]
		void PutModuleID([In] int ModuleID);

		[DispId(21)]
		void DeleteCurrentCurve();

		[DispId(23)]
		void IsAnyDirty(out bool pvbIsDirty);

		[DispId(24)]
		void IsDirty([In, ComAliasName("MSSCommon.TEarSelection"), MarshalAs(UnmanagedType.I4)] MSSCommon.TEarSelection EarSelection, out bool pvbIsDirty);

		/// <summary>
		/// All nine strings are separate BSTR out parameters, and each is converted and released
		/// independently.
		/// </summary>
		[DispId(25)]
		void GetDeviceSystemInfo([MarshalAs(UnmanagedType.BStr)] out string pbstrDevName, [MarshalAs(UnmanagedType.BStr)] out string pbstrSN, [MarshalAs(UnmanagedType.BStr)] out string pbstrVersion, [MarshalAs(UnmanagedType.BStr)] out string pbstrBuildTime, [MarshalAs(UnmanagedType.BStr)] out string pbstrInterfaceVersion, [MarshalAs(UnmanagedType.BStr)] out string pbstrHW_Version, [MarshalAs(UnmanagedType.BStr)] out string pbstrCPLD_Version, [MarshalAs(UnmanagedType.BStr)] out string pbstrBootloader_Version, [MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);

		[DispId(26)]
		void ConnectDevice(out bool pvbOwnerOfConnection);

		[DispId(27)]
		void DisconnectDevice(out bool pvbOwnerOfConnection);

		[DispId(28)]
		void GetSinglePageReport(out Guid pClassID);

		[DispId(29)]
		void PreparePrint([In, MarshalAs(UnmanagedType.IUnknown)] object pIUnknownTM, [In, MarshalAs(UnmanagedType.IUnknown)] object pIUnknownLocalSetting, [In, ComAliasName("MSSCommon.TEarSelection"), MarshalAs(UnmanagedType.I4)] MSSCommon.TEarSelection Ear, [MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);

		[DispId(30)]
		void InterpreterReleased([In, MarshalAs(UnmanagedType.IUnknown)] object InterpreterIF);

		/// <summary>
		/// DateTime marshals as an OLE DATE, and Gender crosses as a 32-bit integer.
		/// </summary>
		[DispId(31)]
		void SetClientInfo([In, MarshalAs(UnmanagedType.BStr)] string FirstName, [In, MarshalAs(UnmanagedType.BStr)]  string MiddleName, [In, MarshalAs(UnmanagedType.BStr)] string LastName, [In] DateTime BirthDate, [In, MarshalAs(UnmanagedType.I4)] MSSCommon.enumGender Gender);

		[DispId(32)]
		void GetClientInfo([MarshalAs(UnmanagedType.BStr)] out string pFirstName, [MarshalAs(UnmanagedType.BStr)] out string pMiddleName, [MarshalAs(UnmanagedType.BStr)] out string pLastName, out DateTime pBirthDate, [MarshalAs(UnmanagedType.I4)] out MSSCommon.enumGender pGender);

		[DispId(33)]
		void SetUserInfo([In, MarshalAs(UnmanagedType.BStr)] string Initials);

		[DispId(34)]
		void GetUserInfo([MarshalAs(UnmanagedType.BStr)] out string pInitials);

		[DispId(35)]
		void SwapEarData();

		[DispId(36)]
		void DlgResponse([In()] uint nIDResponse);

		/// <summary>
		/// The out VARIANT comes first in the signature, so the argument order must stay as
		/// declared even though inputs follow it.
		/// </summary>
		[DispId(37)]
		void GetDeviceActionList([MarshalAs(UnmanagedType.Struct)] out object pvSavedActionList, [In, MarshalAs(UnmanagedType.BStr)] string ActionInfoGUID, [In(), MarshalAs(UnmanagedType.I4)] TActionSelector ActionSelector);

		[DispId(38)]
		void UploadAction([In(), ComAliasName("MSSCommon.TActionID")] MSSCommon.TActionID ActionID, [In()] bool UploadPatientInfo);

		[DispId(39)]
		void DeleteAction([In(), ComAliasName("MSSCommon.TActionID")] MSSCommon.TActionID ActionID);

		[DispId(47)]
		void ShowDeviceDlg([In()] uint nIDPrompt, [In()] uint nType);

		[DispId(48)]
		void ObjectPrinted([In, MarshalAs(UnmanagedType.IUnknown)] object pPrintObject);

		[DispId(49)]
		void Reconnect();

		[DispId(50)]
		void GetCurrentActionID([ComAliasName("MSSCommon.TActionID")] out MSSCommon.TActionID pActionID);

		[DispId(51)]
		void SetDeviceActionID([In, ComAliasName("MSSCommon.TActionID")] MSSCommon.TActionID ActionID);

		/// <summary>
		/// [Out] adds nothing to an out parameter; the value is returned as an OLE DATE.
		/// </summary>
		[DispId(52)]
		void GetActionTimeStamp([Out] out DateTime pTimeStamp);

		[DispId(54)]
		void DeleteCurrentTest();

		[DispId(55)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string ExportXml([In(), MarshalAs(UnmanagedType.BStr)] string path);

		/// <summary>
		/// ScanTime is a plain 32-bit integer, and its unit is defined by the server.
		/// </summary>
		[DispId(70)]
		void DeviceScan([In, MarshalAs(UnmanagedType.BStr)] string Name, [In] HHImpDef.e_MatchType Match, [In] HHImpDef.e_ScanAction ScanAction, [In] int ScanTime, [In] bool FullBluetoothScan, [In] bool useOnlyOtoAir);

		[DispId(71)]
		void AbortDeviceScan();

		[DispId(72)]
		void GetAction([In, MarshalAs(UnmanagedType.IUnknown)] object ActionR, [In, MarshalAs(UnmanagedType.IUnknown)] object ActionL);

		[DispId(73)]
		void SetSaved();

		[DispId(74)]
		void SetActivePlugin([In] bool bActive);

		[DispId(75)]
		void SetRelatedAudiogram([In, MarshalAs(UnmanagedType.IUnknown)] object RelatedAudiogram);

		[DispId(76)]
		void RequestNewActionInPlatform();
	}

	/// <summary>
	/// Members take implicit values 0 through 4 and cross as I4 in GetDeviceActionList, so
	/// inserting or reordering members changes the numbers the server receives.
	/// </summary>
	public enum TActionSelector
	{
		eas_All,
		eas_NonPrinted,
		eas_NonSaved,
		eas_NonSavedOrNonPrinted,
		eas_NonSavedAndNonPrinted
	}

	/// <summary>
	/// Four BSTR fields make this a sequence of string pointers, and field order fixes each
	/// pointer's offset.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TDeviceInfo
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string bstrSN;
		[MarshalAs(UnmanagedType.BStr)]
		public string bstrFriendlyName;
		[MarshalAs(UnmanagedType.BStr)]
		public string bstrPort;
		[MarshalAs(UnmanagedType.BStr)]
		public string bstrDeviceAddress;
	}
}
