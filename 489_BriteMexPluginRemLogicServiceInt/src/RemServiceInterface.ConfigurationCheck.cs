/*
 * Connects to and disconnects from the measurement device and the sound player, checks that a
 * usable sound and measurement device are configured, and reacts to events raised by the device
 * manager and the player. CheckConfiguration is the main entry: it sets up the player, then either
 * connects the HitBox or stores the persisted device in SelectedDevice. A successful connect runs
 * through deviceManager_OnConnected, which stores the device's identity and reads probe
 * calibration and coupler data, each of which disconnects on failure, and only then records the
 * connection state. A failed connect can be retried once when deviceManager_OnDeviceError has
 * stored the user's retry choice in retryConnection. Player state changes start, stop, pause or
 * save measurements, and oldPlayState filters out repeated states.
 */
using System;
using System.Timers;
using System.Windows.Forms;

using IxbeVel.MediaConfiguration;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.RequiredMeasurements.Interface;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.License;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.IMC;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface {
    public partial class RemServiceInterface :
        ServiceInterfaceEventSync, IService, IServiceBase, IDeviceControl, ITubeCalibration, IRefMicCalibration, IDeviceHandling,
        ITargetRules, IDisposable, IProbeTypeProvider, IConfigurationHandler, IStimulusCorrection, IParkingSensor {

        /// <summary>
        /// Only tries to connect while the state is NotConnected. In any other state, including
        /// Connecting, it returns true without an attempt. A missing OTOair dongle is passed to the
        /// dialog handler, and any other exception is rethrown to the caller.
        /// </summary>
        public bool RetainFreeFitConnectionWithRetry(IWin32Window ownerWindow) {
            if (RuntimeState.DeviceConnectionState == ConnectionState.NotConnected) {
                try {
                    RetainFreeFitConnection(ownerWindow);
                } catch (Exception x) {
                    if (x is NoOTOairFoundException) {
                        // The result starts as None, so if no handler sets dialogResult the method
                        // returns false without retrying.
                        var e = new DialogResultEventArgs(DialogResult.None);
                        RequestNoOtoairFoundDialog(this, e);
                        // The retry below is recursive, so each further missing-dongle failure
                        // shows the dialog again until the user picks something other than Yes or
                        // No. After a Yes or No this call returns whatever the retry returned.
                        if (e.dialogResult == DialogResult.Yes || e.dialogResult == DialogResult.No) {
                            if (e.dialogResult == DialogResult.Yes) {
                                // Yes turns off the OTOair-only setting before the retry, so the
                                // next attempt is not restricted to OTOair. No retries with the
                                // setting left as it was.
                                configuration.PersistedConfiguration.UseOnlyOTOairVolatile = false;
                            }
                            return RetainFreeFitConnectionWithRetry(ownerWindow);
                        }
                        return false;
                    }
                    throw x;
                }
            }

            return true;
        }

        /// <summary>
        /// The fitting mode stored in the measurement settings picks the device: HitBox disconnects
        /// the HitBox, and every other mode takes the FreeFit path.
        /// </summary>
        public void CloseConnectionToDevice() {
            if (configuration.RemMeasurementSettings.FittingDetails.FittingMode == FittingMode.HitBox) {
                ConnectHitBox(ConnectAction.Disconnect, null);
            } else {
                CloseConnectionToFreeFit();
            }
        }

        /// <summary>
        /// NotConnected sends CancelConnecting just as Connecting does, so a pending attempt is
        /// cancelled even before the state has moved to Connecting. Any other state sends nothing.
        /// </summary>
        public void CloseConnectionToFreeFit() {
            if (RuntimeState.ConnectionStateFreeFit == ConnectionState.Connected) {
                ConnectFreeFit(ConnectAction.Disconnect, null);
            } else if (RuntimeState.ConnectionStateFreeFit == ConnectionState.Connecting) {
                ConnectFreeFit(ConnectAction.CancelConnecting, null);
            } else if (RuntimeState.ConnectionStateFreeFit == ConnectionState.NotConnected) {
                ConnectFreeFit(ConnectAction.CancelConnecting, null);
            }
            // Playback is stopped after the connection handling in every case where a player
            // exists and is not already stopped.
            if (PlayerControl != null && PlayerControl.PlayingState != PlayState.Stopped) {
                PlayerControl.Play(PlayState.Stopped);
            }
        }

        /// <summary>
        /// Returns OK, or the first problem found as a ConfigurationStatus. With silent set, most
        /// problems are returned without showing a warning. In non-silent mode the user may be
        /// offered reconfiguration through a ReconfigureNotification.
        /// </summary>
        public ConfigurationStatus CheckConfiguration(MeasurementDevice measurementDevice, bool silent = false) {
            if (measurementDevice == MeasurementDevice.HitBox) {
                // Passing true forces the devices to be enumerated again and the player to be set
                // up, even if it was already set up.
                ValidatePlayerConfiguration(true);
                if (IsHitBoxConnected()) {
                    return DeviceManager.CheckHitBox(silent);
                } else {
                    // Exactly one connect attempt is made. If the HitBox is still not connected
                    // afterwards, the result is HitBoxStateError.
                    ConnectHitBox(ConnectAction.Connect, null);
                    if (IsHitBoxConnected()) {
                        return DeviceManager.CheckHitBox(silent);
                    } else {
                        return ConfigurationStatus.HitBoxStateError;
                    }
                }
            } else {
                // The sound devices are checked only in Audiometry mode. CheckPlayerConfiguration
                // only queries the configuration; it does not set up the player.
                if (RuntimeState.RunningMode == RunningMode.Audiometry) {
                    ConfigurationStatus status = CheckPlayerConfiguration(false);
                    if (status != ConfigurationStatus.OK) {
                        // If any defined speaker or headphone device needs to be powered on, the
                        // failure is treated as a powered-off device rather than a busy one.
                        if (configuration.PersistedConfiguration.Devices != null &&
                            (configuration.PersistedConfiguration.Devices.SpeakerDevice != null &&
                             configuration.PersistedConfiguration.Devices.SpeakerDevice.PowerOnRequired
                             || configuration.PersistedConfiguration.Devices.HeadphoneDevice != null &&
                             configuration.PersistedConfiguration.Devices.HeadphoneDevice.PowerOnRequired)) {
                            if (silent) {
                                return ConfigurationStatus.SoundDevicePowerOffError;
                            } else {
                                GiveWarning(ErrorCode.PowerOnRequired, Guid.Empty, StringResource.strPowerOnRequired);
                                // When validation succeeds after the power-on warning, the code
                                // falls through to the selected-device check below. Only a second
                                // failure returns early, with the status of a fresh validation.
                                if (ValidatePlayerConfiguration(false) != ConfigurationStatus.OK) {
                                    if (!silent && SendNotification != null) {
                                        SendNotification(null,
                                            new NotificationEventArgs(new ReconfigureNotification()));
                                    }
                                    return ValidatePlayerConfiguration(false);
                                }
                            }
                        } else {
                            if (silent) {
                                return ConfigurationStatus.SoundDeviceBusyError;
                            } else {
                                // GiveWarning returns a bool, and the reconfiguration notification
                                // is sent only when that result is true.
                                if (GiveWarning(ErrorCode.SoundDeviceConnectError, Guid.Empty,
                                    StringResource.strNoSoundDeviceDefined + "\r\n\r\n" +
                                    StringResource.strRunWizard)) {
                                    if (SendNotification != null) {
                                        SendNotification(null,
                                            new NotificationEventArgs(new ReconfigureNotification()));
                                    }
                                }
                                // Returns the validation status directly, even OK, so this path
                                // skips the selected-device check and leaves SelectedDevice
                                // unchanged.
                                return ValidatePlayerConfiguration(false);
                            }
                        }
                    } else {
                        // The configuration checked out, so this call sets up the player if it is
                        // not already set up. Of the connect results, only SpeakerDeviceRequired
                        // is turned into an error; all other codes are ignored.
                        ValidatePlayerConfiguration(false);
                        if (ConnectSoundDevices(ConnectAction.Connect, null) == ErrorCode.SpeakerDeviceRequired) {
                            return ConfigurationStatus.SoundDeviceBusyError;
                        }
                    }
                } else {
                    // Modes other than Audiometry set up the player without checking its result.
                    ValidatePlayerConfiguration(false);
                }

                // A device whose Bluetooth address is an empty string counts as no device
                // selected.
                if (Configuration.PersistedConfiguration.SelectedDevice == null
                    || Configuration.PersistedConfiguration.SelectedDevice.BluetoothAddress == "") {
                    if (silent) {
                        return ConfigurationStatus.FreeFitDeviceRequired;
                    } else {
                        if (GiveWarning(ErrorCode.SelectDeviceRequired, Guid.Empty,
                            StringResource.strNoRemDeviceDefined + "\r\n\r\n" + StringResource.strRunWizard)) {
                            if (SendNotification != null) {
                                SendNotification(null, new NotificationEventArgs(new ReconfigureNotification()));
                            }
                        }
                        // The configuration is read again after the warning and notification.
                        // Event handlers run synchronously, so a device stored while the
                        // notification was being handled is picked up here and the result is OK.
                        if (Configuration.PersistedConfiguration.SelectedDevice != null
                            && Configuration.PersistedConfiguration.SelectedDevice.BluetoothAddress != "") {
                            SelectedDevice = configuration.PersistedConfiguration.SelectedDevice;
                            return ConfigurationStatus.OK;
                        } else {
                            return ConfigurationStatus.FreeFitDeviceRequired;
                        }
                    }
                } else {
                    // Copies the persisted device into SelectedDevice, which
                    // deviceManager_OnConnected later writes the friendly name and serial number
                    // back onto.
                    SelectedDevice = configuration.PersistedConfiguration.SelectedDevice;
                }
            }

            return ConfigurationStatus.OK;
        }

        /// <summary>
        /// Read-only counterpart of ValidatePlayerConfiguration. It reports whether a validated
        /// configuration with a speaker exists, but it never calls SetupPlayer.
        /// </summary>
        private ConfigurationStatus CheckPlayerConfiguration(bool reEnumerate) {
            if (PlayerControl.PlayerIsSetup && !reEnumerate) {
                return ConfigurationStatus.OK;
            }

            var deviceConfiguration = PlayerControl.GetValidatedDeviceConfiguration();

            // A missing speaker is an error even when a headphone device is present.
            if (deviceConfiguration == null || deviceConfiguration.SpeakerDevice == null) {
                return ConfigurationStatus.SoundDeviceBusyError;
            } else {
                return ConfigurationStatus.OK;
            }
        }

        /// <summary>
        /// Unlike CheckPlayerConfiguration, this passes the validated configuration to SetupPlayer
        /// before judging it, even when that configuration is null or lacks a speaker. The second
        /// half of the condition reduces to a check that SpeakerDevice is null.
        /// </summary>
        private ConfigurationStatus ValidatePlayerConfiguration(bool reEnumerate) {
            if (PlayerControl.PlayerIsSetup && !reEnumerate) {
                return ConfigurationStatus.OK;
            }

            var deviceConfiguration = PlayerControl.GetValidatedDeviceConfiguration();
            PlayerControl.SetupPlayer(deviceConfiguration);

            if (deviceConfiguration == null || deviceConfiguration != null && deviceConfiguration.SpeakerDevice == null) {
                return ConfigurationStatus.SoundDeviceBusyError;
            } else {
                return ConfigurationStatus.OK;
            }
        }

        /// <summary>
        /// While a configuration connection is active, the connect event only sets
        /// OnConnectedReceived and the normal LocalOnConnect handling is skipped.
        /// </summary>
        private void directOnConnect(object sender, ConnectEventArgs e) {
            if (!configurationConnectionActive) {
                LocalOnConnect(sender, e);
            } else {
                OnConnectedReceived.Set();
            }
        }

        private void deviceManager_OnConnected(object sender, ConnectEventArgs e) {
            // Cleared first, so that a device error arriving after this point is reported as an
            // operation error rather than offered as a connection retry.
            connecting = false;

            if (e.Success) {
                DeviceObjectChanged(this,
                    new DeviceObjectEventArgs(DeviceObjectId.PmmDeviceInfo,
                    DeviceManager.get_DeviceObject(DeviceObjectId.PmmDeviceInfo)));

                // Usage tracking runs only while connectionOneShot is false. Setting the flag
                // afterwards stops later connects from being tracked again.
                if (!connectionOneShot) {
                    TrackingAnalyst.Instance.TrackFeature("PmmDevice.FreeFit");
                    switch (DeviceManager.CurrentConnectionTechnology()) {
                        case ConnectionTechnology.Microsoft:
                            TrackingAnalyst.Instance.TrackFeature("PMMFreeFitConnection.UsingMicrosoftStack");
                            break;
                        case ConnectionTechnology.OTOair:
                            TrackingAnalyst.Instance.TrackFeature("PMMFreeFitConnection.UsingOTOair");
                            break;
                        default:
                            TrackingAnalyst.Instance.TrackFeature("PMMFreeFitConnection.UsingUnknownStack");
                            break;
                    }
                    connectionOneShot = true;
                }

                // Copies the connected device's friendly name and serial number into the persisted
                // selection. This relies on SelectedDevice having been set in the persisted
                // configuration.
                configuration.PersistedConfiguration.SelectedDevice.BluetoothFriendlyName =
                    DeviceManager.SelectedDevice.BluetoothFriendlyName;
                configuration.PersistedConfiguration.SelectedDevice.SerialNumber = DeviceManager.SelectedDevice.SerialNumber;

                // Both reads warn and disconnect on their own when they fail. Returning here
                // leaves ConnectionStateFreeFit unchanged and the IMC handler is not told about
                // the connection.
                if (!ReadAndCheckRefMicCalibration()) {
                    return;
                }

                if (!ReadRecdDataFromProbes()) {
                    return;
                }

                // The stored state comes from asking the device manager again, not from e.Success
                // alone.
                if (DeviceManager.IsFreeFitConnected(false)) {
                    _RuntimeState.ConnectionStateFreeFit = ConnectionState.Connected;
                } else {
                    _RuntimeState.ConnectionStateFreeFit = ConnectionState.NotConnected;
                }

                if (ImcCommandHandler != null) {
                    ImcCommandHandler.OnConnectionStateChanged(_RuntimeState.ConnectionStateFreeFit);
                }

                // In sound level meter mode the measurement starts as soon as the device is ready.
                if (RuntimeState.RunningMode == RunningMode.SoundLevelMeter) {
                    StartSlmMeasurement();
                }
            } else {
                // The state defaults to Connection_failed and becomes Connection_retried only when
                // a retry is started below.
                BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum state =
                    BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Connection_failed;

                _RuntimeState.ConnectionStateFreeFit = ConnectionState.NotConnected;

                ConnectionFailed(this, new EventArgs());

                // retryConnection holds the user's answer from deviceManager_OnDeviceError. It is
                // cleared before reconnecting, so one agreement gives one retry; a second failure
                // reaches the IMC branch unless a new error sets the flag again.
                if (retryConnection) {
                    retryConnection = false;
                    state = BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Connection_retried;
                    // Reuses tmpOwnerWindow as the owner window for the retry's dialogs.
                    ConnectFreeFit(ConnectAction.Connect, tmpOwnerWindow);
                } else {
                    // The IMC handler hears about the failure only when no retry is started.
                    if (ImcCommandHandler != null) {
                        ImcCommandHandler.OnConnectionStateChanged(_RuntimeState.ConnectionStateFreeFit);
                    }
                }

                if (RuntimeState.RunningMode == RunningMode.SoundLevelMeter) {
                    // Sound level meter mode is told whether the connection failed or is being
                    // retried.
                    var noti = new BackgroundNoiseMeasurementByMeansOfRemNotification(null, null, state, 9653);
                    SendNotification(null, new NotificationEventArgs(noti));
                }
            }
        }

        /// <summary>
        /// Reads both probes' calibration, stores each serial number as that ear's identifier, and
        /// then checks the calibration unless IMC mode is on. It returns false only when a read
        /// fails, after warning and disconnecting. The result of the validity check does not affect
        /// the return value.
        /// </summary>
        public bool ReadAndCheckRefMicCalibration() {
            bool leftEar = false;
            try {
                _probecalibrationDataLeft = DeviceManager.GetProbeCalibration(EarStates.Left, false);
                // Set after the left read succeeds, so a ReceiveException names the probe that
                // failed. If the left read works and the right read throws, leftEar is true and
                // the message names the right probe.
                leftEar = true;
                _probecalibrationDataRight = DeviceManager.GetProbeCalibration(EarStates.Right, false);
                SetMono(_probecalibrationDataLeft, _probecalibrationDataRight);

                this.DeviceManager.Identifier[Ear.Left] = _probecalibrationDataLeft.CalibrationSN;
                this.DeviceManager.Identifier[Ear.Right] = _probecalibrationDataRight.CalibrationSN;
            } catch (ReceiveException x) {
                GiveWarning(ErrorCode.ReadCalibrationError, Guid.Empty,
                    string.Format("Error occured when reading calibration data from {0}.\r\nPlease try to connect to the FreeFit again.",
                    leftEar ? StringResource.strRightProbe : StringResource.strLeftProbe));
                DeviceManager.DisconnectFreeFit();
                return false;
            } catch (Exception x) {
                GiveWarning(ErrorCode.ReadCalibrationError, Guid.Empty, x.Message);
                DeviceManager.DisconnectFreeFit();
                return false;
            }

            // In IMC mode the expiry and uncalibrated warnings are skipped entirely.
            if (ImcMode == false) {
                CheckCurrentProbeRefMicCalibration();
            }
            return true;
        }

        /// <summary>
        /// Check the current probe reference-microphone calibration
        /// </summary>
        public ErrorCode CheckCurrentProbeRefMicCalibration() {
            // Returns OK when either ear's data has not been read yet. Otherwise it returns the
            // error code of the last warning raised: CalibrationExpired covers both ears, and the
            // Left and Right codes cover one ear.
            ErrorCode retVal = ErrorCode.OK;
            if (_probecalibrationDataLeft == null || _probecalibrationDataRight == null) {
                return ErrorCode.OK;
            }
            var leftCalibrationOK = CheckCalibrationOK(_probecalibrationDataLeft.ProbeStatusExt);
            var rightCalibrationOK = CheckCalibrationOK(_probecalibrationDataRight.ProbeStatusExt);
            // When either probe reports itself uncalibrated, the date checks are skipped and the
            // else branch warns about that instead.
            if (leftCalibrationOK & rightCalibrationOK) {
                DateTime expirationDateLeft = DateTime.MinValue;
                DateTime expirationDateRight = DateTime.MinValue;
                // Check that the calibrations are located within a valid interval
                var dateDiffOK
                    = CheckCalibrationDateOK(_probecalibrationDataLeft.ProbeStatusExt, _probecalibrationDataLeft.CalibrationDate,
                        Configuration.ReadOnly.Calibration.ProbeCalibrationIntervalInMonths, EarStates.Left, ref expirationDateLeft);
                if (dateDiffOK) {
                    // A current, non-overloaded calibration re-enables the both-ear warning id and
                    // that ear's warning id, so a later expiry can be warned about again under
                    // those ids.
                    if (_probecalibrationDataLeft.ProbeStatusExt != ProbeStatusExt.Overload) {
                        ExceptionHandler.EnableWarning(bothEarCalibrationWarningId);
                        ExceptionHandler.EnableWarning(leftEarCalibrationWarningId);
                    }
                }

                var dateDiff2OK
                    = CheckCalibrationDateOK(_probecalibrationDataRight.ProbeStatusExt, _probecalibrationDataRight.CalibrationDate,
                        Configuration.ReadOnly.Calibration.ProbeCalibrationIntervalInMonths, EarStates.Right, ref expirationDateRight);
                if (dateDiff2OK) {
                    if (_probecalibrationDataRight.ProbeStatusExt != ProbeStatusExt.Overload) {
                        ExceptionHandler.EnableWarning(bothEarCalibrationWarningId);
                        ExceptionHandler.EnableWarning(rightEarCalibrationWarningId);
                    }
                }

                // When both calibrations have expired, one combined warning is given under the
                // both-ear id instead of two separate ones.
                if (!dateDiffOK && !dateDiff2OK) {
                    var warningMessage = string.Format(
                            StringResource.strExpiredCalibrationBoth,
                            _probecalibrationDataLeft.CalibrationDate.ToShortDateString(),
                            expirationDateLeft.ToShortDateString(), _probecalibrationDataRight.CalibrationDate.ToShortDateString(), expirationDateRight.ToShortDateString());
                    retVal = ErrorCode.CalibrationExpired;
                    GiveWarning(retVal, bothEarCalibrationWarningId, warningMessage);
                } else {
                    if (!dateDiffOK) {
                        var warningMessage = string.Format(StringResource.strExpiredCalibrationLeft, _probecalibrationDataLeft.CalibrationDate.ToShortDateString(), expirationDateLeft.ToShortDateString());
                        retVal = ErrorCode.CalibrationExpiredLeft;
                        GiveWarning(retVal, leftEarCalibrationWarningId, warningMessage);
                    }
                    if (!dateDiff2OK) {
                        var warningMessage = string.Format(StringResource.strExpiredCalibrationRight, _probecalibrationDataRight.CalibrationDate.ToShortDateString(), expirationDateRight.ToShortDateString());
                        retVal = ErrorCode.CalibrationExpiredRight;
                        GiveWarning(retVal, rightEarCalibrationWarningId, warningMessage);
                    }
                }
            } else {
                // Uncalibrated probes reuse the expiry error codes but warn with Guid.Empty
                // instead of the per-ear warning ids.
                string warningMessage = null;
                if (!leftCalibrationOK && !rightCalibrationOK) {
                    warningMessage = StringResource.strUncalibratedBoth;
                    retVal = ErrorCode.CalibrationExpired;
                } else if (!leftCalibrationOK) {
                    warningMessage = StringResource.strUncalibratedLeft;
                    retVal = ErrorCode.CalibrationExpiredLeft;
                } else if (!rightCalibrationOK) {
                    warningMessage = StringResource.strUncalibratedRight;
                    retVal = ErrorCode.CalibrationExpiredRight;
                }
                if (warningMessage != null) {
                    GiveWarning(retVal, Guid.Empty, warningMessage);
                }
            }
            return retVal;
        }

        /// <summary>
        /// In local mode coupler data comes from the configuration only. Otherwise it is read from
        /// the probes, and the configuration is applied only when that read returns true. On any
        /// exception it warns, disconnects and returns false, which stops deviceManager_OnConnected
        /// before the connection state is recorded.
        /// </summary>
        public bool ReadRecdDataFromProbes() {
            try {
                if (HandleCouplerInfoLocally) {
                    UpdateCouplerInfoUsingConfiguration(EarStates.Both);
                } else {
                    if (DeviceManager.ReadCouplerInfoFromProbe(EarStates.Both)) {
                        UpdateCouplerInfoUsingConfiguration(EarStates.Both);
                    }
                }
            } catch (ReceiveException x) {
                OdsTrace.Instance.WriteError(
                    "Receive exception caught during connection when trying to read RECD data.");
                GiveWarning(ErrorCode.RecdReadError, Guid.Empty,
                    string.Format("Error occurred when reading coupler data from FreeFit.\r\nPlease try to connect to the FreeFit again.", new object[] { }));
                DeviceManager.DisconnectFreeFit();
                return false;
            } catch (Exception x) {
                GiveWarning(ErrorCode.RecdReadError, Guid.Empty, x.Message);
                DeviceManager.DisconnectFreeFit();
                return false;
            }
            return true;
        }

        private void playerControl_PlayStateChanged(object sender, EventArgs<PlayStateInfo> e) {
            string traceMessage = string.Format("Logic.ServiceInterface.playerControl_PlayStateChanged({0})\n",
                e.Value?.PlayState);
            OdsTrace.Instance.WriteVerbose(traceMessage);

            // Repeated states are ignored. Paused is never stored in oldPlayState, so a sequence
            // of Playing, Paused, Playing drops the second Playing as a repeat, while Paused
            // events always get through.
            if (oldPlayState == e.Value.PlayState) {
                return;
            }

            FftWindow fftWindow;
            if (e.Value.ButtonConfig.ButtonFunction == ButtonFunction.HpTt || e.Value.SignalType == SignalType.Internal ||
                e.Value.SignalType == SignalType.ExternalMediaGenerated || e.Value.SignalType == SignalType.Ambient) {
                // Hainish window when the output device is prop mic or when we are measuring Stragan or ambient noise
                // Hainish Window = No Hann window
                fftWindow = FftWindow.Hainish;
            } else {
                fftWindow = FftWindow.Hann;
            }

            // If the HpTT or ambient noise is routed to the prop mic we should not play it out on the receiver
            // because if the output is set to All when measuring ambient noise we would play out ambient noise  
            // even with the prop mic connected to ambient noise.
            bool playOnReceiver;
            if (e.Value.ButtonConfig.ButtonFunction == ButtonFunction.HpTt || e.Value.SignalType == SignalType.Ambient) {
                playOnReceiver = false;
            } else {
                playOnReceiver = true;
            }

            switch (e.Value.PlayState) {

            // Pausing during a measurement saves the result but sends no measurement-state change.
            case PlayState.Paused:
                switch (playbackContext) {
                case PlaybackContext.Measurement:
                    // The SII of the headroom record (another version's record, never written here) is
                    // left out: DataHandler.Sii.cs.
                    SaveMeasurement(e.Value);
                    break;
                default:
                    break;
                }
                break;

            case PlayState.Playing:
                switch (playbackContext) {

                case PlaybackContext.Measurement:
                    // The measurement starts with the event's settings, and whether it is routed
                    // to both ears comes from the event.
                    Measure(true, e.Value.SpectrumType, fftWindow, e.Value.AppliedOeg, playOnReceiver, 
                        e.Value.SignalType, calculatePercentiles: e.Value.ShowPercentiles, routeMeasurementToBothEars: e.Value.RouteMeasurementToBothEars, buttonConfig: e.Value.ButtonConfig);
                    sendMeasurementStateChanged(MeasurementState.Measuring, null);
                    break;
                default:
                    // Returning here, as in the other non-measurement cases, skips the
                    // oldPlayState update, so the same state arriving again is not filtered.
                    return;
                }

                break;

            case PlayState.Stopped:
                switch (playbackContext) {
                case PlaybackContext.Measurement:
                    // Stopping always passes false for routing to both ears, whatever the event
                    // says.
                    Measure(false, e.Value.SpectrumType, fftWindow, e.Value.AppliedOeg, playOnReceiver, 
                        e.Value.SignalType, calculatePercentiles: e.Value.ShowPercentiles, routeMeasurementToBothEars: false, buttonConfig: e.Value.ButtonConfig);
                    sendMeasurementStateChanged(MeasurementState.Idle, e.Value);
                    break;
                default:
                    return;
                }
                break;

            case PlayState.Paused_FFT:
                switch (playbackContext) {
                case PlaybackContext.Measurement: // This state should only ever be triggered by the Calibrate Tube function
                    DeviceManager.PauseMeasurement();
                    // Do not update State because we need to distinguish this from "real" pausing
                    break;
                default:
                    return;
                }
                break;

            case PlayState.Playing_FFT:
                switch (playbackContext) {
                case PlaybackContext.Measurement:
                    // Resuming the FFT reports Measuring again, which Paused_FFT never changed.
                    DeviceManager.ResumeMeasurementFFT();
                    sendMeasurementStateChanged(MeasurementState.Measuring, null);
                    break;
                default:
                    return;
                }
                break;

            default:
                return;
            }

            // Every handled state except Paused is stored, which gives the repeat filter above its
            // behaviour.
            if (e.Value.PlayState != PlayState.Paused) {
                oldPlayState = e.Value.PlayState;
            }
        }

        private void deviceManager_OnDeviceFound(object sender, DeviceInfoEventArgs e) {
            DeviceFound(this, e);
        }

        /// <summary>
        /// OnConnectedReceived is set on errors as well as on connects.
        /// </summary>
        private void deviceManager_OnDeviceError(object sender, ErrorEventArgs e) {
            if (configurationConnectionActive) {
                OnConnectedReceived.Set();
            }

            // During a connect, the user's answer to the retry warning is stored for the failure
            // branch of deviceManager_OnConnected. Any other error clears the retry and gives a
            // plain warning.
            if (connecting) {
                retryConnection = GiveWarningRetry(ErrorCode.ConnectionError, Guid.Empty, e.Exception.Message);
            } else {
                retryConnection = false;
                GiveWarning(ErrorCode.OperationError, Guid.Empty, e.Exception.Message);
            }
        }

        // Measurement button pressed - measure
        private void DeviceButtonPressed() {
            // Checked in order: an IMC2 handler ignores the button, and a licensed extended IMC
            // handler sends HardPress. Otherwise probe tube calibration ends calibration with
            // false, a parking sensor handler gets a MeasurementButton object, and an idle
            // measurement context ends calibration with true. A press during a running measurement
            // does nothing.
            if (ImcMode && imcCommandHandler is IMC2CommandHandler) {
                // Do nothing, relies on external event.
            } else if (ImcMode && imcCommandHandler.ExtendedMode &&
                        imcCommandHandler.FunctionalityLicensed(Functionality.MeasurementButton)) {
                // Hard press = Send external event
                imcCommandHandler.SendExternalEvent(ExternalEvent.HardPress);
            } else {
                if (playbackContext == PlaybackContext.ProbeTubeCalibration) {
                    DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.EndCalibration, false));
                } else if (_parkingSensorHandler != null) {
                    DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.MeasurementButton, null));
                } else if (playbackContext == PlaybackContext.Measurement) {
                    if (!measuring) {
                        DeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.EndCalibration, true));
                    }
                }
            }
        }

        private void deviceManager_OnDeviceObjectChanged(object sender, DeviceObjectEventArgs e) {
            // Button presses are handled here and are not forwarded. A DeviceState change
            // refreshes probe and coupler data before the event is forwarded; all other objects
            // are passed straight on.
            if (e.DeviceObjectId == DeviceObjectId.PmmButtonState) {
                DeviceButtonPressed();
            } else if (e.DeviceObjectId == DeviceObjectId.DeviceState) {
                ProbeChanged();
                DeviceObjectChanged(this, e);
            } else {
                DeviceObjectChanged(this, e);
            }
        }

        /// <summary>
        /// For each ear, reads coupler info from the probe when its type supports RECD and clears
        /// it otherwise, then applies the configuration to both ears and updates mono handling. The
        /// calibration data read here is kept in locals, so the fields used by
        /// CheckCurrentProbeRefMicCalibration are not updated.
        /// </summary>
        private void ProbeChanged() {
            var probeCalibrationDataLeft = DeviceManager.GetProbeCalibration(EarStates.Left, true);
            var probeCalibrationDataRight = DeviceManager.GetProbeCalibration(EarStates.Right, true);

            if (VsmDevEnumUtils.SupportsRECD(probeCalibrationDataLeft.ProbeType)) {
                DeviceManager.ReadCouplerInfoFromProbe(EarStates.Left);
            } else {
                ClearCouplerInfo(EarStates.Left);
            }

            if (VsmDevEnumUtils.SupportsRECD(probeCalibrationDataRight.ProbeType)) {
                DeviceManager.ReadCouplerInfoFromProbe(EarStates.Right);
            } else {
                ClearCouplerInfo(EarStates.Right);
            }

            UpdateCouplerInfoUsingConfiguration(EarStates.Both);
            SetMono(probeCalibrationDataLeft, probeCalibrationDataRight);
        }
    }
}
