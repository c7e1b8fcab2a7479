/*
 * Session and device-connection handling for the service: entry deletion, comments and reference
 * audiograms go to DataHandler, usually scoped to the test type derived from the current test
 * modality, while connection, scanning and calibration calls go to DeviceManager. Connecting
 * FreeFit first checks the Windows default sound card, in Engineer mode attaches the configured
 * headphone and speaker devices, and then asks DeviceManager to connect. RetainFreeFitConnection
 * and ReleaseFreeFitConnection form a pair around a temporary connection marked by
 * configurationConnectionActive, which ConnectFreeFit also reads. Tube calibration start
 * subscribes relay_DataReady and switches playbackContext, so StopCalibration must follow to
 * unsubscribe and restore the Measurement context.
 */
using BriteMex.Plugin.Rem.Logic.Interfaces;
using System;
using System.Windows.Forms;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Rem.Utility;
using System.Xml.Serialization;




namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public partial class RemServiceInterface:
        ServiceInterfaceEventSync, 
        IService,
        BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IServiceBase,
        IDeviceControl,
        BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ITubeCalibration,
        BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.IRefMicCalibration,
        BriteMex.Plugin.Rem.Logic.Interfaces.IDeviceHandling,
        BriteMex.Plugin.Rem.Logic.Interfaces.ITargetRules, 
        IDisposable,
        BriteMex.Plugin.Rem.Logic.Interfaces.IProbeTypeProvider,
        BriteMex.Plugin.Rem.Logic.Interfaces.IConfigurationHandler, 
        BriteMex.Plugin.Rem.Logic.Interfaces.IStimulusCorrection,     
        IParkingSensor 
    {
        public void DeleteAllFftCurves(EarStates ear)
        {
            // TM2Test turns the current test modality into a test type, so only that test type's
            // entries for the given ear are removed and other test types are left as they are.
            this.DataHandler.DeleteAllEntries(ear, BriteMex.Plugin.Rem.Data.StateStore.Helpers.TM2Test(_RuntimeState.CurrentTestModality));
        }

        public void CopyCurvesToClipboard(EarStates ear, int[] curveNos)
        {
            // CopyToClipboard does the formatting and gets this service, Storage and DataHandler
            // along with the chosen curve numbers; the modality decides which curves are meant.
            CopyToClipboard.CopyCurvesToClipboard(ear, _RuntimeState.CurrentTestModality, this, Storage, this.DataHandler, curveNos);
            // The tracking key is the fixed prefix plus the modality name, e.g.
            // "PmmCopyToClipboard.TargetMeasurement" when the TargetMeasurement modality is
            // active.
            BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature(string.Format("PmmCopyToClipboard.{0}", runtimeState.CurrentTestModality.ToString()));
        }

        public void DeleteEntry(EarStates ear, int id)
        {
            // The id is looked up only within the test type of the current modality; use the
            // overload below when the test type must not depend on the active modality.
            this.DataHandler.DeleteEntry(ear, BriteMex.Plugin.Rem.Data.StateStore.Helpers.TM2Test(_RuntimeState.CurrentTestModality), id);
        }

        public void DeleteEntry(EarStates ear, int id, BriteMex.Plugin.Rem.Data.StateStore.TestType testType)
        {
            // The caller's test type is used as given, whatever the current modality is.
            this.DataHandler.DeleteEntry(ear, testType, id);
        }

        public void DeleteAllEntries(EarStates ear, BriteMex.Plugin.Rem.Data.StateStore.TestType testType)
        {
            this.DataHandler.DeleteAllEntries(ear, testType);
        }

        public void SaveComment(int entryID, BriteMex.Plugin.Rem.DataTypes.Ear ear, string comment)
        {
            // The comment is stored under the current modality's test type, so an entryID is
            // matched only within that test type.
            this.DataHandler.SaveComment(BriteMex.Plugin.Rem.Data.StateStore.Helpers.TM2Test(_RuntimeState.CurrentTestModality), entryID, ear, comment);
        }

        /// <summary>
        /// Both flags are read from DataHandler on every access and are never cached here.
        /// </summary>
        public bool RemEditAllowedLeft { get { return this.DataHandler.RemEditAllowedLeft; } }
        public bool RemEditAllowedRight { get { return this.DataHandler.RemEditAllowedRight; } }

         
        /// <summary>
        /// The actions come from DataHandler on every read, so callers see its current list.
        /// </summary>
        public BriteMex.Plugin.IAction[] AudiogramActions { get { return this.DataHandler.AudiogramActions; } }

        public void SetReferenceAudiogram(BriteMex.Plugin.IAction actionLeft, BriteMex.Plugin.IAction actionRight)
        {
            // Either side may be null and is then left unchecked; any non-audiogram action throws
            // before DataHandler is called, so a bad right action also stops the left one from
            // being set.
            if (actionLeft != null) { if (actionLeft.ActionData.ActionId.DataType != DataType.Audiogram) { throw new ArgumentOutOfRangeException("action", "DataType must be Audiogram"); } }
            if (actionRight != null) { if (actionRight.ActionData.ActionId.DataType != DataType.Audiogram) { throw new ArgumentOutOfRangeException("action", "DataType must be Audiogram"); } }
            this.DataHandler.SetReferenceAudiogram(actionLeft, actionRight);
        }

        public BriteMex.Plugin.IAction GetReferenceAudiogram(BriteMex.Plugin.EarStates ear, out DataType dataType)
        {
            // Only Left and Right are accepted; Both or any other value throws and DataHandler is
            // not called.
            switch (ear)
            {
                case EarStates.Left:
                case EarStates.Right:
                    // The out data type is fixed by ear and not read from the returned action:
                    // Left gives LeftSwccomm and Right gives RightSwccomm.
                    dataType = ear == EarStates.Left ? DataType.LeftSwccomm : DataType.RightSwccomm;
                    return this.DataHandler.GetReferenceAudiogram(ear);
                default:
                    throw new ArgumentOutOfRangeException("ear", "ear must be Left or Right");
            }
        }


        public void NewSession()
        {
            // Stored data is cleared before the configuration reset and before the calibration
            // flags are cleared, so later steps see an empty session.
            this.DataHandler.Reset();
            Configuration.Reset();
            // Spectrum calibration is marked invalid for both values of the second argument, so
            // neither variant carries over into the new session.
            SetSpectrumCalibrationValid(false, false);
            SetSpectrumCalibrationValid(false, true);
            FittingDetailsChanged = false;
            // The setting is read after Configuration.Reset above, so the value in effect after
            // the reset decides whether probe info is cleared for both ears.
            if (configuration.PersistedConfiguration.RecdAlwaysCouplerMeasurementFirst)
            {
                DeviceManager.ClearProbeInfo(EarStates.Both);
            }


            // Feature tracking runs before subscribers are notified.
            TrackFeaturesOnNewSession();

            // send notification to all subcribers
            if (NewSessionEvent != null)
            {
                // Subscribers are notified last, so handlers see data, configuration and
                // calibration state already reset.
                NewSessionEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set back to false by NewSession; nothing in this part sets it to true.
        /// </summary>
        public bool FittingDetailsChanged
        {
            get; set;
        }


        public void RepairConnection()
        {
            // The known-devices notification goes out only when DeviceManager reports a successful
            // repair; it carries the selected device as an Update.
            if (DeviceManager.RepairConnection(configuration.PersistedConfiguration.UseOnlyOTOairVolatile))
            {
                DeviceInfo deviceInfo = Configuration.PersistedConfiguration.SelectedDevice;
                SendNotification(this, new BriteMex.Plugin.NotificationEventArgs(new BriteMex.Plugin.ObjectChangedNotification((int)BriteMex.Plugin.NotificationId.PmmKnownDevices, deviceInfo, BriteMex.Plugin.ObjectChangedNotification.NotificationAction.Update)));
            }
        }


        public void ConnectHitBox(ConnectAction action, IWin32Window ownerWindow)
        {
            // Connect checks the sound card and then connects; Disconnect forwards to
            // DeviceManager; AbortConnection only writes a trace line.
            switch (action)
            {
                case ConnectAction.Connect:
                    try
                    {
                        // This check catches its own exceptions, so it can raise a warning but can
                        // never stop the HitBox connect that follows.
                        CheckDefaultSoundCardSelection(BriteMex.Plugin.Rem.Types.MeasurementDevice.HitBox);
                        DeviceManager.ConnectHitBox();
                    }
                    catch
                    {
                        //re-throw after publishing so that eventual clients still get the actual exception
                        ConnectionFailed(this, new EventArgs());

                        // A bare throw rethrows the original exception with its stack trace after
                        // ConnectionFailed subscribers have been told.
                        throw;
                    }
                    break;
                case ConnectAction.Disconnect:
                    DeviceManager.DisconnectHitBox();
                    break;
                case ConnectAction.AbortConnection:
                    OdsTrace.Instance.WriteInfo("HitBox connection aborted");
                    break;
            }
        }


        public bool IsHitBoxConnected()
        {
            return DeviceManager.IsHitBoxConnected();
        }

        public bool IsOtoAirAvailable()
        {
            return DeviceManager.IsOtoAirAvailable();
        }

        public void ConnectFreeFit(ConnectAction action, IWin32Window ownerWindow)
        {
            // The owner window is stored before the switch, so it is kept for every action,
            // Disconnect and Abort included.
            tmpOwnerWindow = ownerWindow;

            switch (action)
            {
                case ConnectAction.Connect:
                    try
                    {
                        // A new connection is attempted only when DeviceManager reports no FreeFit
                        // link; if it reports one while the runtime state says Disconnected, the
                        // else branch forces a reconnect, and any other connected state is left
                        // alone.
                        if (!DeviceManager.IsFreeFitConnected(false))
                        {
                            // Check which soundcard is selected
                            CheckDefaultSoundCardSelection(BriteMex.Plugin.Rem.Types.MeasurementDevice.FreeFit);

                            // Non-patient measurements only
                            if (RuntimeState.RunningMode == BriteMex.Plugin.Rem.Types.RunningMode.Engineer)
                            {
                                // In Engineer mode a failed sound-device connection (unsupported
                                // mode or missing license) leaves the switch before
                                // DeviceManager.Connect; ConnectionFailed is not raised on this
                                // path, and the warning from ConnectSoundDevices is the only
                                // signal.
                                if (ConnectSoundDevices(action, ownerWindow) != BriteMex.Plugin.Rem.ErrorCode.Success)
                                    break;
                            }

                            // The UseOnlyOTOairVolatile setting is passed through on every
                            // connect, reconnect and scan in this file.
                            DeviceManager.Connect(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);

                            // don't wake up status if we are in middle of configuration since the connection is to be dropped after the configuration
                            if (!configurationConnectionActive)
                            {
                                // Skipped while RetainFreeFitConnection holds a configuration
                                // connection, so that temporary link never shows a Connecting
                                // status.
                                _RuntimeState.ConnectionStateFreeFit = BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Connecting;
                                connecting = true; // don't disable measurements while connecting
                            }
                        }
                        else if (_RuntimeState.ConnectionStateFreeFit == BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Disconnected)
                        {
                            // this should be indication of state mismatch between _RuntimeState.ConnectionState and DeviceManager.IsConnected()
                            OdsTrace.Instance.WriteError("RECOVERY: Disconnect and connect because of state mismatch between _RuntimeState.ConnectionState and DeviceManager.IsConnected()");
                            // force re-connect
                            DeviceManager.Disconnect();
                            // Disconnect comes before Connect so DeviceManager starts a fresh link
                            // and the runtime state can be brought back in line.
                            DeviceManager.Connect(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
                        }
                    }
                    catch(BriteMex.License.DeviceLicenseException ex)
                    {
                        // An UnknownDevice license failure gives no warning, but ConnectionFailed
                        // is still raised; license exceptions are handled here and not rethrown.
                        if (ex.Reason != BriteMex.License.DeviceLicenseExceptionReason.UnknownDevice)
                        {
                            GiveWarning(BriteMex.Plugin.Rem.ErrorCode.NotLicensed, Guid.Empty, ex.Message);
                        }
                        ConnectionFailed(this, new EventArgs());
                    }
                    catch
                    {
                        //re-throw after publishing so that eventual clients still get the actual exception
                        ConnectionFailed(this, new EventArgs());

                        throw;
                    }

                    break;
                case ConnectAction.Disconnect:

                    // Non-patient measurements only
                    if (RuntimeState.RunningMode == BriteMex.Plugin.Rem.Types.RunningMode.Engineer)
                    {
                        // The sound devices are released before the FreeFit link; on the
                        // disconnect path ConnectSoundDevices always returns Success, so its
                        // result carries nothing here.
                        ConnectSoundDevices(action, ownerWindow);
                    }

                    DeviceManager.DisconnectFreeFit();

                    break;
                case ConnectAction.AbortConnection:

                    // Non-patient measurements only
                    if (RuntimeState.RunningMode == BriteMex.Plugin.Rem.Types.RunningMode.Engineer)
                    {
                        ConnectSoundDevices(action, ownerWindow);
                    }
                    // Engineer-mode sound devices are disconnected first, the same as for
                    // Disconnect, and then the pending FreeFit connect is aborted.
                    DeviceManager.AbortConnect();
                    break;
            }
        }

        public void CheckDefaultSoundCardSelection(BriteMex.Plugin.Rem.Types.MeasurementDevice measurementDevice)
        {
            // This is what we are going to check for
            const string AuricalHitString = "AURICAL HIT";

            // Warning itself
            BriteMex.Plugin.Rem.Types.WarningEventArgs warning;

            // Two independent checks, one for FreeFit and one for HitBox, and each raises its
            // warning once while its flag stays set. The catch-all below hides every failure from
            // the sound-device queries, so callers never see an exception from this method.
            try
            {
                // Verify FreeFit is the measurement device
                if (measurementDevice == BriteMex.Plugin.Rem.Types.MeasurementDevice.FreeFit && RuntimeState.CurrentTestModality != BriteMex.Plugin.Rem.Types.TestModality.VC)
                {
                    // Make sure we are using Windows Vista (or later)
                    if (System.Environment.OSVersion.Version.Major > 5 && Configuration.PersistedConfiguration.Devices != null)
                    {
                        // Check if an audiometer sound card is selected
                        if (Configuration.PersistedConfiguration.Devices.IsAnyAuricalAudDeviceSelected() || Configuration.PersistedConfiguration.Devices.IsAnyDragonflyDeviceSelected())
                        {
                            // Change default soundcard to silent
                            BriteMex.SoundUtility.SoundcardHandler.SwitchDefaultSoundcardFromAudiometerToSilent();
                        }
                    }

                    // Verify that warning has not already been shown
                    if (defaultSoundcardSelectedWarningShown == false && Configuration.PersistedConfiguration.Devices != null)
                    {
                        if ((Configuration.PersistedConfiguration.Devices.SpeakerDevice != null && BriteMex.SoundUtility.DSDev.IsDeviceDefaultRender(Configuration.PersistedConfiguration.Devices.SpeakerDevice.FriendlyName))
                          || (Configuration.PersistedConfiguration.Devices.HeadphoneDevice != null && BriteMex.SoundUtility.DSDev.IsDeviceDefaultRender(Configuration.PersistedConfiguration.Devices.HeadphoneDevice.FriendlyName)))
                        {
                            // Warning 26 "The Windows configured sound card for audio output is the same as what is selected in noahLink"
                            warning = new BriteMex.Plugin.Rem.Types.WarningEventArgs(BriteMex.Plugin.Rem.ErrorCode.DefaultSoundCardSelected, defaultSoundCardSelectionWarningId, StringResource.strDefaultSoundCardSelected);
                            Warning(this, warning);

                            // Raise flag for displayed warning
                            defaultSoundcardSelectedWarningShown = true;
                        }
                    }
                }

                // Verify HitBox is the measurement device
                if (measurementDevice == BriteMex.Plugin.Rem.Types.MeasurementDevice.HitBox)
                {
                    // Verify that warning has not already been shown
                    if (hitBoxAsDefaultSoundcardWarningShown == false)
                    {
                        // Check if MAD is the default soundcard
                        if (BriteMex.SoundUtility.DSDev.IsDeviceDefaultRender(AuricalHitString) || BriteMex.SoundUtility.DSDev.IsDeviceDefaultCaptureDevice(AuricalHitString))
                        {
                            // Warning 27 "The Windows configured sound card is AURICAL HIT"
                            warning = new BriteMex.Plugin.Rem.Types.WarningEventArgs(BriteMex.Plugin.Rem.ErrorCode.HitBoxAsDefaultSoundCard, hitBosAsDefaultSoundCardWarningId, StringResource.strHitBoxAsDefaultSoundCard);
                            Warning(this, warning);

                            // Raise flag for displayed warning
                            hitBoxAsDefaultSoundcardWarningShown = true;
                        }
                    }
                }
            }
            catch
            { 
                // Do nothing
            }
        }


        public BriteMex.Plugin.Rem.ErrorCode ConnectSoundDevices(ConnectAction action, IWin32Window ownerWindow)
        {
            // With no configuration or no device list, nothing is done and Success is returned.
            if (Configuration.PersistedConfiguration != null
                    && Configuration.PersistedConfiguration.Devices != null)
            {
                // Disconnect and AbortConnection release each of the three devices that has a
                // handler and always end in Success.
                if (action == ConnectAction.Disconnect || action == ConnectAction.AbortConnection)
                {
                    if (Configuration.PersistedConfiguration.Devices.HeadphoneDevice != null
                        && Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler != null)
                    {
                        Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler.Disconnect();
                    }
                    if (Configuration.PersistedConfiguration.Devices.SpeakerDevice != null
                        && Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler != null)
                    {
                        Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler.Disconnect();
                    }
                    if (Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice != null
                        && Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice.DeviceHandler != null)
                    {
                        Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice.DeviceHandler.Disconnect();
                    }
                }

                if (action == ConnectAction.Connect)
                {
                    // On Connect the devices are tried in order: headphone, then speaker, then
                    // secondary speaker. The first failure returns at once, so devices already
                    // connected stay connected and later ones are not tried.
                    if (Configuration.PersistedConfiguration.Devices.HeadphoneDevice != null
                        && Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler != null)
                    {    
                        if(!Configuration.PersistedConfiguration.Devices.HeadphoneDevice.DeviceHandler.Connect(ownerWindow))
                        {
                            GiveWarning(BriteMex.Plugin.Rem.ErrorCode.REMModeNotSupported, Guid.Empty, StringResource.REMModeNotSupported);
                            return BriteMex.Plugin.Rem.ErrorCode.REMModeNotSupported;
                        }
                        // A device matching these fixed USB product and vendor ids needs the sound
                        // card feature license; the check runs after Connect has already
                        // succeeded.
                        bool isRawAuricalDevice = (Configuration.PersistedConfiguration.Devices.HeadphoneDevice.USB_ID.PID == 0x1a && Configuration.PersistedConfiguration.Devices.HeadphoneDevice.USB_ID.VID == 0xc33);
                        // The null-coalescing true means an undetermined license result counts as
                        // licensed, so only an explicit false blocks the device.
                        bool isAuricalMADLicensed = BriteMex.LowLevelUtility.LazySingletonBase<BriteMex.License.FeatureLicenseControl>.Instance.IsFeatureEnabled(BriteMex.License.ControledFeatures.AuricalSoundCard)??true;
                        if (isRawAuricalDevice && !isAuricalMADLicensed)
                        {
                            GiveWarning(BriteMex.Plugin.Rem.ErrorCode.DragonflyNoSoundCardLicense, Guid.Empty, StringResource.AuricalSoundCardIsNotLicensed);
                            return BriteMex.Plugin.Rem.ErrorCode.DragonflyNoSoundCardLicense;
                        }
                    }

                    if (Configuration.PersistedConfiguration.Devices.SpeakerDevice != null
                        && Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler != null)
                    {
                        if (!Configuration.PersistedConfiguration.Devices.SpeakerDevice.DeviceHandler.Connect(ownerWindow))
                        {
                            GiveWarning(BriteMex.Plugin.Rem.ErrorCode.REMModeNotSupported, Guid.Empty, StringResource.REMModeNotSupported);
                            return BriteMex.Plugin.Rem.ErrorCode.REMModeNotSupported;
                        }
                        // The same connect-then-license check as for the headphone, applied to the
                        // speaker.
                        bool isRawAuricalDevice = (Configuration.PersistedConfiguration.Devices.SpeakerDevice.USB_ID.PID == 0x1a && Configuration.PersistedConfiguration.Devices.SpeakerDevice.USB_ID.VID == 0xc33);
                        bool isAuricalMADLicensed = BriteMex.LowLevelUtility.LazySingletonBase<BriteMex.License.FeatureLicenseControl>.Instance.IsFeatureEnabled(BriteMex.License.ControledFeatures.AuricalSoundCard)??true;
                        if (isRawAuricalDevice && !isAuricalMADLicensed)
                        {
                            GiveWarning(BriteMex.Plugin.Rem.ErrorCode.DragonflyNoSoundCardLicense, Guid.Empty, StringResource.AuricalSoundCardIsNotLicensed);
                            return BriteMex.Plugin.Rem.ErrorCode.DragonflyNoSoundCardLicense;
                        }
                    }
                    if (Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice != null
                        && Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice.DeviceHandler != null)
                    {
                        if(!Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice.DeviceHandler.Connect(ownerWindow))
                        {
                            GiveWarning(BriteMex.Plugin.Rem.ErrorCode.REMModeNotSupported, Guid.Empty, StringResource.REMModeNotSupported);
                            return BriteMex.Plugin.Rem.ErrorCode.REMModeNotSupported;
                        }
                        // The same check again for the secondary speaker.
                        bool isRawAuricalDevice = (Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice.USB_ID.PID == 0x1a && Configuration.PersistedConfiguration.Devices.SecondarySpeakerDevice.USB_ID.VID == 0xc33);
                        bool isAuricalMADLicensed = BriteMex.LowLevelUtility.LazySingletonBase<BriteMex.License.FeatureLicenseControl>.Instance.IsFeatureEnabled(BriteMex.License.ControledFeatures.AuricalSoundCard)??true;
                        if (isRawAuricalDevice && !isAuricalMADLicensed)
                        {
                            GiveWarning(BriteMex.Plugin.Rem.ErrorCode.DragonflyNoSoundCardLicense, Guid.Empty, StringResource.AuricalSoundCardIsNotLicensed);
                            return BriteMex.Plugin.Rem.ErrorCode.DragonflyNoSoundCardLicense;
                        }
                    }
                }
            }
            // Success is also returned when no device has a handler at all.
            return BriteMex.Plugin.Rem.ErrorCode.Success;
        }


        public bool RetainFreeFitConnection(IWin32Window ownerWindow)
        {
            tmpOwnerWindow = ownerWindow;

            // When FreeFit is already connected, the else branch returns true without setting
            // configurationConnectionActive, so a later ReleaseFreeFitConnection leaves that
            // pre-existing link alone.
            if (!DeviceManager.IsFreeFitConnected(false))
            {
                // The wait handle is reset before connecting, so only a signal from this attempt
                // can satisfy the wait below.
                OnConnectedReceived.Reset();
                // A selected device with a non-empty Bluetooth address is required; otherwise
                // nothing is connected and an ApplicationException is thrown.
                if (Configuration.PersistedConfiguration.SelectedDevice == null ||
                    Configuration.PersistedConfiguration.SelectedDevice.BluetoothAddress == "")
                {
                    throw new ApplicationException(String.Format(StringResource.strNoDeviceSelected, Configuration.PersistedConfiguration));
                }
                // The flag is set before Connect, so ConnectFreeFit skips the Connecting status
                // while this configuration connection is being made.
                configurationConnectionActive = true;
                SelectedDevice = Configuration.PersistedConfiguration.SelectedDevice;
                try
                {
                    DeviceManager.Connect(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
                }
                catch(BriteMex.License.DeviceLicenseException ex)
                {
                    if (ex.Reason != BriteMex.License.DeviceLicenseExceptionReason.UnknownDevice)
                    {
                        GiveWarning(BriteMex.Plugin.Rem.ErrorCode.NotLicensed, Guid.Empty, ex.Message);
                    }
                    configurationConnectionActive = false;
                    // A license failure clears the flag and returns false; the UnknownDevice
                    // reason is silent, the same as in ConnectFreeFit.
                    return false;
                }

                // Sound devices are connected here whatever the running mode, and their result is
                // not checked.
                ConnectSoundDevices(ConnectAction.Connect, ownerWindow);
                // Waits at most 20000 ms (20 s) for the connected signal; on timeout the flag is
                // cleared and false returned without disconnecting.
                if (!OnConnectedReceived.WaitOne(20000, false))
                {
                    OdsTrace.Instance.WriteInfo("Wait for local Connect failed");
                    configurationConnectionActive = false;
                    return false;
                }
            }
            else
            {
                return DeviceManager.IsFreeFitConnected(false);
            }

            // The flag stays true only if DeviceManager confirms the link, so Release acts only on
            // a connection that really came up here.
            configurationConnectionActive = DeviceManager.IsFreeFitConnected(false);
            return DeviceManager.IsFreeFitConnected(false);
        }

        public void ReleaseFreeFitConnection()
        {
            // Does nothing unless RetainFreeFitConnection set the flag.
            if (configurationConnectionActive)
            {
                // In TargetMeasurement the FreeFit link and the sound devices are always dropped.
                if (RuntimeState.CurrentTestModality == BriteMex.Plugin.Rem.Types.TestModality.TargetMeasurement)
                {
                    DeviceManager.DisconnectFreeFit();
                    ConnectSoundDevices(ConnectAction.Disconnect, null);
                }
                else
                {
                    // In other modalities a BluetoothBle link is kept open; the runtime state is
                    // then taken from DeviceManager, and sound devices are released only if the
                    // link ended up disconnected.
                    if(DeviceManager.CurrentConnectionTechnology() != ConnectionTechnology.BluetoothBle)
                    {
                        DeviceManager.DisconnectFreeFit();
                    }  
                    RuntimeState.ConnectionStateFreeFit = DeviceManager.IsFreeFitConnected(false) ? BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Connected : BriteMex.Plugin.Shared.Vsm.Types.ConnectionState.Disconnected;
                    if (RuntimeState.ConnectionStateFreeFit == ConnectionState.Disconnected)
                    {
                        ConnectSoundDevices(ConnectAction.Disconnect, null);
                    }
                }
                // Cleared on every path, so a second Release call does nothing.
                configurationConnectionActive = false;
            }
        }

        public void StartDeviceScanning(bool Repair)
        {
            // A single fixed device class value is passed to the scan together with the repair
            // flag.
            int[] deviceClass = {0x1f00};
            DeviceManager.DeviceScan(Repair, deviceClass, configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
        }

        public void RemoveDevice(DeviceInfo deviceInfo)
        {
            // The address is read first so the Removed notification can name the device that was
            // just removed, alongside the updated known-device list.
            string bluetoothAddress = deviceInfo.BluetoothAddress;
            DeviceManager.RemoveDevice(deviceInfo);

            SendNotification(this, new BriteMex.Plugin.NotificationEventArgs(new BriteMex.Plugin.ObjectChangedNotification((int)BriteMex.Plugin.NotificationId.PmmKnownDevices, Configuration.PersistedConfiguration.KnownDevices, BriteMex.Plugin.ObjectChangedNotification.NotificationAction.Removed, bluetoothAddress)));
        }

        public void AbortDeviceScanning()
        {
            DeviceManager.AbortDeviceScan();
        }

        public DeviceInfo DeviceInfoFreeFit
        {
            get
            {
                // Read from DeviceManager on every access.
                return DeviceManager.GetDeviceInfoFreeFit();
            }
        }

        public string GetBtTechnology()
        {
            // The reported technology depends on the UseOnlyOTOairVolatile setting.
            return DeviceManager.GetBtTechnology(configuration.PersistedConfiguration.UseOnlyOTOairVolatile);
        }

        /// <summary>
        /// Bluetooth name of a conneted AVCEL (FreeFit via Rem).
        /// </summary>
        public string BlueToothFriendlyName
        {
            get 
            {
                return DeviceManager.FriendlyName;
            }
            set
            {
                // Set friendlyname in logic module
                DeviceManager.FriendlyName = value;

                // Update friendlyname in UI
                DeviceInfo deviceInfo = Configuration.PersistedConfiguration.SelectedDevice;    
                // The notification carries the selected DeviceInfo as an Update, not the name
                // string itself.
                SendNotification(this, new BriteMex.Plugin.NotificationEventArgs(new BriteMex.Plugin.ObjectChangedNotification((int)BriteMex.Plugin.NotificationId.PmmKnownDevices, deviceInfo, BriteMex.Plugin.ObjectChangedNotification.NotificationAction.Update)));

            }
        }

        public DeviceInfo SelectedDevice
        {
            get
            {
                return DeviceManager.SelectedDevice;
            }
            set
            {
                // Unlike BlueToothFriendlyName, setting this sends no notification.
                DeviceManager.SelectedDevice = value;
            }
        }

        public object GetDeviceObject(DeviceObjectId deviceObjectId)
        {
            // The id is forwarded unchanged; the type of the returned object depends on
            // DeviceManager.
            return DeviceManager.get_DeviceObject(deviceObjectId);
        }

        public void SetDeviceObject(DeviceObjectId deviceObjectId, object deviceObject)
        {
            DeviceManager.set_DeviceObject(deviceObjectId, deviceObject);
        }

        public void UpgradeFirmware()
        {
            DeviceManager.FWUpgrade();
        }

        ProbeStatus BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ITubeCalibration.StartCalibration(EarStates earStates, bool useAuricalHitSpeaker)
        {
            EarStates ear = earStates;

            // A handler is attached on every start and removed in StopCalibration, so starts and
            // stops must be paired or relay_DataReady runs more than once per packet.
            DeviceManager.OnDataReady += relay_DataReady;
            this.playbackContext = PlaybackContext.ProbeTubeCalibration;
            // Measurement state is reported before any hardware setup, so listeners treat the
            // calibration as running even if a later step throws.
            OnMeasurementStateChanged(BriteMex.Plugin.Rem.Types.MeasurementState.Measurement);

            string baseDir = BriteMex.Utility.InstalledInfo.BaseDirectory;
            string calibrationCurveFilename = Configuration.ReadOnly.Calibration.TubeCalibrationFile;

            //select HIT Box sound card in mad
            if (useAuricalHitSpeaker)
            {
                // With the HitBox speaker, a missing HitBox is connected, which may throw after
                // ConnectionFailed is raised; if it is already connected, the measurement device
                // is set to FreeFit instead.
                if (!DeviceManager.IsHitBoxConnected())
                {
                    ConnectHitBox(ConnectAction.Connect, null);
                }
                else
                {
                    DeviceManager.MeasurementDevice = BriteMex.Plugin.Rem.Types.MeasurementDevice.FreeFit;
                }
            }
            else
            {
                DeviceManager.MeasurementDevice = BriteMex.Plugin.Rem.Types.MeasurementDevice.FreeFit;
            }

            // The tube calibration file is the configured file name under the installation base
            // directory; output goes to the HitBox or the DSP according to the flag.
            playerControl.StartCalibration(System.IO.Path.Combine(baseDir, calibrationCurveFilename), 
                useAuricalHitSpeaker ? OutputSelection.Hitbox : OutputSelection.Dsp, ear, false);

            // prepare sparc measurement
            FftParameters fftParameters = new FftParameters(ear, FftRate.Rate8, AveragingLevel.Level950, Microphones.Probe, Microphones.Reference, 500, 100, 10, MeasurementPacketStyle.Normal);

            // Worked example: HitBox targets 80 dB, otherwise 70 dB; with FullScaleLevelRMS 100
            // and a file level of -20 dB of full scale, HitBox volume is 80 - (100 + -20) = 0.
            double calibrationLevel = useAuricalHitSpeaker ? 80.0 : 70.0;             
            double calibFullScaleLevelRMS = Configuration.ReadOnly.Calibration.FullScaleLevelRMS;
            double calibrationTubeCalibrationFileDbOfFullScale    = Configuration.ReadOnly.Calibration.TubeCalibrationFileDbOfFullScale;
            double calibrationVolume = calibrationLevel - (calibFullScaleLevelRMS + calibrationTubeCalibrationFileDbOfFullScale);

            playerControl.CalibrationVolume = calibrationVolume;

            // The level is passed in tenths, so 80.0 becomes 800 and 70.0 becomes 700.
            ProbeStatus probeStatus = DeviceManager.StartMeasurementTC(fftParameters, (int)(calibrationLevel*10));
            // The player's measurement ear is set to Both after the measurement starts, whatever
            // ear was requested.
            playerControl.SoundControl.MeasurementEar = EarStates.Both;
            playerControl.PlayCalibrationSound();

            // On OS major version 5 or below, a HitBox calibration also starts a dummy HitBox
            // measurement.
            if (useAuricalHitSpeaker && Environment.OSVersion.Version.Major <= 5)
            {
                // in Win7/Vista, dummy measurement is done in RemLogic 

                // start/stop dummy MAD measurement, needed for mad to switch to speaker ouput
                DeviceManager.StartDummyHitBoxMeasurement();
            }      

            return probeStatus;

        }

        void BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.ITubeCalibration.StopCalibration()
        {
            // Sound is stopped before the calibration itself, and only when a player exists.
            if (playerControl != null)
            {
                playerControl.StopCalibrationSound();
                playerControl.StopCalibration();           
            }

            // The dummy stop runs on OS major version 5 or below even if this calibration did not
            // use the HitBox.
            if (Environment.OSVersion.Version.Major <= 5)
            {
                DeviceManager.StopDummyHitBoxMeasurement();
            }

            // The handler is removed only after the measurement stops, undoing the subscription
            // made at start.
            DeviceManager.StopMeasurement(ImcMode);
            DeviceManager.OnDataReady -= relay_DataReady;
            // NotRunning is reported only while the context is still ProbeTubeCalibration; the
            // context then goes back to Measurement in every case.
            if(playbackContext == PlaybackContext.ProbeTubeCalibration) OnMeasurementStateChanged(BriteMex.Plugin.Rem.Types.MeasurementState.NotRunning);
            this.playbackContext = PlaybackContext.Measurement;
        }
    }
}
