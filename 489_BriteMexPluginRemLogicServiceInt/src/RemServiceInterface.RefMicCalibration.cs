/*
 * Creates the device manager on first use, forwards its events to this service's own events, and
 * implements the reference-microphone calibration service on top of it. A calibration run goes
 * StartCalibration, then any SetProbeCalibration or SaveProbeCalibration calls, then
 * StopCalibration. Start switches the playback context, subscribes to incoming data, freezes the
 * chosen probe's auto calibration, optionally plays an internal tone, and starts an FFT
 * calibration; Stop undoes the context and subscription. The file also picks which ear a mono
 * probe pair serves, and keeps per-ear coupler info filled from device data or stored
 * measurements, raising CouplerInfoChanged afterwards.
 */
using ExceptionHandler = BriteMex.Plugin.Rem.UI.ComponentTools.ExceptionHandler;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.IO;

using NorsaVel.BinarySerializer;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;
using BriteMex.Plugin.Rem.Logic.IMC;
using BriteMex.Plugin.Rem.Utility;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Drivers;
using BriteMex.Drivers.DeviceTypes;
using BriteMex.SoundUtility;
using BriteMex.Utility;


namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    using CouplerAdapter = BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter;
    using DeviceManager = BriteMex.Plugin.Rem.Logic.DeviceManager.DeviceManager;
    using BriteMex.Plugin.Rem.Logic.Interfaces;

    public partial class RemServiceInterface : ServiceInterfaceEventSync, IService, IRefMicCalibration, IDeviceHandling, ITargetRules, IProbeTypeProvider, IConfigurationHandler, IStimulusCorrection, IParkingSensor
    {
        /// <summary>
        /// Decides which single ear a pair of probes can serve and stores it in
        /// RuntimeState.MonoProbe. A probe whose extended status is not Valid counts as
        /// NotConnected. Example: a valid RecdStd on the left and a valid Std on the right give
        /// Left; a valid RecdTemp on the left with no valid right probe gives None.
        /// </summary>
        private new void SetMono(ProbeCalibrationData probecalibrationDataLeft, ProbeCalibrationData probecalibrationDataRight)
        {
            // Stays None for any left probe type not handled by the switch below.
            EarStates result = EarStates.None;

            // First the two scenarios where one probe is in 'Not Connected' or 'Connected open' and one valid probe
            ProbeType probeTypeLeft = probecalibrationDataLeft.ProbeStatusExt == ProbeStatusExt.Valid
                          ? probecalibrationDataLeft.ProbeType : ProbeType.NotConnected;

            // The right probe is reduced the same way, so an invalid right probe is never matched
            // as Std, Temp or Recd*.
            ProbeType probeTypeRight = probecalibrationDataRight.ProbeStatusExt == ProbeStatusExt.Valid
                                       ? probecalibrationDataRight.ProbeType : ProbeType.NotConnected;

            switch (probeTypeLeft)
            {
                case ProbeType.NotConnected:
                    result = EarStates.None;
                    break;

                case ProbeType.Std:
                case ProbeType.Temp:
                    // A plain left probe can only pair with the right one, and only when the right
                    // probe type supports RECD; otherwise there is no mono ear.
                    result = VsmDevEnumUtils.SupportsRECD(probeTypeRight) ? EarStates.Right : EarStates.None;
                    break;

                case ProbeType.RecdStd:
                    // A left RecdStd gives Left against a plain right probe and Right against a
                    // right RecdTemp; any other right type gives None.
                    if (probeTypeRight == ProbeType.Std || probeTypeRight == ProbeType.Temp)
                    {
                        result = EarStates.Left;
                    }
                    else if (probeTypeRight == ProbeType.RecdTemp)
                    {
                        result = EarStates.Right;
                    }
                    else
                    {
                        result = EarStates.None;
                    }
                    break;

                case ProbeType.RecdTemp:
                    // A left RecdTemp gives None when the right probe is also RecdTemp or missing,
                    // and Left in every other case.
                    result = (probeTypeRight == ProbeType.RecdTemp || probeTypeRight == ProbeType.NotConnected) ? EarStates.None : EarStates.Left;
                    break;
            }

            // Then set the probes to this value
            RuntimeState.MonoProbe = result;
        }


        /// <summary>
        /// Re-raises firmware upgrade progress with this service as the sender, so subscribers see
        /// the service rather than the device manager.
        /// </summary>
        private void deviceManager_OnFWUpgradeProgress(object sender, UpgradeFirmwareProgressEventArgs e)
        {
            UpgradeFirmwareProgress(this, e);
        }

        /// <summary>
        /// Forwards scan progress. When the scanned port count reaches the total, the scan is
        /// complete and the known-devices list is announced as updated.
        /// </summary>
        private void deviceManager_OnDeviceScanProgress(object sender, DeviceScanProgressEventArgs e)
        {
            DeviceScanProgress(this, e);

            // Detect steady state "cache update" and go and notify the UI to display the database
            if (e.Value.PortsScanned == e.Value.PortsTotal)
            {
                SendNotification(this, new NotificationEventArgs(new ObjectChangedNotification(9652, Configuration.PersistedConfiguration.KnownDevices, ObjectChangedNotification.NotificationAction.Updated)));
            }
        }

        /// <summary>
        /// Triggered by the stop measurement because the UCL is reached
        /// Puts the measurement in pause and sends event to the UI
        /// </summary>
        private void deviceManager_stopMeasurementBecauseUclReached()
        {
            // Any state other than Paused counts as playing, so a repeated UCL event while already
            // paused does nothing.
            bool isPlaying = this.playerControl.PlayingState != PlayState.Paused;

            if (isPlaying)
            {
                bool imcError = false;
                // In IMC mode with the module hidden, the error goes through the IMC command
                // handler, and imcError then suppresses the Warning event, so the condition is
                // reported only once.
                if (ImcMode && !imcCommandHandler.ModuleVisible)
                {
                    imcCommandHandler.SetPreMeasurementEndedErrorEvent(new ErrorInformation
                    {
                        ErrorCode = ErrorCode.FailureStopMeasurementUclReached,
                        ErrorDescription = string.Format(StringResource.strStopUclReached, EnumTypeConverter.ConvertToString(Configuration.RemMeasurementSettings.MaxSplAtTM))
                    });
                    imcError = true;
                }
                // Playback is paused in both reporting paths.
                this.playerControl.Play(PlayState.Paused); // pausing the measurement
                OdsTrace.Instance.WriteVerbose("Measurement stopped because UCL is reached");

                if (!imcError)
                {
                    Warning(this, new WarningEventArgs(ErrorCode.FailureStopMeasurementUclReached, System.Guid.Empty, String.Format(StringResource.strStopUclReached, EnumTypeConverter.ConvertToString(Configuration.RemMeasurementSettings.MaxSplAtTM))));
                }
            }

        }

        /// <summary>
        /// Passes the original sender on unchanged, unlike the progress relays above.
        /// </summary>
        private void deviceManager_RequestLicenseKey(object sender, RequestLicenseKeyEventArgs e)
        {
            RequestLicenseKey(sender, e);
        }

        private void RelayWarning(object sender, WarningEventArgs e)
        {
            // A feedback warning pauses playback only outside IMC mode. Every warning is relayed,
            // whatever its code.
            if (e.ErrorCode == ErrorCode.FailureFeedbackDetected && !ImcMode)
            {
                playerControl.Play(PlayState.Paused);
            }

            Warning(sender, e);
        }

        /// <summary>
        /// Builds the device manager on the first access and returns the same instance after that,
        /// so every subscription below is made exactly once. Every member that goes through this
        /// property creates the manager if it does not exist yet.
        /// </summary>
        private DeviceManager DeviceManager
        {
            get
            {
                if (deviceManager == null)
                {

                    // The cast binds before the multiplication, so the full-scale RMS level is
                    // truncated first. Example: 94.7 becomes 94, then 940.
                    MeasurementParameters parameters = new MeasurementParameters(DataHandler.Storage, Configuration.PersistedConfiguration.TubeCalibration,
                                                   Configuration.PersistedConfiguration.RoomCalibration.RoomCalibration161Left, Configuration.PersistedConfiguration.RoomCalibration.RoomCalibration161Right,
                                                   (int)Configuration.ReadOnly.Calibration.FullScaleLevelRMS * 10, RuntimeState, AppliedOEGCurve);

                    deviceManager = new DeviceManager(parameters, Configuration.PersistedConfiguration, ProbeTubeCalibrationNormativeArea);
                    deviceManager.ReferenceSignalInfo = ReferenceSignalInfo;

                    // Local coupler handling starts from the persisted setting that the coupler
                    // measurement always runs first for RECD.
                    deviceManager.HandleCouplerInfoLocally = configuration.PersistedConfiguration.RecdAlwaysCouplerMeasurementFirst;
                    deviceManager.OnCouplerInfoChanged += RemServiceInterface_CouplerInfoChanged;
                    deviceManager.Warning += RelayWarning;
                    deviceManager.UseCsvLogger = configuration.ReadOnly.DebugValidation.UseCsvLogger;
                    Configuration.RemMeasurementSettings.ClosedProbeDetectionChanged += RemMeasurementSettings_ClosedProbeDetectionChanged;
                    // Called once immediately, so feedback and closure detection are configured
                    // from the current settings before any change event arrives.
                    RemMeasurementSettings_ClosedProbeDetectionChanged();

                    // Must connect directly so the dispose of services and internal logic happens at once
                    deviceManager.OnDisconnected += directOnDisconnect;

                    //Synchronize events to the UI thread using LocalOnDisconnectAsync ( Wrapper in the abstract base class for Asynchronous delagate )
                    LocalOnDisconnectAsync += deviceManager_OnDisconnected;

                    // The direct handler runs first, and the Async wrapper then carries the event
                    // onto the UI thread, as for disconnect above.
                    deviceManager.OnConnected += directOnConnect;

                    //Synchronize events to the UI thread using LocalConnectAsync
                    LocalOnConnectAsync += deviceManager_OnConnected;
                    deviceManager.OnDeviceFound += deviceManager_OnDeviceFound;
                    deviceManager.OnDeviceError += deviceManager_OnDeviceError;
                    deviceManager.OnDeviceObjectChanged += deviceManager_OnDeviceObjectChanged;
                    deviceManager.OnFWUpgradeProgress += deviceManager_OnFWUpgradeProgress;
                    deviceManager.OnNewFWAvailable += deviceManager_OnNewFWAvailable;

                    deviceManager.OnDeviceScanProgress += deviceManager_OnDeviceScanProgress;

                    deviceManager.OnRequestLicenseKey += deviceManager_RequestLicenseKey;

                    deviceManager.OnRoomCalibrationChanged += deviceManager_OnRoomCalibrationChanged;

                    deviceManager.StopMeasurementBecauseUclReached += deviceManager_stopMeasurementBecauseUclReached;

                    // Hit box connect and disconnect use the same direct-plus-async pattern, but
                    // subscribe to the hit box device itself.
                    deviceManager.DcHitBox.Device.ConnectedChanged += directOnHitBox_ConnectedChanged;
                    LocalOnHitBoxConnectAsync += deviceManager_LocalOnHitBoxConnectAsync;
                    LocalOnHitBoxDisconnectAsync += deviceManager_LocalOnHitBoxDisconnectAsync;
                }
                return deviceManager;
            }
        }

        #region connect to the RefMicCalibration service
        /// <summary>
        /// Connecting for calibration keeps the FreeFit connection held until Disconnect releases
        /// it.
        /// </summary>
        bool IRefMicCalibration.Connect(IWin32Window ownerWindow)
        {
            //If we're not already connected to FittingDetails we should establish a connection to it as we need to lock and stop some functionallity to make the RefMic calibration nominal
            return RetainFreeFitConnection(ownerWindow);
        }

        void IRefMicCalibration.Disconnect()
        {
            ReleaseFreeFitConnection();
        }
        #endregion

        #region RefmicCalibration service
        /// <summary>
        /// Returns the probe status reported by the device manager, or Missing after showing an
        /// error dialog if any step throws.
        /// </summary>
        ProbeStatus IRefMicCalibration.StartCalibration(EarStates ear, bool externalSound)
        {
            try
            {
                // StopCalibration's finally block resets the context to Measurement.
                playbackContext = PlaybackContext.RefMicCalibration;

                // Each call adds a subscription, so every StartCalibration must be paired with
                // StopCalibration, which removes it.
                DeviceManager.OnDataReady += relay_DataReady;

                // This is to stop the calibrated probe's auto calibration from damping the probe reaction while performing RefMic calibration.
                // Auto calibration will restart by FittingDetails/Target when measuring Response or IP20.
                if (ear == EarStates.Left)
                {
                    // An initial calibration saved by an earlier run is reapplied with Password 2.
                    // Otherwise the current calibration is read with auto calibration stopped and
                    // kept for later runs. Only Left and Right match here, so Both changes no
                    // probe calibration.
                    if (InitialProbeCalLeft != null)
                    {
                        InitialProbeCalLeft.Password = 2;
                        DeviceManager.SetProbeCalibration(ear, InitialProbeCalLeft);
                    }
                    else
                        InitialProbeCalLeft = DeviceManager.GetProbeCalibration(ear, true);     //  stop the AC on probe, record the id's and order/sub-order
                }
                if (ear == EarStates.Right)
                {
                    if (InitialProbeCalRight != null)
                    {
                        InitialProbeCalRight.Password = 2;
                        DeviceManager.SetProbeCalibration(ear, InitialProbeCalRight);
                    }
                    else
                        InitialProbeCalRight = DeviceManager.GetProbeCalibration(ear, true);    //  stop the AC on probe, record the id's and order/sub-order
                }

                // With external sound, no tone is played. Otherwise the configured tone file,
                // resolved against the install directory, plays on the primary output at
                // calibration volume -40.
                if (!externalSound)
                {
                    String CalFile = InstalledInfo.BaseDirectory;
                    String ToneFile = Configuration.RefMicCalibrationFile;
                    playerControl.StartCalibration(Path.Combine(CalFile, ToneFile), OutputSelection.Primary, EarStates.Left, false);
                    playerControl.CalibrationVolume = -40;
                    playerControl.PlayCalibrationSound();
                }

                // Compares the reference microphone with the measurement microphone on the
                // requested ear, using the MOST rate and two-level averaging.
                FftParameters calibrationParameter = new FftParameters(ear, FftRate.MOST, AveragingLevel.Average2, Microphones.Reference, Microphones.Measurement, 500, 100, 10, MeasurementPacketStyle.Default);
                return DeviceManager.StartRefMicCalibration(calibrationParameter);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ErrorCode.FailureRefMicCalibrationStart, ex, true);
                return ProbeStatus.Missing;
            }
        }

        /// <summary>
        /// The finally block always removes the data subscription and restores the Measurement
        /// context, even when stopping the sound or the measurement throws.
        /// </summary>
        void IRefMicCalibration.StopCalibration()
        {
            try
            {
                // The player may not exist, so it is checked before stopping; the device
                // measurement is stopped either way.
                if (playerControl != null)
                {
                    playerControl.StopCalibrationSound();
                    playerControl.StopCalibration();
                }

                DeviceManager.StopMeasurement(false);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ErrorCode.FailureRefMicCalibrationStart, ex, true);
            }
            finally
            {
                DeviceManager.OnDataReady -= relay_DataReady;
                playbackContext = PlaybackContext.Measurement;
            }
        }

        /// <summary>
        /// Returns null after showing an error dialog if the read fails, so callers must handle
        /// null.
        /// </summary>
        ProbeCalibrationData IRefMicCalibration.GetProbeCalibration(EarStates ear)
        {
            try
            {
                return DeviceManager.GetProbeCalibration(ear, true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ErrorCode.FailureProbeCalibrationRead, ex, true);
                return null;
            }
        }

        /// <summary>
        /// Errors are shown in a dialog and not rethrown, so callers cannot tell a failed write
        /// from a successful one.
        /// </summary>
        void IRefMicCalibration.SetProbeCalibration(EarStates ear, ProbeCalibrationData newCalibration)
        {
            try
            {
                DeviceManager.SetProbeCalibration(ear, newCalibration);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ErrorCode.FailureRefMicCalibrationStart, ex, true);
            }
        }

        /// <summary>
        /// A successful save clears both ears' initial calibrations, so the next StartCalibration
        /// reads fresh values from the device. After a failed save they are kept.
        /// </summary>
        void IRefMicCalibration.SaveProbeCalibration(EarStates ear, int password)
        {
            try
            {
                DeviceManager.SaveProbeCalibration(ear, password);
                InitialProbeCalRight = InitialProbeCalLeft = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowExceptionDialog(ErrorCode.FailureRefMicCalibrationStart, ex, true);
                return;
            }
        }


        #endregion

        /// <summary>
        /// Tracks visible test tabs only when the whole configuration chain down to RemTestTabs is
        /// present.
        /// </summary>
        private void TrackFeaturesOnNewSession()
        {
            if (configuration.PersistedConfiguration != null &&
                    configuration.PersistedConfiguration.PluginConfiguration != null &&
                    configuration.PersistedConfiguration.PluginConfiguration.RemTestTabs != null)
            {
                configuration.PersistedConfiguration.PluginConfiguration.RemTestTabs.TrackVisibleTMs();
            }
        }

        /// <summary>
        /// Both pass-through properties create the device manager if it does not exist yet.
        /// </summary>
        public Dictionary<EarStates, ProbeType> AttachedProbeType { get { return DeviceManager.AttachedProbeType; } }
        public IOtoAirFwUpgrInfo FirmwareUpgradeInterface { get { return DeviceManager.FirmwareUpgradeInterface; } }

        /// <summary>
        /// Copies the data handler's currently selected REUG curve into each ear's stored record.
        /// </summary>
        public void UpdateAppliedReug()
        {
            Storage[Ear.Left].Record.AppliedReugCurve = DataHandler.GetCurrentSelectedAppliedReugCurve(Ear.Left);
            Storage[Ear.Right].Record.AppliedReugCurve = DataHandler.GetCurrentSelectedAppliedReugCurve(Ear.Right);
        }

        /// <summary>
        /// Reacts to a coupler info change from the device manager by rebuilding only the affected
        /// ear from the current adapter and earpiece settings.
        /// </summary>
        void RemServiceInterface_CouplerInfoChanged(object sender, EarStates ear)
        {
            UpdateCouplerInfoUsingConfiguration(ear);
        }

        public void UpdateCouplerInfoUsingConfiguration(EarStates earStates = EarStates.Both)
        {
            UpdateCouplerInfo(configuration.RemMeasurementSettings.CouplerAdapter, configuration.RemMeasurementSettings.Earpiece, earStates);
        }

        /// <summary>
        /// Rebuilds each requested ear's coupler info. Device data is preferred, then the stored
        /// coupler curve, otherwise the info is cleared. This method reads the deviceManager field
        /// directly, so it relies on the DeviceManager property having created it.
        /// </summary>
        public void UpdateCouplerInfo(CouplerAdapter adapter, BriteMex.Data.RemHit.Rem200_4.TEarpiece earPiece, EarStates earStates)
        {
            foreach (EarStates ear in GetEarStates(earStates))
            {
                string sourceForLog = null;
                CouplerInfo info = CouplerInfo[ear];
                
                // When not connected, the info is cleared and the adapter, earpiece and log entry
                // are all skipped.
                if (!deviceManager.IsFreeFitConnected(false))
                {
                    // Device will be new soon. No use in tracking this
                    info.ClearMeasurement();
                }
                else
                {
                    if (RecdLogic.CanCouplerInfoBeUsed(deviceManager.CouplerInfo[ear, adapter], adapter, earPiece))
                    {
                        // CouplerInfo from device
                        info.InitializeFrom(deviceManager.CouplerInfo[ear, adapter]);
                        sourceForLog = "Device";
                    }
                    else
                    {
                        // Get CouplerInfo from stored measurements
                        Storage.Record record = Storage[ToEar(ear)].Record;

                        // Entry 1 of ResponseIp20 must exist before its Passout curve is read and
                        // converted to the coupler curve format.
                        if (record[TestType.ResponseIp20].GetValueOrNull(1) != null && RecdLogic.CanCouplerCurveInStorageBeUsed(record, configuration.RemMeasurementSettings))
                        {
                            info.CouplerType = record.CouplerCurveCouplerType;
                            info.MeasurementTime = record.CouplerCurveMeasurementDate;
                            CurveHelpers.CastR161CurveToR21Curve(record[TestType.ResponseIp20][1].Measurement[StorageCurveType.Passout].cB.FftPoints, info.CouplerCurve);

                            sourceForLog = "Data";
                        }
                        else
                        {
                            // Nothing usefull
                            info.ClearMeasurement();
                        }
                    }
                    // The adapter and earpiece are recorded whatever the source, including after a
                    // clear.
                    info.CouplerAdapter = adapter;
                    info.Earpiece = earPiece;
                    OdsTrace.Instance.WriteVerbose("UpdateCouplerInfo(" + ear + "): " + info +
                                                                (sourceForLog == null ? "" : " From " + sourceForLog));
                }
            }


            // Raised once with the original selection, even if no ear changed.
            CouplerInfoChanged(this, new BriteMex.Plugin.EventArgs<EarStates>(earStates));
        }

        /// <summary>
        /// Copies the waveform's Passout points into the coupler curve, skipping -32767 entries and
        /// packing the rest from index 1, with index 0 set to -32767. Example: points -32767, 10,
        /// -32767, 12 give curve[0] = -32767, curve[1] = 10 and curve[2] = 12. Later curve entries
        /// keep their old values.
        /// </summary>
        void StoreCouplerInfoLocal(EarStates earState)
        {
            int index = 0;
            CouplerInfo[earState].CouplerCurve[0] = -32767;
            foreach (int value in Storage[ToEar(earState)].Record[TestType.Waveform][0].Measurement[StorageCurveType.Passout].cB.FftPoints)
            {
                if (value != -32767)
                {
                    index++;
                    CouplerInfo[earState].CouplerCurve[index] = value;
                }
            }
            // Uses local time as the measurement time.
            CouplerInfo[earState].MeasurementTime = DateTime.Now;
            OdsTrace.Instance.WriteVerbose("StoreCouplerInfoLocal(" + earState + "): " + CouplerInfo[earState]);
            CouplerInfoChanged(this, new BriteMex.Plugin.EventArgs<EarStates>(earState));
        }

        /// <summary>
        /// Created on first access with Left and Right entries only, so indexing with Both throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<EarStates, CouplerInfo> CouplerInfo
        {
            get
            {
                if (couplerInfo == null)
                {
                    couplerInfo = new Dictionary<EarStates, CouplerInfo>();
                    couplerInfo.Add(EarStates.Left, new CouplerInfo());
                    couplerInfo.Add(EarStates.Right, new CouplerInfo());
                }
                return (couplerInfo);
            }
        }

        /// <summary>
        /// Clears the measurement for each ear in the selection without raising CouplerInfoChanged.
        /// </summary>
        public void ClearCouplerInfo(EarStates probeselection)
        {
            foreach (EarStates ear in GetEarStates(probeselection))
                CouplerInfo[ear].ClearMeasurement();
        }

        public bool HandleCouplerInfoLocally
        {
            get
            {
                return DeviceManager.HandleCouplerInfoLocally;
            }
            set
            {
                DeviceManager.HandleCouplerInfoLocally = value;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the device manager does not implement
        /// ISoundPresenter.
        /// </summary>
        public Dictionary<Ear, string> RecdSoundPresenterId
        {
            get
            {
                return ((ISoundPresenter)DeviceManager).Identifier;
            }
        }

        /// <summary>
        /// Pushes the feedback and closure detection thresholds to the device manager. Only the
        /// closure on/off flag comes from the measurement settings; every other value comes from
        /// the read-only configuration.
        /// </summary>
        private void RemMeasurementSettings_ClosedProbeDetectionChanged()
        {
            var ro = Configuration.ReadOnly;
            var rm = Configuration.RemMeasurementSettings;
            DeviceManager.SetupFeedbackDetection(ro.Feedback_RangeLo, ro.Feedback_RangeHi, ro.Feedback_SmoothOrder, ro.Feedback_PeakLevel, ro.Feedback_PeakWidth, ro.Feedback_LRSymmetry);
            DeviceManager.SetupClosureDetection(ro.Closure_FlagRangeLo, ro.Closure_FlagRangeHi, ro.Closure_GainRangeLo, ro.Closure_GainRangeHi, rm.ClosedProbeDetection, ro.Closure_FlagRate, ro.Closure_GainThr);
        }


        /// <summary>
        /// The same dictionary is handed to the device manager when it is created.
        /// </summary>
        public Dictionary<Ear, SignalInfo> ReferenceSignalInfo { get { return this.referenceSignalInfo; } }
    }
}
