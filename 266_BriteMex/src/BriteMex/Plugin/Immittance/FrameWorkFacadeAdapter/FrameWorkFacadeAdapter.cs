using System;
using System.Runtime.InteropServices;
using BriteMex.Plugin.Immittance.Data;
using BriteMex.LowLevelUtility;
using FrameworkFacadeTypes;
using System.Diagnostics;
using TMCLSID;
using HHImpDef;
using MSSCommon;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Common;
using System.Windows.Forms;
using TMSettings;
using System.Runtime.CompilerServices;
using System.Security;
using SettingsInterface;
using MDTechnicalMessageProcessor;


namespace BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter
{
   unsafe public class FrameWorkFacadeAdapter : IDisposable
    {
        private static FrameWorkFacadeAdapter instance = null;
        protected FrameWorkFacadeAdapter()
        {
        }

        // destroy and remove
        private void ato()
        {
            externDestroyNativeFrameWork();
        }

        /// <summary>
        /// Releases the instance
        /// </summary>
        unsafe public static void TheDispose()
        {
            // Only drops the cached reference; native teardown must be done through Dispose or
            // DestroyNativeFrameWork.
            instance = null;
        }


        /// <summary>
        /// The Instance
        /// </summary>
        /// <returns></returns>
        
            unsafe public static FrameWorkFacadeAdapter Instance()
        {
            // Lazy creation is not locked, so concurrent first calls can create two instances.
            if(instance == null)
                instance = new FrameWorkFacadeAdapter();

            return instance;
        }

        public void GetTestResultsFromDevice()
        {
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

        unsafe public void SetTestmodalityList(ClsidIF* pTmList, int size)
        {
            externSetTestmodalityList(pTmList, size);
        }

        public void SetCulture(int culturId)
        {
            externSetCulture(culturId);
        }

        public int GetCulture()
        {
            return externGetCulture();
        }

        unsafe public void AttachLocalSettings(IntPtr pUnk)
        {
            externAttachLocalSettings((IUnknown*)pUnk.ToPointer());
        }

        unsafe public void AttachMeasurementSettings(IntPtr pUnk)
        {
            externAttachMeasurementSettings((IUnknown*)pUnk.ToPointer());
        }

        unsafe public void DownloadMeasurementSettingsFromDevice(out t_MeasurementSettings pMeasSettingsStruct)
        {
            pMeasSettingsStruct = default(t_MeasurementSettings);
            IntPtr pSettings = IntPtr.Zero;
            try
            {
                // Twice the structure size is allocated as headroom for the native writer; only
                // the first structure's worth is read back.
                pSettings = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(t_MeasurementSettings)) * 2);
                // A return of zero means the native side filled the buffer; on any other value the
                // out parameter stays at its default.
                if (externGetMeasurementSettingsStruct(pSettings.ToPointer()) == 0)
                {
                    pMeasSettingsStruct = (t_MeasurementSettings)Marshal.PtrToStructure(pSettings, typeof(t_MeasurementSettings));
                }
            }
            catch (Exception ex)
            {
                // The message names the upload direction although this method downloads; errors
                // are only written to debug output, never rethrown.
                Debug.WriteLine("Error in FrameworkFacadeAdapter::UploadMeasurementSettingsToDevice: " + ex.Message);
            }
            finally
            {
                // FreeCoTaskMem accepts IntPtr.Zero, so this is harmless when allocation itself
                // threw.
                Marshal.FreeCoTaskMem(pSettings);
            }
        }

        unsafe public void Initialize(int cultureId, IntPtr impLogic, IntPtr localSettings, IntPtr controlPanel)
        {
            void* pImpLogic = impLogic.ToPointer();
            void* pLocalSettings = localSettings.ToPointer();
            void* pControlPanel = controlPanel.ToPointer();
            externInitialize2(cultureId, (IUnknown*)pImpLogic, (IUnknown*)pLocalSettings, (IUnknown*)pControlPanel);
        }

        unsafe public void AttachImplogic(void* pImpLogic)
        {
            externAttachImpLogic((IUnknown*)pImpLogic);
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

        unsafe public void InitializeControlPanel(void* pControlPanel)
        {
            externInitializeControlPanel((IUnknown*)pControlPanel);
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

        unsafe public void DeviceScan(string Name, e_MatchType Match, e_ScanAction ScanAction, int ScanTime, short FullBluetoothScan)
        {
            // StringToBSTR allocates a BSTR that this method never frees, so each call leaves one
            // string allocation to the native side or unreleased.
            externDeviceScan((char*)Marshal.StringToBSTR(Name).ToPointer(), Match, ScanAction, ScanTime, FullBluetoothScan);
        }

        public void AbortDeviceScan()
        {
            externAbortDeviceScan();
        }

        public void TestCallBack()
        {
            // The delegate is referenced only for the duration of the call, so the native side
            // must not keep the function pointer afterwards or it may be collected.
            externTestCallBack(new CallBack(new CallBackTester().cbtest));
            // Runs the action initialization straight after the callback test, so this method has
            // that side effect as well.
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
                // Always null, and the setter discards its value.
                return null;
            }
            set
            {
            }
        }

        #region dumped methods

        unsafe public void SelectDevice(string COM)
        {
            externSelectDevice((char*)Marshal.StringToBSTR(COM).ToPointer());
        }

        unsafe public void PutFriendlyName(string FriendlyName)
        {
            externPutFriendlyName((char*)Marshal.StringToBSTR(FriendlyName).ToPointer());
        }
        
        unsafe public void SetActiveEar(TEarSelection EarSelection)
        {
            externSetActiveEar(EarSelection);
        }
        
        unsafe public TEarSelection GetActiveEar()
        {
            return externGetActiveEar();
        }

        unsafe public void GetNativeActions(out IAction pActionLeft,
                                                           out IAction pActionRight
                                                         )

        {
            LocalModuleServerAction actionL = null;
            LocalModuleServerAction actionR = null;
            IntPtr ptrToUnknown1 = new IntPtr();
            IntPtr ptrToUnknown2 = new IntPtr();


            try
            {
                actionL = new LocalModuleServerAction();
                // GetIUnknownForObject adds a reference; the finally releases it at once, so the
                // raw pointer below is used without a held reference while actionL keeps the
                // object alive.
                ptrToUnknown1 = Marshal.GetIUnknownForObject(actionL);
            }
            finally
            {
                Marshal.Release(ptrToUnknown1);
            }
            var paL = (IUnknown*)ptrToUnknown1.ToPointer();
            try
            {
                actionR = new LocalModuleServerAction();
                ptrToUnknown2 = Marshal.GetIUnknownForObject(actionR);
            }
            finally
            {
                Marshal.Release(ptrToUnknown2);
            }
            var paR = (IUnknown*)ptrToUnknown2.ToPointer();

            // The native side fills the two managed action objects in place through their IUnknown
            // pointers.
            externGetNativeActions(paL, paR);

            try
            {
                ptrToUnknown1 = new IntPtr(paL);
                // Maps the pointer back to the same managed object; GetObjectForIUnknown adds a
                // reference that the finally releases.
                actionL = (LocalModuleServerAction)Marshal.GetObjectForIUnknown(ptrToUnknown1);
            }
            finally
            {
                Marshal.Release(ptrToUnknown1);
            }
            try
            {
                ptrToUnknown2 = new IntPtr(paR);
                actionR = (LocalModuleServerAction)Marshal.GetObjectForIUnknown(ptrToUnknown2);
            }
            finally
            {
                Marshal.Release(ptrToUnknown2);
            }

            // Conversion happens after the native fill, so the returned actions reflect device
            // data.
            pActionLeft = ImpedanceAction.ConvertActionFromUnManaged2Managed(actionL);
            pActionRight = ImpedanceAction.ConvertActionFromUnManaged2Managed(actionR);
        }

        unsafe public IAction GetNativeAction(DataType impedanceSide
                                                         )

        {
            // Only the two impedance sides are expected; any other value asserts in debug builds
            // but still proceeds.
            switch (impedanceSide)
            {
                case DataType.NooImpedanceRight:
                case DataType.NooImpedanceLeft:
                    break;
                default:
                    {
                        Debug.Assert(false, "GetNativeAction: wrong type");
                        break;
                    }
            }
            LocalModuleServerAction action = null;
            IntPtr ptrToUnknown = new IntPtr();


            try
            {
                action = new LocalModuleServerAction();
                ptrToUnknown = Marshal.GetIUnknownForObject(action);
            }
            finally
            {
                Marshal.Release(ptrToUnknown);
            }
            var pa = (IUnknown*)ptrToUnknown.ToPointer();

            // The same object is passed as both left and right, so whichever side the native call
            // writes last wins; the side argument does not choose between them.
            externGetNativeActions(pa, pa);

            try
            {
                ptrToUnknown = new IntPtr(pa);
                action = (LocalModuleServerAction)Marshal.GetObjectForIUnknown(ptrToUnknown);
            }
            finally
            {
                Marshal.Release(ptrToUnknown);
            }
            return ImpedanceAction.ConvertActionFromUnManaged2Managed(action);
        }


        unsafe public void SetNativeAction(IAction impedanceActionL, IAction impedanceActionR,
                                                            IAction audiogramAction, 
                                                            [MarshalAs(UnmanagedType.U1), In] bool readOnly)
        {
            // All three locals are converted even when the matching managed action is null; the
            // converters therefore receive null inputs in that case.
            LocalModuleServerAction localActionL = new LocalModuleServerAction();
            LocalModuleServerAction localActionR = new LocalModuleServerAction();
            LocalModuleServerAction localAudiogram = new LocalModuleServerAction();


            ImpedanceAction.ConvertActionFromManaged2UnManaged(impedanceActionL, localActionL);
            ImpedanceAction.ConvertActionFromManaged2UnManaged(impedanceActionR, localActionR);
            AudiogramAction.ConvertActionFromManaged2UnManaged(audiogramAction, localAudiogram);


            var pActionLeft = new IntPtr();
            var pLActionLocal = (IUnknown*)0;
            var pActionRight = new IntPtr();
            var pRActionLocal = (IUnknown*)0;
            var pAudiogram = new IntPtr();
            var pAudiogramLocal = (IUnknown*)0;
            try
            {
                // A null managed action is passed as a null IUnknown pointer, which tells the
                // native side that slot is absent.
                if (impedanceActionL != null)
                {
                    pActionLeft = Marshal.GetIUnknownForObject(localActionL);
                    pLActionLocal =  (IUnknown*)pActionLeft.ToPointer();
                }
                if (impedanceActionR != null)
                {
                    pActionRight = Marshal.GetIUnknownForObject(localActionR);
                    pRActionLocal = (IUnknown*)pActionRight.ToPointer();
                }
                if (audiogramAction != null)
                {
                    pAudiogram = Marshal.GetIUnknownForObject(localAudiogram);
                    pAudiogramLocal = (IUnknown*)pAudiogram.ToPointer();
                }


                // The references added above stay held for the whole native call and are released
                // only after it returns.
                externSetNativeActionBin(pLActionLocal, pRActionLocal, pAudiogramLocal, readOnly);

            }
            finally
            {
                // Only pointers actually obtained are released, keeping each AddRef matched by
                // exactly one Release.
                if (pActionLeft != IntPtr.Zero)
                    Marshal.Release(pActionLeft);
                if (pActionRight != IntPtr.Zero)
                    Marshal.Release(pActionRight);
                if (pAudiogram != IntPtr.Zero)
                    Marshal.Release(pAudiogram);

            }

        }



        unsafe public void SetRelatedAudiogram(IAction audiogramAction)
        {
            LocalModuleServerAction localAudiogram = new LocalModuleServerAction();

            AudiogramAction.ConvertActionFromManaged2UnManaged(audiogramAction, localAudiogram);

            var pAudiogram = new IntPtr();
            var pAudiogramLocal = (IUnknown*)0;
            try
            { 
                // A null audiogram is sent as a null pointer rather than as an empty converted
                // action.
                if (audiogramAction != null)
                {
                    pAudiogram = Marshal.GetIUnknownForObject(localAudiogram);
                    pAudiogramLocal = (IUnknown*)pAudiogram.ToPointer();
                }
                externSetRelatedAudiogram(pAudiogramLocal);
            }
    		finally
    		{
                if (pAudiogram != IntPtr.Zero)
                    Marshal.Release(pAudiogram);
            }
        }
        
       
        /// <summary>
        /// Maps the plugin ear state to the native ear selection; unknown values fall back to the
        /// same result as Left.
        /// </summary>
        public TEarSelection EarConversion(EarStates ear)
        {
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
            externSetActiveTestModality(activeTestModality);
        }

        public void DoStopAction()
        {
            externDoStopAction();
        }

        #endregion
        /// <summary>
        /// Native teardown runs only on explicit Dispose; no finalizer exists, so an undisposed
        /// instance never destroys the native framework.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if(disposing)
            {
                externDestroyNativeFrameWork();
            }
        }

        public void Dispose()
        {
             Dispose(true);
             // Also disposing via the singleton does not clear the static instance; TheDispose
             // does that separately.
             GC.SuppressFinalize(this);
        }

        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externInitializeAction();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externInitialize2(int iCultureId, IUnknown* pImpLogic, IUnknown* cSettings, IUnknown* pControlPanel);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externAttachLocalSettings(IUnknown* pUnk);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externAttachMeasurementSettings(IUnknown* pUnk);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private int externGetMeasurementSettingsStruct(void* settingsStruct);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externAttachImpLogic(IUnknown* pImpLogic);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externDestroyNativeFrameWork();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externShowNativeMeasurementSettings();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externShowNativeViewSettings();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private int externGetCulture();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externSetCulture(int Id);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externConnectionState([MarshalAs(UnmanagedType.U1), In] bool Connected);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externInitializeControlPanel(IUnknown* pControlPanel);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private bool externIsConnected();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externRequestNewAction([MarshalAs(UnmanagedType.I2), In] short Granted, [In] uint IDS_Description, [In] short ChangePatient);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externDeviceScan(char* pName, e_MatchType Match, e_ScanAction ScanAction, [MarshalAs(UnmanagedType.I4), In] int ScanTime, [MarshalAs(UnmanagedType.I2), In] short FullBluetoothScan);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externAbortDeviceScan();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externTestCallBack(CallBack pfn);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externExternalDisconnect();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private bool externIsAnyDirty();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private bool externIsMeasuring();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private bool externIsDeviceSelected();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externSelectDevice(char* COM);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externPutFriendlyName(char* FriendlyName);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externSetActiveEar(TEarSelection EarSelection);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private TEarSelection externGetActiveEar();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externGetNativeActions(IUnknown* pActionLeft, IUnknown* pActionRight);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externSetNativeActionBin(IUnknown* pActionLeft, IUnknown* pActionRight, IUnknown* pAudiogram, [MarshalAs(UnmanagedType.U1), In] bool readOnly);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externSetRelatedAudiogram(IUnknown* pAudiogram);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externGetTestResultsFromDevice();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externDeleteSelectedTest();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externDeleteSelectedSubTest();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externSwapEarResults();
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        unsafe extern private void externSetTestmodalityList(ClsidIF* pTmList, int size);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externSetActiveTestModality(t_TMOrderID orderID);
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        extern private void externDoStopAction();
    }
}
