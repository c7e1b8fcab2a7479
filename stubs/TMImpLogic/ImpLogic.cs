// Stand-in for the native immittance logic (the TMImpLogic COM server behind Interop.TMImpLogic's CImpLogic): a plain device stand-in with the demo port only.
namespace TMImpLogic
{
    using System;
    using System.IO;
    using System.Linq;
    using BriteMex.Data.Impedance100;
    using IxbeVel.Immittance.DemoDevices;
    using Interop.TMImpLogic;
    using MSSCommon;
    using NorsaVel.BinarySerializer;
    using XPort = BriteMex.Data.Impedance100_2_XPort;

    /// <summary>
    /// Keeps what the plug-in hands it (port, ear, test modality, client and user, action state) and answers
    /// with the logic's events: the demo port connects (OnDeviceConnected2), ear and test modality changes
    /// are reported back. No real device is reachable from here. Each ear's session is kept as the logic keeps it,
    /// the binary Noah record (format 100.2) the plug-in hands in and reads back; the demo device's test results
    /// (a tympanogram and a reflex threshold of the active ear) are put into it when they are fetched.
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
        private byte[] recordL;
        private byte[] recordR;
        private DateTime actionGroup;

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
            // An ear handed in as null keeps its session.
            this.readOnly = vbReadOnly;
            this.dirty = false;
            if (ActionL != null)
            {
                this.recordL = (byte[])((ModuleServer.IAction)ActionL).PublicData;
                this.actionGroup = ((ModuleServer.IAction)ActionL).ActionGroup;
            }
            if (ActionR != null)
            {
                this.recordR = (byte[])((ModuleServer.IAction)ActionR).PublicData;
                this.actionGroup = ((ModuleServer.IAction)ActionR).ActionGroup;
            }
        }
        public void NewAction(object ClientUnk, object UserUnk, bool vbLocalOnly)
        {
            // A new action starts clean: nothing measured, nothing to save.
            this.dirty = false;
            this.readOnly = false;
            this.actionTimeStamp = DateTime.Now;
            this.recordL = null;
            this.recordR = null;
            this.actionGroup = this.actionTimeStamp;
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
            byte[] left = this.recordL;
            this.recordL = this.recordR;
            this.recordR = left;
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
        /// <summary>
        /// Fetches the test results of the demo device: a tympanogram and a reflex threshold of the active ear,
        /// reported as a measurement that runs and ends. Only the demo port has a device with results.
        /// </summary>
        public void UploadAction(MSSCommon.TActionID ActionID, bool UploadPatientInfo)
        {
            if (!this.connected || !string.Equals(this.port, DemoPort, StringComparison.OrdinalIgnoreCase)
                || (this.ear != TEarSelection.TE_LEFT && this.ear != TEarSelection.TE_RIGHT))
            {
                return;
            }
            if (OnMeasurementOngoing != null) OnMeasurementOngoing(true);
            XPort.TImpedanceSession session = Session(this.ear == TEarSelection.TE_LEFT ? this.recordL : this.recordR);
            DateTime now = DateTime.Now;
            int tymp = session.TympTest.Count;
            if (tymp < session.TympTest.Capacity)
            {
                DemoTymp(session.TympTest[tymp], now);
                session.TympTest[tymp].MeasInfo.TestID = tymp + 1;
            }
            int reflex = session.ReflexTest.Count;
            DemoReflexThreshold(session.ReflexTest[reflex], now);
            session.ReflexTest[reflex].MeasInfo.TestID = reflex + 1;
            if (this.ear == TEarSelection.TE_LEFT) this.recordL = Record(session); else this.recordR = Record(session);
            this.dirty = true;
            if (OnMeasurementOngoing != null) OnMeasurementOngoing(false);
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
        /// <summary>Hands out each ear's session (an empty one for an ear without data).</summary>
        public void GetAction(object ActionR, object ActionL)
        {
            PutRecord((ModuleServer.IAction)ActionL, this.recordL);
            PutRecord((ModuleServer.IAction)ActionR, this.recordR);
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

        private void PutRecord(ModuleServer.IAction action, byte[] record)
        {
            action.PublicData = record ?? Record(new XPort.TImpedanceSession());
            action.DataType.Format = 100;
            action.DataType.FormatExt = 2;
            action.ActionGroup = this.actionGroup;
        }

        /// <summary>The session of a record (a new one for none).</summary>
        private static XPort.TImpedanceSession Session(byte[] record)
        {
            XPort.TImpedanceSession session = new XPort.TImpedanceSession();
            if (record != null)
            {
                XPort.TImpedanceSession.FromNoah(session, (BriteMex.Data.Impedance100_2.TImpedanceSession)new BinarySerializerBase().Deserialize(new MemoryStream(record), typeof(BriteMex.Data.Impedance100_2.TImpedanceSession)));
            }
            return session;
        }

        /// <summary>The binary Noah record (format 100.2) of a session.</summary>
        private static byte[] Record(XPort.TImpedanceSession session)
        {
            BriteMex.Data.Impedance100_2.TImpedanceSession noah = new BriteMex.Data.Impedance100_2.TImpedanceSession();
            XPort.TImpedanceSession.ToNoah(noah, session);
            MemoryStream stream = new MemoryStream();
            new BinarySerializerBase().Serialize(stream, noah);
            return stream.ToArray();
        }

        /// <summary>
        /// A 226 Hz tympanogram swept from -400 to 200 daPa as the demo devices make it (GenerateTympCurve), in
        /// 1/100 mmho: the peak's pressure and admittance, and the canal volume at 200 daPa.
        /// </summary>
        private static void DemoTymp(XPort.TTympTest test, DateTime time)
        {
            var points = new GenerateTympCurve(226, true).GetNewTympCurve(-400, 200,
                IxbeVel.Immittance.Interface.SweepDirection.Positive, IxbeVel.Immittance.MeasurementSettings.Interface.Tymp.TympMeasurementStopCriteria.DefaultPressureRange, 200)
                .GetAdmittancePressurePoints();
            test.ComplCrv.ComplUnit.ArgUnit1 = test.ComplCrv.ComplUnit.ArgUnit2 = TUnit.Milli_mho;
            for (int i = 0; i < points.Count && i < test.ComplCrv.ComplPoint.Capacity; i++)
            {
                test.ComplCrv.ComplPoint[i].Pressure = (short)points[i].Pressure;
                SetCompliance(test.ComplCrv.ComplPoint[i].Compliance, points[i].Admittance);
            }
            var baseline = points.OrderBy(p => Math.Abs(p.Pressure - 200)).First().Admittance;
            var peak = points.OrderByDescending(p => (p.Admittance - baseline).Magnitude).First();
            test.Pressure = (short)peak.Pressure;
            SetCompliance(test.MaxCompl, peak.Admittance);
            SetCompliance(test.CanalVolume, baseline);
            test.MeasCond.ProbeFreq = 226;
            test.MeasCond.SweepSpeed = 200;
            test.MeasInfo.TimeStamp.DateAndTime = time;
        }

        private static void SetCompliance(TCompliance compliance, System.Numerics.Complex admittance)
        {
            compliance.ComplUnit.ArgUnit1 = compliance.ComplUnit.ArgUnit2 = TUnit.Milli_mho;
            SetCompliance(compliance.ComplVal, admittance);
        }

        private static void SetCompliance(TComplVal value, System.Numerics.Complex admittance)
        {
            value.ArgCompl1 = (short)Math.Round(admittance.Real * 100);
            value.ArgCompl2 = (short)Math.Round(admittance.Imaginary * 100);
        }

        /// <summary>
        /// An ipsilateral 1 kHz reflex threshold search at a 226 Hz probe, 70 to 105 dB in 5 dB steps, with the
        /// demo devices' reflex (no deflection up to 80 dB, 0.005 mmho more per dB up to 95 dB): the first level
        /// whose deflection reaches 0.02 mmho is the threshold (levels in 1/10 dB).
        /// </summary>
        private static void DemoReflexThreshold(XPort.TReflexTest test, DateTime time)
        {
            const double criterion = 0.02;
            int level = 70;
            while (level < 105 && (Math.Min(level, 95) - 80) * 0.005 < criterion)
            {
                level += 5;
            }
            test.ImpMeasCond.TestType = TRflxTestType.AutoThresholdSearch;
            test.ImpMeasCond.SignalType = TSignalType.PureTone;
            test.ImpMeasCond.SignalOutput = TSignalOutput.Ipsilateral;
            test.ImpMeasCond.Frequency = 1000;
            test.ImpMeasCond.ProbeFreq = 226;
            test.ImpMeasCond.StartLevel = 700;
            test.ImpMeasCond.MaxLevel = 1050;
            test.ImpMeasCond.IncrementLevel = 50;
            test.ImpMeasCond.SignalLevel = (short)(level * 10);
            test.Result = (Math.Min(level, 95) - 80) * 0.005 >= criterion ? TReflexResult.ImpTRUE : TReflexResult.ImpFALSE;
            test.MeasInfo.TimeStamp.DateAndTime = time;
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
