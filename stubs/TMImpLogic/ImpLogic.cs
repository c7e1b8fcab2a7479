// Stand-in for the native immittance logic (the TMImpLogic COM server behind Interop.TMImpLogic's CImpLogic): a plain device stand-in with the demo port only.
namespace TMImpLogic
{
    using System;
    using Interop.TMImpLogic;
    using MSSCommon;

    /// <summary>
    /// Keeps what the plug-in hands it (port, ear, test modality, client and user, action state) and answers
    /// with the logic's events: the demo port connects (OnDeviceConnected2), ear and test modality changes
    /// are reported back. No real device is reachable from here.
    /// </summary>
    public class ImpLogic : CImpLogic
    {
        public const string DemoPort = "DEMO";

        private string port;
        private bool connected;
        private bool dirty;
        private bool readOnly;
        private bool activePlugin;
        private TEarSelection ear;
        private t_TMOrderID testModality;
        private string friendlyName = "OTOflex";
        private int moduleId;
        private object settings;
        private string clientFirstName;
        private string clientMiddleName;
        private string clientLastName;
        private DateTime clientBirthDate;
        private enumGender clientGender;
        private string userInitials;
        private DateTime actionTimeStamp = DateTime.Now;
        private TActionID actionId;

        public event _IImpLogicEvents_OnSwitchTMEventHandler OnSwitchTM;
        public event _IImpLogicEvents_OnEarSelectEventHandler OnEarSelect;
        public event _IImpLogicEvents_OnRequestNewActionEventHandler OnRequestNewAction;
        public event _IImpLogicEvents_OnErrorEventHandler OnError;
        public event _IImpLogicEvents_OnMeasurementOngoingEventHandler OnMeasurementOngoing;
        public event _IImpLogicEvents_OnDeviceConnectedEventHandler OnDeviceConnected;
        public event _IImpLogicEvents_OnShowDlgEventHandler OnShowDlg;
        public event _IImpLogicEvents_OnDlgResponseEventHandler OnDlgResponse;
        public event _IImpLogicEvents_OnBatteryStatusChangedEventHandler OnBatteryStatusChanged;
        public event _IImpLogicEvents_OnSetActionReadOnlyEventHandler OnSetActionReadOnly;
        public event _IImpLogicEvents_OnShowInfoEventHandler OnShowInfo;
        public event _IImpLogicEvents_OnRequestActionSyncEventHandler OnRequestActionSync;
        public event _IImpLogicEvents_OnPrintReportRequestedEventHandler OnPrintReportRequested;
        public event _IImpLogicEvents_OnDeviceFoundEventHandler OnDeviceFound;
        public event _IImpLogicEvents_OnDeviceConnected2EventHandler OnDeviceConnected2;
        public event _IImpLogicEvents_OnRequestActionSync2EventHandler OnRequestActionSync2;
        public event _IImpLogicEvents_OnDataChangedEventHandler OnDataChanged;
        public event _IImpLogicEvents_OnMeasSettingsChangedEventHandler OnMeasSettingsChanged;

        public void CreatePhysComm(string bstrCOMport, string bstrBluetoothAddress, bool useOnlyOtoAir)
        {
            // Only the demo port has a device behind it here; any other port stays unconnected.
            this.port = bstrCOMport;
            if (string.Equals(bstrCOMport, DemoPort, StringComparison.OrdinalIgnoreCase))
            {
                SetConnected(true);
            }
        }
        public void LockAction()
        {
            // Nothing to do without the native logic.
        }
        public void InitAction(object ActionR, object ActionL, object Audiogram, bool vbReadOnly)
        {
            this.readOnly = vbReadOnly;
            this.dirty = false;
        }
        public void NewAction(object ClientUnk, object UserUnk, bool vbLocalOnly)
        {
            // A new action starts clean: nothing measured, nothing to save.
            this.dirty = false;
            this.readOnly = false;
            this.actionTimeStamp = DateTime.Now;
            RaiseDataChanged(false);
        }
        public void PutFriendlyName(string bstrName)
        {
            this.friendlyName = bstrName;
        }
        public void UseToolbarHandle(MSSCommon.t_TMOrderID TMOrderId, out int phWndTB, int hFrameWnd)
        {
            phWndTB = default(int);
        }
        public void SaveAction(object ActionR, object ActionL)
        {
            // Nothing to do without the native logic.
        }
        public void SetActiveEar(MSSCommon.TEarSelection eEar)
        {
            this.ear = eEar;
            if (OnEarSelect != null)
            {
                OnEarSelect(eEar);
            }
        }
        public void SwitchTM(MSSCommon.t_TMOrderID tmTestModality)
        {
            this.testModality = tmTestModality;
            if (OnSwitchTM != null)
            {
                OnSwitchTM(tmTestModality);
            }
        }
        public void UnLockAction()
        {
            // Nothing to do without the native logic.
        }
        public void GetInterpreter(out object InterpreterIF)
        {
            InterpreterIF = default(object);
        }
        public void GetTmCLSIDs(out object TmCLSIDs, out int[] ppTmOrderID)
        {
            TmCLSIDs = default(object);
            ppTmOrderID = default(int[]);
        }
        public void PutTmClsidIF(ref object TmCLSIDs, object[] TmIfs)
        {
            // Nothing to do without the native logic.
        }
        public void TestEvent(uint dwEventNo)
        {
            // Fires the logic event with that dispatch id (those without arguments or with a plain flag).
            switch (dwEventNo)
            {
                case 13:
                    if (OnPrintReportRequested != null) OnPrintReportRequested();
                    break;
                case 17:
                    RaiseDataChanged(false);
                    break;
                case 18:
                    if (OnMeasSettingsChanged != null) OnMeasSettingsChanged();
                    break;
            }
        }
        public void PutSettingsIF(object pSettingsIF)
        {
            this.settings = pSettingsIF;
        }
        public void GetTmMetaInfo(out object[] ppTmMetaInfo)
        {
            ppTmMetaInfo = default(object[]);
        }
        public string GetFriendlyName()
        {
            return this.friendlyName;
        }
        public void PutModuleID(int ModuleID)
        {
            this.moduleId = ModuleID;
        }
        public void DeleteCurrentCurve()
        {
            MarkChanged();
        }
        public void IsAnyDirty(out bool pvbIsDirty)
        {
            pvbIsDirty = this.dirty;
        }
        public void IsDirty(MSSCommon.TEarSelection EarSelection, out bool pvbIsDirty)
        {
            pvbIsDirty = this.dirty;
        }
        public void GetDeviceSystemInfo(out string pbstrDevName, out string pbstrSN, out string pbstrVersion, out string pbstrBuildTime, out string pbstrInterfaceVersion, out string pbstrHW_Version, out string pbstrCPLD_Version, out string pbstrBootloader_Version, out string pbstrDescription)
        {
            pbstrDevName = default(string);
            pbstrSN = default(string);
            pbstrVersion = default(string);
            pbstrBuildTime = default(string);
            pbstrInterfaceVersion = default(string);
            pbstrHW_Version = default(string);
            pbstrCPLD_Version = default(string);
            pbstrBootloader_Version = default(string);
            pbstrDescription = default(string);
        }
        public void ConnectDevice(out bool pvbOwnerOfConnection)
        {
            pvbOwnerOfConnection = true;
            if (string.Equals(this.port, DemoPort, StringComparison.OrdinalIgnoreCase))
            {
                SetConnected(true);
            }
        }
        public void DisconnectDevice(out bool pvbOwnerOfConnection)
        {
            pvbOwnerOfConnection = this.connected;
            SetConnected(false);
        }
        public void GetSinglePageReport(out Guid pClassID)
        {
            pClassID = default(Guid);
        }
        public void PreparePrint(object pIUnknownTM, object pIUnknownLocalSetting, MSSCommon.TEarSelection Ear, out string pbstrDescription)
        {
            pbstrDescription = default(string);
        }
        public void InterpreterReleased(object InterpreterIF)
        {
            // Nothing to do without the native logic.
        }
        public void SetClientInfo(string FirstName, string MiddleName, string LastName, DateTime BirthDate, MSSCommon.enumGender Gender)
        {
            this.clientFirstName = FirstName;
            this.clientMiddleName = MiddleName;
            this.clientLastName = LastName;
            this.clientBirthDate = BirthDate;
            this.clientGender = Gender;
        }
        public void GetClientInfo(out string pFirstName, out string pMiddleName, out string pLastName, out DateTime pBirthDate, out MSSCommon.enumGender pGender)
        {
            pFirstName = this.clientFirstName;
            pMiddleName = this.clientMiddleName;
            pLastName = this.clientLastName;
            pBirthDate = this.clientBirthDate;
            pGender = this.clientGender;
        }
        public void SetUserInfo(string Initials)
        {
            this.userInitials = Initials;
        }
        public void GetUserInfo(out string pInitials)
        {
            pInitials = this.userInitials;
        }
        public void SwapEarData()
        {
            MarkChanged();
        }
        public void DlgResponse(uint nIDResponse)
        {
            // Nothing to do without the native logic.
        }
        public void GetDeviceActionList(out object pvSavedActionList, string ActionInfoGUID, TActionSelector ActionSelector)
        {
            pvSavedActionList = default(object);
        }
        public void UploadAction(MSSCommon.TActionID ActionID, bool UploadPatientInfo)
        {
            // Nothing to do without the native logic.
        }
        public void DeleteAction(MSSCommon.TActionID ActionID)
        {
            // Nothing to do without the native logic.
        }
        public void ShowDeviceDlg(uint nIDPrompt, uint nType)
        {
            // Nothing to do without the native logic.
        }
        public void ObjectPrinted(object pPrintObject)
        {
            // Nothing to do without the native logic.
        }
        public void Reconnect()
        {
            if (string.Equals(this.port, DemoPort, StringComparison.OrdinalIgnoreCase))
            {
                SetConnected(true);
            }
        }
        public void GetCurrentActionID(out MSSCommon.TActionID pActionID)
        {
            pActionID = this.actionId;
        }
        public void SetDeviceActionID(MSSCommon.TActionID ActionID)
        {
            this.actionId = ActionID;
        }
        public void GetActionTimeStamp(out DateTime pTimeStamp)
        {
            pTimeStamp = this.actionTimeStamp;
        }
        public void DeleteCurrentTest()
        {
            MarkChanged();
        }
        public string ExportXml(string path)
        {
            return null;
        }
        public void DeviceScan(string Name, HHImpDef.e_MatchType Match, HHImpDef.e_ScanAction ScanAction, int ScanTime, bool FullBluetoothScan, bool useOnlyOtoAir)
        {
            // Nothing to do without the native logic.
        }
        public void AbortDeviceScan()
        {
            // Nothing to do without the native logic.
        }
        public void GetAction(object ActionR, object ActionL)
        {
            // Nothing to do without the native logic.
        }
        public void SetSaved()
        {
            this.dirty = false;
        }
        public void SetActivePlugin(bool bActive)
        {
            this.activePlugin = bActive;
        }
        public void SetRelatedAudiogram(object RelatedAudiogram)
        {
            // Nothing to do without the native logic.
        }
        public void RequestNewActionInPlatform()
        {
            bool granted = true;
            if (OnRequestNewAction != null)
            {
                OnRequestNewAction(ref granted, 0, false);
            }
        }

        private void SetConnected(bool value)
        {
            this.connected = value;
            if (OnDeviceConnected2 != null)
            {
                OnDeviceConnected2(value, value, value && !this.readOnly, value ? DemoPort : string.Empty, this.friendlyName, this.port ?? string.Empty, string.Empty);
            }
        }

        private void MarkChanged()
        {
            this.dirty = true;
            RaiseDataChanged(false);
        }

        private void RaiseDataChanged(bool onlyMeasSettings)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(onlyMeasSettings);
            }
        }
    }
}
