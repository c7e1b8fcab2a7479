/*
 * Runs the sound level meter, forwards errors and configuration-wizard closes to imcCommandHandler
 * when it is present, and drives the floating live-feed window. StartSlm either starts a timer
 * that feeds fixed demo readings to SlmDataTimerCallBack or begins a silent device connection.
 * StartSlmMeasurement subscribes Storage_LiveDataChanged, which turns each live spectrum update
 * into a per-ear ambient-noise curve with a status per band and sends it as a Running
 * notification. StopSlm undoes whichever path slmDemoDevice selects. LaunchConfigurationWizard and
 * ConfigurationWizardClosed share a nesting counter, so the handler hears only the close that
 * brings it back to zero.
 */
using TestType = BriteMex.Plugin.Rem.Data.StateStore.TestType;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using TestTypeConfiguration = BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface.TestType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxbeVel.MediaConfiguration;
using IxbeVel.RequiredMeasurements.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using Storage = BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public partial class RemServiceInterface : ServiceInterfaceEventSync, IService, IServiceBase, IDeviceControl, IDisposable, ITubeCalibration, IRefMicCalibration,
        IDeviceHandling, IConfigurationHandler, ITargetRules, IProbeTypeProvider, IStimulusCorrection, IParkingSensor
    {
        /// <summary>
        /// The error is offered to the handler only when imcCommandHandler exists; the dialog flag
        /// is then set so the dialog shows only if the handler reports it did not handle the error.
        /// Without a handler the flag keeps the value the caller gave it.
        /// </summary>
        public void SendErrorEvent(ErrorOccurred error)
        {
            if (imcCommandHandler != null)
            {
                var handled = imcCommandHandler.SendErrorEvent(error.ErrorCode, error.Text);

                error.ShowErrorDialog = !handled;
            }
        }

        public void LaunchConfigurationWizard(int windowHandle, FittingMode fittingMode, ConfigurationAction configurationAction = ConfigurationAction.None)
        {
            RequestPmmConfigurationWizard.Invoke(this, new EventArgs<int, FittingMode, ConfigurationAction>(windowHandle, fittingMode, configurationAction));

            // Counts open wizards so ConfigurationWizardClosed can tell nested closes from the
            // last one. For example, two launches and then two closes take the count to 1, 2, 1
            // and 0, and only the final close reaches the handler.
            configurationWizardIndentLevel++;
        }

        public StimulusCorrection GetStimulusCorrection()
        {
            // ImcMode picks the source: the handler's correction in that mode, otherwise the one
            // persisted in the configuration.
            if (ImcMode)
                return imcCommandHandler.StimulusCorrection;
            else
                return configuration.PersistedConfiguration.StimulusCorrection;
        }

        public void ConfigurationWizardClosed()
        {
            if (imcCommandHandler != null)
            {
                configurationWizardIndentLevel--;

                // Only the close that returns the count to zero is forwarded, so inner wizards can
                // close without the handler being told.
                if (configurationWizardIndentLevel == 0)
                {
                    imcCommandHandler.ConfigurationWizardClosed();
                }
            }
        }

        // The sound-level-meter mode's ambient-noise tables, one value (dB) per band of the 25-band
        // ambient-noise curve: the noise floor with its offset and the loudspeaker directionality
        // correction. Their values are in no folder of the tree: PLACEHOLDERS, 0 dB in every band
        // (each measured band reads above the threshold of hearing, nothing is corrected).
        private static readonly double[] _noiseFloorIncludingOffset = new double[25];
        private static readonly double[] _directionalityCorrection = new double[25];

        /// <summary>
        /// Timer callback for the demo device. It builds a Running notification from a fixed
        /// reading in the same curve shape that Storage_LiveDataChanged produces. The timer's state
        /// argument is never read.
        /// </summary>
        private void SlmDataTimerCallBack(object dummy)
        {
            var slmCurve = new Dictionary<Ear, MeasuredAmbientNoiseCurve>
            {
                {Ear.Left, new MeasuredAmbientNoiseCurve()},
                {Ear.Right, new MeasuredAmbientNoiseCurve()},
            };

            foreach (var ear in EarValues)
            {
                // Fills bands 6 to 24, because i runs from 1 to 19 and is shifted by 5. Bands 0 to
                // 5 stay as the new curve leaves them.
                for (var i = 1; i < 20; i++)
                {
                    var val = 50.1;
                    // The status compares the reading with that band's noise-floor entry. Unlike
                    // the live handler, no directionality term is added here.
                    var status = val > _noiseFloorIncludingOffset[5 + i]
                        ? MeasuredAmbientNoiseStatus.AboveThresholdOfHearing 
                        : MeasuredAmbientNoiseStatus.BelowThresholdOfHearing;
                    slmCurve[ear][5 + i] = new Tuple<double, MeasuredAmbientNoiseStatus>(val, status);
                }
            }
            
            var notification = new BackgroundNoiseMeasurementByMeansOfRemNotification(
                slmCurve[Ear.Left], slmCurve[Ear.Right],
                BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Running, 9653);
            // Sent with a null sender, as the live-data notification is.
            SendNotification(null, new NotificationEventArgs(notification));
        }

        public SlmStatus StartSlm()
        {
            // The demo branch skips the configuration check and the device connection.
            if (slmDemoDevice)
            {
                // Demo
                _slmDataTimer = new System.Threading.Timer(SlmDataTimerCallBack, new object(), 1000, 64);
                // The timer first fires one second after creation and then every 64 ms, so this
                // Initializing notice goes out ahead of the first Running data.
                var notification = new BackgroundNoiseMeasurementByMeansOfRemNotification(null, null, BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Initializing, 9653);               
                SendNotification(null, new NotificationEventArgs(notification));
                
                return SlmStatus.StillRunning;
            }

            // Normal running mode is set before the configuration check and the connection
            // attempt.
            RuntimeState.RunningMode = RunningMode.Normal;
            // When the check reports NoFreeFit, StartSlm returns Stopped without sending any
            // notification, so no spinner is started.
            if (CheckConfiguration(MeasurementDevice.Rem, false) == ConfigurationStatus.NoFreeFit)
            {
                // No free fit - user doesn't want to configure - so no live data
                return SlmStatus.Stopped;
            }
            else
            {
                //Async connect, notifications will be used to determine connect status
                //One initial notification to kick of spinner - only used for floating SLM UI - not flyouts
                //Proper state is arrived at using NotifyMeasurementDeviceStateChange
                var notification = new BackgroundNoiseMeasurementByMeansOfRemNotification(null, null, BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Initializing, 9653);
                SendNotification(null, new NotificationEventArgs(notification));

                // Try to silently connect to the device, this call will not return true until connection handling has completed
                //Either successful connection or failure - this will trigger back a notification in both cases
                CheckConfigurationAndConnectFreeFit(null);
                //Device connection process is started - normal behaviour is to return true;
                return SlmStatus.StillRunning;
            }
        }

        public void StopSlm()
        {
            // The same slmDemoDevice flag that chose the start path picks the stop path. The demo
            // path only disposes the timer and makes no device calls.
            if (slmDemoDevice)
            {
                // Stop Demo
                _slmDataTimer.Dispose();
                return;
            }
            // The handler is detached first, so live-storage updates raised while the measurement
            // stops no longer produce Running notifications.
            Storage.LiveDataChanged -= Storage_LiveDataChanged;
            DeviceManager.StopMeasurement(false);
            CloseConnectionToFreeFit();
        }

        private void StartSlmMeasurement()
        {
            var fftParams = new FftParameters(EarStates.BinauralLsCorrected, FftRate.ContinousHigh, AveragingLevel.Infinity,
                Microphones.Microphone2, Microphones.Microphone2,
                500, 100, 10,  
                MeasurementPacketStyle.RemDev3p2);
            // Subscribing before the live storage is initialised and the FFT measurement is
            // started lets the handler receive the first update.
            Storage.LiveDataChanged += Storage_LiveDataChanged;
            Storage.InitLiveStorage(CurveType.CurveTypes.Resolution.FftResolutionLow, CurveType.CurveTypes.Resolution.FftResolutionHigh);
            // No recording - probe check - only binaural
            var retVal = DeviceManager.StartMeasurementFFT(
                fftParams, SpectrumType.Free,
                CurveType.CurveTypes.Resolution.FftResolutionLow,
                true, new AppliedReurType(BriteMex.Data.RemHit.Rem200_1.TAppliedReur.Undefined), null,
                false, false, MeasurementMode.Normal, 650, false,
                MeasurementFrequencies.AarhusPhone, GetStassSampleWindow(SpectrumType.Free), EarStates.None, DeviceGainSetting.Normal);
            // Turn off RefMic and TubePressure probes
            DeviceManager.set_DeviceObject(DeviceObjectId.RefMicActive, 0);
            DeviceManager.set_DeviceObject(DeviceObjectId.SoundPressureRightActive, 0);
            if (retVal != ProbeStatus.Found) // Any missing probes?
            {
                var probeEar = EarStates.None;
                // MissingProbeString builds the warning text from the probe status of the binaural
                // request. The ear it returns through the ref argument is not used afterwards.
                var missingProbeString = DeviceManagerBase.MissingProbeString(retVal, EarStates.BinauralLsCorrected, ref probeEar);
                // StopSlm runs before the warning, so the handler is already detached and the
                // connection closed when the warning is raised.
                StopSlm();
                GiveWarning(ErrorCode.SpectrumsMeasuredLeftEarButNotRightEar, Guid.Empty, missingProbeString);
            }
        }

        /// <summary>
        /// Rebuilds both ear curves on every live-data event from the free-field spectrum of the
        /// first Spectrum record. The event's ear argument is not consulted, so each notice carries
        /// both ears.
        /// </summary>
        private void Storage_LiveDataChanged(object sender, EventArgs<EarStates> e)
        {
            double current;
            MeasuredAmbientNoiseStatus status; 
            var slmCurve = new Dictionary<Ear, MeasuredAmbientNoiseCurve>
            {
                {Ear.Left, new MeasuredAmbientNoiseCurve()},
                {Ear.Right, new MeasuredAmbientNoiseCurve()}
            };
            foreach (var ear in EarValues)
            {
                // Skips the first and last FFT points. Point i lands in curve band 5 + i, so point
                // 1 goes to band 6.
                for (var i = 1; i < this.Storage[ear].Record[TestType.Spectrum][0].Measurement[StorageCurveType.FreeField].cB.Length - 1; i++)
                {
                    // Stored points are divided by 10; for example, a stored 523 becomes 52.3.
                    current = this.Storage[ear].Record[TestType.Spectrum][0].Measurement[StorageCurveType.FreeField].cB.FftPoints[i]/10d;
                    // The status is decided on the uncorrected level, before the directionality
                    // term is added. The correction therefore shifts the reported value but does
                    // not take part in the threshold test.
                    status = current > _noiseFloorIncludingOffset[5 + i] ? MeasuredAmbientNoiseStatus.AboveThresholdOfHearing : MeasuredAmbientNoiseStatus.BelowThresholdOfHearing;
                    current += _directionalityCorrection[5 + i]; 
                    slmCurve[ear][5 + i] = new Tuple<double, MeasuredAmbientNoiseStatus>(current, status);
                }
            }

            var notification = new BackgroundNoiseMeasurementByMeansOfRemNotification(
                slmCurve[Ear.Left],
                slmCurve[Ear.Right],
                BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Running, 9653);
            SendNotification(null, new NotificationEventArgs(notification));
        }

        public void LaunchFreeFitFirmwareUpgradeWizard(int windowHandle, NewFWAvailableEventArgs firmwareInfo)
        {
            NewFreeFitFirmwareAvailable.Invoke(this, new EventArgs<int, NewFWAvailableEventArgs>(windowHandle, firmwareInfo));
        }

        #region Precision Otoscopy

        /// <summary>
        /// Records the requested visibility and sends a Show or Hide notice with the given
        /// placement. A hide while already hidden is dropped, but a repeated show is sent again.
        /// </summary>
        public void ShowFloatingLiveFeed(IntPtr owner, WindowPositionAndState windowPositionAndState, bool show)
        {
            // Skip if the dialog is hidden because hiding can happen if the current state is already hidden 
            if (!show && !_isFloatingLiveFeedOn)
                return;

            // Save the current state
            _isFloatingLiveFeedOn = show;

            // Notifies
            SendNotification(
                this,
                new NotificationEventArgs(
                    new ShowFloatingLiveFeedNotification(
                        9654,
                        owner,
                        windowPositionAndState,
                        action: show
                            ? ShowFloatingLiveFeedNotification.ActionEnum.Show
                            : ShowFloatingLiveFeedNotification.ActionEnum.Hide,
                        buttonState: ShowFloatingLiveFeedNotification.ButtonStateEnum.Enabled)));
        }

        /// <summary>
        /// This always sends Hide with an empty position. It does not clear
        /// _isFloatingLiveFeedOn.
        /// </summary>
        public void CloseFloatingLiveFeed(IntPtr owner)
        {
            // Notifies
            SendNotification(
                this,
                new NotificationEventArgs(
                    new ShowFloatingLiveFeedNotification(
                        9654,
                        owner,
                        WindowPositionAndState.Empty,
                        action: ShowFloatingLiveFeedNotification.ActionEnum.Hide,
                        buttonState: ShowFloatingLiveFeedNotification.ButtonStateEnum.Enabled)));
        }

        /// <summary>
        /// Reads the live-feed window's placement from Properties.Settings.Default and writes it
        /// back there. Left and Top map to the X and Y position settings, and each set is persisted
        /// at once through Save.
        /// </summary>
        public WindowPositionAndState FlooatingLiveFeedWindowPositionAndState
        {
            get
            {
                return new WindowPositionAndState(
                    Properties.Settings.Default.LiveVideoOtoscopyDialogXPos,
                    Properties.Settings.Default.LiveVideoOtoscopyDialogYPos,
                    Properties.Settings.Default.LiveVideoOtoscopyDialogWidth,
                    Properties.Settings.Default.LiveVideoOtoscopyDialogHight,
                    Properties.Settings.Default.LiveVideoOtoscopyDialogWindowState);
            }
            set
            {
                Properties.Settings.Default.LiveVideoOtoscopyDialogXPos = value.Left;
                Properties.Settings.Default.LiveVideoOtoscopyDialogYPos = value.Top;
                Properties.Settings.Default.LiveVideoOtoscopyDialogWidth = value.Width;
                Properties.Settings.Default.LiveVideoOtoscopyDialogHight = value.Height;
                Properties.Settings.Default.LiveVideoOtoscopyDialogWindowState = value.WindowState;
                Properties.Settings.Default.Save();
            }
        }
        #endregion

    }
}
