/*
 * A singleton facade that keeps an attached immittance logic, the settings objects, a control
 * panel and some state flags in its own fields, and routes each public call to a private extern
 * method that updates those fields, calls the logic, or both. COM objects arrive as IUnknown
 * pointers and become objects through ObjectOf. Calls made through the Logic property throw until
 * Initialize or AttachImplogic has attached a logic, while the ear, test modality and settings
 * setters just store their value. Actions cross as LocalModuleServerAction objects converted to
 * and from the plug-in's IAction, right ear before left at the logic.
 */
using System;
using System.Runtime.InteropServices;
using BriteMex.Plugin.Immittance.Data;
using System.Diagnostics;
using HHImpDef;
using MSSCommon;
using Interop.TMImpLogic;
using BriteMex.Plugin.Immittance.ActiveXViews;
using NorsaVel.NoahDataTypeCodes;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Security;


namespace BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter
{
   /// <summary>
   /// Managed facade over the native immittance logic (the IImpLogic object): it keeps the logic,
   /// the settings objects and the control panel it is given, and forwards the plug-in's requests
   /// to the logic. It was a C++/CLI bridge to a native framework; the framework part is written
   /// here in managed code against the same logic interface.
   /// </summary>
   public class FrameWorkFacadeAdapter : IDisposable
    {
        /// <summary>
        /// Shared object handed out by Instance; TheDispose only clears this reference, so the next
        /// Instance call builds a new, empty facade.
        /// </summary>
        private static FrameWorkFacadeAdapter instance = null;
        /// <summary>
        /// Protected so callers go through Instance; a new facade has no logic attached, the
        /// binaural ear and the normal test order.
        /// </summary>
        protected FrameWorkFacadeAdapter()
        {
        }

        // destroy and remove
        private void ato()
        {
            // Clears the attached objects and the connection flags, the same as
            // DestroyNativeFrameWork.
            externDestroyNativeFrameWork();
        }

        /// <summary>
        /// Releases the instance
        /// </summary>
        public static void TheDispose()
        {
            // The old object keeps whatever logic and settings it holds until Dispose or
            // DestroyNativeFrameWork clears them.
            instance = null;
        }


        /// <summary>
        /// The Instance
        /// </summary>
        /// <returns></returns>
        
            public static FrameWorkFacadeAdapter Instance()
        {
            // Created on the first call and reused afterwards, also after Dispose, which only
            // clears fields.
            if(instance == null)
                instance = new FrameWorkFacadeAdapter();

            return instance;
        }

        public void GetTestResultsFromDevice()
        {
            // Needs an attached logic; otherwise the Logic property throws
            // InvalidOperationException.
            externGetTestResultsFromDevice();
        }

        public void DeleteSelectedTest()
        {
            externDeleteSelectedTest();
        }

        public void DeleteSelectedSubTest()
        {
            externDeleteSelectedSubTest();
        }

        public void SwapEarResults()
        {
            externSwapEarResults();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsMeasuring()
        {
            return externIsMeasuring();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsDeviceSelected()
        {
            return externIsDeviceSelected();
        }

        /// <summary>
        /// Hands the logic the test-modality views (tymp, threshold, decay, ETFP, in the order of
        /// t_TMOrderID) for the test modalities it reports.
        /// </summary>
        public void SetActiveTestmodalityList()
        {
            externSetTestmodalityList();
        }

        /// <summary>
        /// Sets the parent of the framework's view: the active modality's form view takes the
        /// active test modality's view control.
        /// </summary>
        public void SetParentWindowOnFrameworkView(Control parent)
        {
            // Nothing happens without a parent or before the view factory exists, so this call
            // never creates the factory.
            if (parent == null || !TestModalityViewFactory.IsCreated())
            {
                return;
            }
            // The view follows the last SetActiveTestModality value; before any such call that is
            // the normal order, which maps to the tympanometry view.
            Control view = TestModalityViewFactory.Instance().CreateTestModalityView(ToViewType(this.activeTestModality));
            // The test modalities hand out the factory's view as their form view: it is its own host.
            if (view == parent)
            {
                return;
            }
            // A control cannot be its own parent, which is why the equality check above returns
            // first; here the view is docked to fill the parent and shown.
            view.Parent = parent;
            view.Dock = DockStyle.Fill;
            view.Visible = true;
        }

        public void SetCulture(int culturId)
        {
            externSetCulture(culturId);
        }

        public int GetCulture()
        {
            return externGetCulture();
        }

        public void AttachLocalSettings(IntPtr pUnk)
        {
            // A zero pointer stores null, and a stored null is not handed to the logic.
            externAttachLocalSettings(ObjectOf(pUnk));
        }

        public void AttachMeasurementSettings(IntPtr pUnk)
        {
            // Only stored; unlike the local settings, these are not passed to the logic here.
            externAttachMeasurementSettings(ObjectOf(pUnk));
        }

        /// <summary>
        /// Keeps the measurement settings that go to the device; DownloadMeasurementSettingsFromDevice
        /// reads them back.
        /// </summary>
        public void UploadMeasurementSettingsToDevice(t_MeasurementSettings measSettingsStruct)
        {
            this.measurementSettingsStruct = measSettingsStruct;
            // The flag tells a never-sent state apart from settings that happen to equal the
            // default struct; externGetMeasurementSettingsStruct returns 1 while it is false.
            this.hasMeasurementSettingsStruct = true;
        }

        public void DownloadMeasurementSettingsFromDevice(out t_MeasurementSettings pMeasSettingsStruct)
        {
            // Defaulted first so the out value is defined when no settings were sent or
            // marshalling throws.
            pMeasSettingsStruct = default(t_MeasurementSettings);
            IntPtr pSettings = IntPtr.Zero;
            try
            {
                // The buffer is twice the struct size; only the first struct's worth is written
                // and read back.
                pSettings = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(t_MeasurementSettings)) * 2);
                // 0 means settings were written; any other code leaves the default value in the
                // out parameter.
                if (externGetMeasurementSettingsStruct(pSettings) == 0)
                {
                    pMeasSettingsStruct = (t_MeasurementSettings)Marshal.PtrToStructure(pSettings, typeof(t_MeasurementSettings));
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in FrameworkFacadeAdapter::UploadMeasurementSettingsToDevice: " + ex.Message);
            }
            finally
            {
                // FreeCoTaskMem does nothing for IntPtr.Zero, so this also runs without error when
                // the allocation threw before pSettings was set.
                Marshal.FreeCoTaskMem(pSettings);
            }
        }

        public void Initialize(int cultureId, IntPtr impLogic, IntPtr localSettings, IntPtr controlPanel)
        {
            // externInitialize2 attaches the logic before the local settings, so the settings
            // reach the logic through PutSettingsIF in this same call.
            externInitialize2(cultureId, ObjectOf(impLogic), ObjectOf(localSettings), ObjectOf(controlPanel));
        }

        public void AttachImplogic(IntPtr pImpLogic)
        {
            // The object must implement IImpLogic or the cast in externAttachImpLogic throws; a
            // zero pointer detaches the logic.
            externAttachImpLogic(ObjectOf(pImpLogic));
        }

        public void ShowNativeViewSettings()
        {
            externShowNativeViewSettings();
        }

        public void ShowNativeMeasurementSettings()
        {
            externShowNativeMeasurementSettings();
        }

        public void InitializeAction()
        {
            externInitializeAction();
        }

        public void ConnectionState([MarshalAs(UnmanagedType.U1)] bool connected)
        {
            externConnectionState(connected);
        }

        public void InitializeControlPanel(IntPtr pControlPanel)
        {
            externInitializeControlPanel(ObjectOf(pControlPanel));
        }

        public void DestroyNativeFrameWork()
        {
            externDestroyNativeFrameWork();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsConnected()
        {
            return externIsConnected();
        }

        public void RequestNewAction(short granted, uint IDS_Description, short ChangePatient)
        {
            externRequestNewAction(granted, IDS_Description, ChangePatient);
        }

        public void DeviceScan(string Name, e_MatchType Match, e_ScanAction ScanAction, int ScanTime, short FullBluetoothScan)
        {
            // FullBluetoothScan is a short flag: any non-zero value asks for a full Bluetooth
            // scan.
            externDeviceScan(Name, Match, ScanAction, ScanTime, FullBluetoothScan);
        }

        public void AbortDeviceScan()
        {
            externAbortDeviceScan();
        }

        public void TestCallBack()
        {
            // The delegate runs at once on this thread, before the new action is started; the
            // second step needs an attached logic.
            externTestCallBack(new CallBack(new CallBackTester().cbtest));
            externInitializeAction();
        }

        public void ExternalDisconnect()
        {
            externExternalDisconnect();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsAnyDirty()
        {
            return externIsAnyDirty();
        }

        public ValueType Actors
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        #region dumped methods

        public void SelectDevice(string COM)
        {
            externSelectDevice(COM);
        }

        public void PutFriendlyName(string FriendlyName)
        {
            externPutFriendlyName(FriendlyName);
        }
        
        public void SetActiveEar(TEarSelection EarSelection)
        {
            externSetActiveEar(EarSelection);
        }
        
        public TEarSelection GetActiveEar()
        {
            return externGetActiveEar();
        }

        /// <summary>
        /// The logic fills a local action per ear, which is then converted to the plug-in's action.
        /// </summary>
        public void GetNativeActions(out IAction pActionLeft, out IAction pActionRight)
        {
            LocalModuleServerAction actionL = new LocalModuleServerAction();
            LocalModuleServerAction actionR = new LocalModuleServerAction();

            // The logic fills both local actions in place; they are converted only after it
            // returns.
            externGetNativeActions(actionL, actionR);

            pActionLeft = ImpedanceAction.ConvertActionFromUnManaged2Managed(actionL);
            pActionRight = ImpedanceAction.ConvertActionFromUnManaged2Managed(actionR);
        }

        public IAction GetNativeAction(DataType impedanceSide)
        {
            switch (impedanceSide)
            {
                case DataType.NooImpedanceRight:
                case DataType.NooImpedanceLeft:
                    break;
                default:
                    {
                        // Debug.Assert only fires in debug builds; in release builds any DataType
                        // goes on to fetch the action.
                        Debug.Assert(false, "GetNativeAction: wrong type");
                        break;
                    }
            }
            LocalModuleServerAction action = new LocalModuleServerAction();
            // The same local action is passed for both ears, as the bridge did.
            externGetNativeActions(action, action);
            return ImpedanceAction.ConvertActionFromUnManaged2Managed(action);
        }

        /// <summary>
        /// Converts the plug-in's actions to local actions and hands them to the logic; an action
        /// that is null is passed as null.
        /// </summary>
        public void SetNativeAction(IAction impedanceActionL, IAction impedanceActionR,
                                    IAction audiogramAction,
                                    [MarshalAs(UnmanagedType.U1), In] bool readOnly)
        {
            LocalModuleServerAction localActionL = new LocalModuleServerAction();
            LocalModuleServerAction localActionR = new LocalModuleServerAction();
            LocalModuleServerAction localAudiogram = new LocalModuleServerAction();

            ImpedanceAction.ConvertActionFromManaged2UnManaged(impedanceActionL, localActionL);
            ImpedanceAction.ConvertActionFromManaged2UnManaged(impedanceActionR, localActionR);
            AudiogramAction.ConvertActionFromManaged2UnManaged(audiogramAction, localAudiogram);

            // The conversions above run for every argument; these conditions then pass a converted
            // local action only where a managed action was given.
            externSetNativeActionBin(impedanceActionL != null ? localActionL : null,
                                     impedanceActionR != null ? localActionR : null,
                                     audiogramAction != null ? localAudiogram : null,
                                     readOnly);
        }

        /// <summary>
        /// The one-ear form the logic (452) calls: the action goes to the given ear, the other ear's is null.
        /// </summary>
        public void SetNativeAction(IAction impedanceAction, IAction audiogramAction, EarStates ear, bool readOnly)
        {
            // Example: ear Right gives (null, impedanceAction); any ear other than Left or Right,
            // such as Rightand2L1R, gives null for both impedance actions.
            SetNativeAction(ear == EarStates.Left ? impedanceAction : null,
                            ear == EarStates.Right ? impedanceAction : null,
                            audiogramAction, readOnly);
        }

        public void SetRelatedAudiogram(IAction audiogramAction)
        {
            LocalModuleServerAction localAudiogram = new LocalModuleServerAction();

            AudiogramAction.ConvertActionFromManaged2UnManaged(audiogramAction, localAudiogram);

            // A null audiogram reaches the logic as null rather than as an empty converted action.
            externSetRelatedAudiogram(audiogramAction != null ? localAudiogram : null);
        }
        
       
        public TEarSelection EarConversion(EarStates ear)
        {
            // Left maps to esLeftOnRightOD and Right to esRightOnLeftOS; any value not listed
            // falls back to esLeftOnRightOD, the same as Left.
            switch (ear)
            { 
                case EarStates.Left:
                   return TEarSelection.esLeftOnRightOD;
                case EarStates.Right:
                   return TEarSelection.esRightOnLeftOS;
                case EarStates.Rightand2L1R:
                    return TEarSelection.esRightOnRightOS;
    			case EarStates.Leftand2R1L:
                    return TEarSelection.esLeftOnLeftOS;
                default:
                    return TEarSelection.esLeftOnRightOD;
            }
        }

        public void SetActiveTestModality(t_TMOrderID activeTestModality)
        {
            // Call this before SetParentWindowOnFrameworkView so the view shown matches the
            // modality.
            externSetActiveTestModality(activeTestModality);
        }

        public void DoStopAction()
        {
            externDoStopAction();
        }

        #endregion
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only explicit disposal clears the held objects; with false nothing is done.
            if(disposing)
            {
                externDestroyNativeFrameWork();
            }
        }

        public void Dispose()
        {
             Dispose(true);
             // The static instance still points at this object, so Instance returns it afterwards
             // with its fields cleared.
             GC.SuppressFinalize(this);
        }

        #region the framework part, in managed code

        /// <summary>The native immittance logic the facade drives (set by Initialize or AttachImplogic).</summary>
        private IImpLogic impLogic;
        /// <summary>
        /// Kept as plain objects; the local settings are pushed again to each logic attached later.
        /// </summary>
        private object localSettings;
        private object measurementSettings;
        private object controlPanel;
        private int cultureId;
        private bool connected;
        private bool deviceSelected;
        /// <summary>
        /// Default until SetActiveEar is called; GetActiveEar returns this stored value, not one
        /// asked from the logic.
        /// </summary>
        private TEarSelection activeEar = TEarSelection.esBinaural;
        /// <summary>
        /// This default maps to the tympanometry view in ToViewType.
        /// </summary>
        private t_TMOrderID activeTestModality = t_TMOrderID.TMTestOrderNormal;
        private t_MeasurementSettings measurementSettingsStruct;
        private bool hasMeasurementSettingsStruct;

        /// <summary>The object behind an IUnknown pointer handed over by the plug-in (null for a null pointer).</summary>
        private static object ObjectOf(IntPtr pUnk)
        {
            // Marshal.GetObjectForIUnknown gives the managed object or runtime callable wrapper
            // behind the pointer.
            return pUnk == IntPtr.Zero ? null : Marshal.GetObjectForIUnknown(pUnk);
        }

        private IImpLogic Logic
        {
            get
            {
                // Each forwarding call that needs the logic goes through here, so it fails with
                // InvalidOperationException rather than NullReferenceException before Initialize
                // or AttachImplogic, and after DestroyNativeFrameWork.
                if (this.impLogic == null)
                {
                    throw new InvalidOperationException("FrameWorkFacadeAdapter: no immittance logic attached");
                }
                return this.impLogic;
            }
        }

        private static ActiveXViews.TestModalityViewFactory.TestModalityTypes ToViewType(t_TMOrderID orderID)
        {
            // Only three orders have views of their own; every other value, including
            // TMTestOrderNormal, gets the tympanometry view.
            switch (orderID)
            {
                case t_TMOrderID.TMTestOrderThresholdMode:
                    return ActiveXViews.TestModalityViewFactory.TestModalityTypes.THRESHOLD;
                case t_TMOrderID.TMTestOrderDecayMode:
                    return ActiveXViews.TestModalityViewFactory.TestModalityTypes.DECAY;
                case t_TMOrderID.TMTestOrderETFP:
                    return ActiveXViews.TestModalityViewFactory.TestModalityTypes.ETFP;
                default:
                    return ActiveXViews.TestModalityViewFactory.TestModalityTypes.TYMPANOMETRY;
            }
        }

        /// <summary>Starts a fresh action in the logic.</summary>
        private void externInitializeAction()
        {
            // InitializeAction and TestCallBack both end here, so both need an attached logic.
            Logic.NewAction(null, null, false);
        }

        private void externInitialize2(int iCultureId, object pImpLogic, object cSettings, object pControlPanel)
        {
            // The culture is stored first, the logic is attached before the local settings so
            // PutSettingsIF reaches it, and the control panel is only stored.
            this.cultureId = iCultureId;
            externAttachImpLogic(pImpLogic);
            externAttachLocalSettings(cSettings);
            externInitializeControlPanel(pControlPanel);
        }

        private void externAttachLocalSettings(object pUnk)
        {
            this.localSettings = pUnk;
            // Either order works: settings given before a logic are pushed by externAttachImpLogic
            // when the logic arrives.
            if (this.impLogic != null && pUnk != null)
            {
                this.impLogic.PutSettingsIF(pUnk);
            }
        }

        private void externAttachMeasurementSettings(object pUnk)
        {
            this.measurementSettings = pUnk;
        }

        /// <summary>
        /// Writes the measurement settings last sent to the device to settingsStruct; 0 when there
        /// are settings, 1 when none were sent yet.
        /// </summary>
        private int externGetMeasurementSettingsStruct(IntPtr settingsStruct)
        {
            if (!this.hasMeasurementSettingsStruct)
            {
                return 1;
            }
            // fDeleteOld is false because the target buffer is freshly allocated and holds nothing
            // to release.
            Marshal.StructureToPtr(this.measurementSettingsStruct, settingsStruct, false);
            return 0;
        }

        private void externAttachImpLogic(object pImpLogic)
        {
            // A cast, not as: an object that is not an IImpLogic throws InvalidCastException
            // before the field is assigned, so the old logic stays.
            this.impLogic = (IImpLogic)pImpLogic;
            if (this.impLogic != null && this.localSettings != null)
            {
                this.impLogic.PutSettingsIF(this.localSettings);
            }
        }

        /// <summary>Lets go of the logic, the settings and the control panel.</summary>
        private void externDestroyNativeFrameWork()
        {
            // cultureId, activeEar, activeTestModality and the measurement settings struct are not
            // reset, so they carry over to the next attached logic.
            this.impLogic = null;
            this.localSettings = null;
            this.measurementSettings = null;
            this.controlPanel = null;
            this.connected = false;
            this.deviceSelected = false;
        }

        /// <summary>The native settings dialogs belong to the native framework, which is not here.</summary>
        private void externShowNativeMeasurementSettings()
        {
            Debug.WriteLine("FrameWorkFacadeAdapter: no native measurement settings dialog");
        }

        private void externShowNativeViewSettings()
        {
            Debug.WriteLine("FrameWorkFacadeAdapter: no native view settings dialog");
        }

        private int externGetCulture()
        {
            return this.cultureId;
        }

        private void externSetCulture(int Id)
        {
            this.cultureId = Id;
        }

        private void externConnectionState(bool Connected)
        {
            // Only records the flag; IsConnected reports it and ExternalDisconnect clears it.
            this.connected = Connected;
        }

        /// <summary>Keeps the control panel the plug-in made.</summary>
        private void externInitializeControlPanel(object pControlPanel)
        {
            this.controlPanel = pControlPanel;
        }

        private bool externIsConnected()
        {
            return this.connected;
        }

        /// <summary>
        /// The platform's answer to the logic's request for a new action: when granted, the logic
        /// starts the new action.
        /// </summary>
        private void externRequestNewAction(short Granted, uint IDS_Description, short ChangePatient)
        {
            // Zero means refused, and the logic's current action stays as it is.
            if (Granted != 0)
            {
                Logic.NewAction(null, null, false);
            }
        }

        private void externDeviceScan(string name, e_MatchType Match, e_ScanAction ScanAction, int ScanTime, short FullBluetoothScan)
        {
            // The last argument passed to the logic is the literal false.
            Logic.DeviceScan(name, Match, ScanAction, ScanTime, FullBluetoothScan != 0, false);
        }

        private void externAbortDeviceScan()
        {
            Logic.AbortDeviceScan();
        }

        private void externTestCallBack(CallBack pfn)
        {
            // An exception from the callback ends TestCallBack before the action is started.
            pfn();
        }

        private void externExternalDisconnect()
        {
            bool ownerOfConnection;
            Logic.DisconnectDevice(out ownerOfConnection);
            // Cleared only after DisconnectDevice returns; if that throws, the flag keeps its
            // value.
            this.connected = false;
        }

        private bool externIsAnyDirty()
        {
            bool dirty;
            Logic.IsAnyDirty(out dirty);
            return dirty;
        }

        /// <summary>The logic reports running measurements through its OnMeasurementOngoing event (followed by the logic service), not here.</summary>
        private bool externIsMeasuring()
        {
            return false;
        }

        private bool externIsDeviceSelected()
        {
            return this.deviceSelected;
        }

        /// <summary>Opens the physical connection on the given port ("DEMO" selects the logic's demo).</summary>
        private void externSelectDevice(string COM)
        {
            Logic.CreatePhysComm(COM, string.Empty, false);
            // Set only after CreatePhysComm returns, so a failed open leaves it false; only
            // DestroyNativeFrameWork resets it.
            this.deviceSelected = true;
        }

        private void externPutFriendlyName(string FriendlyName)
        {
            Logic.PutFriendlyName(FriendlyName);
        }

        private void externSetActiveEar(TEarSelection EarSelection)
        {
            // Stored first so GetActiveEar reflects the choice even without a logic; the logic is
            // told only when attached.
            this.activeEar = EarSelection;
            if (this.impLogic != null)
            {
                this.impLogic.SetActiveEar(EarSelection);
            }
        }

        private TEarSelection externGetActiveEar()
        {
            return this.activeEar;
        }

        private void externGetNativeActions(object pActionLeft, object pActionRight)
        {
            // The logic takes the right ear first, hence the swapped order.
            Logic.GetAction(pActionRight, pActionLeft);
        }

        private void externSetNativeActionBin(object pActionLeft, object pActionRight, object pAudiogram, bool readOnly)
        {
            // Right before left again, matching GetAction; the audiogram and the read-only flag
            // pass straight through.
            Logic.InitAction(pActionRight, pActionLeft, pAudiogram, readOnly);
        }

        private void externSetRelatedAudiogram(object pAudiogram)
        {
            Logic.SetRelatedAudiogram(pAudiogram);
        }

        /// <summary>Uploads the device's current action (with its patient) from the device.</summary>
        private void externGetTestResultsFromDevice()
        {
            TActionID actionID;
            // The logic's current action ID is read and handed straight back to UploadAction.
            Logic.GetCurrentActionID(out actionID);
            Logic.UploadAction(actionID, true);
        }

        private void externDeleteSelectedTest()
        {
            Logic.DeleteCurrentTest();
        }

        private void externDeleteSelectedSubTest()
        {
            Logic.DeleteCurrentCurve();
        }

        private void externSwapEarResults()
        {
            Logic.SwapEarData();
        }

        /// <summary>
        /// Gives the logic the views of its test modalities, in the order of t_TMOrderID.
        /// </summary>
        private void externSetTestmodalityList()
        {
            object tmCLSIDs;
            int[] tmOrderIDs;
            Logic.GetTmCLSIDs(out tmCLSIDs, out tmOrderIDs);
            TestModalityViewFactory factory = TestModalityViewFactory.Instance();
            // Index 0 is the tympanometry view for the normal order, then the threshold, decay and
            // ETFP views.
            object[] tmIfs =
            {
                factory.GetTMIUnknownPtr(ToViewType(t_TMOrderID.TMTestOrderNormal)),
                factory.GetTMIUnknownPtr(ToViewType(t_TMOrderID.TMTestOrderThresholdMode)),
                factory.GetTMIUnknownPtr(ToViewType(t_TMOrderID.TMTestOrderDecayMode)),
                factory.GetTMIUnknownPtr(ToViewType(t_TMOrderID.TMTestOrderETFP))
            };
            // tmCLSIDs goes back by ref as GetTmCLSIDs returned it.
            Logic.PutTmClsidIF(ref tmCLSIDs, tmIfs);
        }

        private void externSetActiveTestModality(t_TMOrderID orderID)
        {
            // Stored even when no logic is attached, so a later SetParentWindowOnFrameworkView
            // still picks the matching view.
            this.activeTestModality = orderID;
            if (this.impLogic != null)
            {
                this.impLogic.SwitchTM(orderID);
            }
        }

        /// <summary>Stops the running measurement: the logic locks the action.</summary>
        private void externDoStopAction()
        {
            Logic.LockAction();
        }

        #endregion
    }
}
