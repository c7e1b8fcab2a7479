/*
 * Runs a calibration measurement: it plays a calibration sound file through the receiver output
 * while the device streams FFT and VU packets from the reference microphone, and keeps per-ear
 * running statistics that derived classes read through the data getters. PerformCalibration checks
 * its inputs, stores the sound control and configuration, and hands control to the subclass
 * through HandlePerformCalibration. StartCalibration resets the statistics, configures and starts
 * playback, and starts the FFT measurement. Each accepted device packet updates the statistics and
 * then calls HandleNextPacket. EndCalibration runs at most once per run: it tears everything down,
 * lets the subclass finish inside a sound-control update batch, and raises CalibrationEnded on the
 * synchronization context captured at construction.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Modules.FftCurve.Interface;
using System.Threading;
using static BriteMex.Plugin.Rem.Types;
using WarningEventHandler = BriteMex.Plugin.Rem.Types.WarningEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using System.IO;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Logic
{
    internal abstract class CalibrationHandler : ProtocolHandler
    {
        protected const double FS_RMS_dB = 110;
        protected const double MUTE_VOLUME_dB = -110;

        /// <summary>
        /// Number of packets each moving root-mean window averages, for the FFT curves and for the
        /// VU level.
        /// </summary>
        protected const int MOVING_WINDOW_SAMPLES_FFT = 5;
        protected const int MOVING_WINDOW_SAMPLES_VU = 3;
        /// <summary>
        /// The first two packets after each StartCalibration are discarded, because skipCounter is
        /// reset there before playback begins.
        /// </summary>
        protected const int ONSET_FRAMES_TO_SKIP = 2;
        int skipCounter = 0;

        /// <summary>
        /// Set by EndCalibration and reset by PerformCalibration. While it is true, OnFWEvent
        /// ignores packets and further EndCalibration calls return at once.
        /// </summary>
        protected bool finished = false;

        /// <summary>
        /// Moving root-mean statistics per ear over the reference and probe FFT curves, each sized
        /// to the RemCalibration curve length.
        /// </summary>
        Dictionary<Ear, RootMeanStatistics> fftRefStats = new Dictionary<Ear, RootMeanStatistics>();
        Dictionary<Ear, RootMeanStatistics> fftProbeStats = new Dictionary<Ear, RootMeanStatistics>();

        protected Dictionary<Ear, RootMeanStatistics> vuStats = new Dictionary<Ear, RootMeanStatistics>();
        Dictionary<Ear, MinMaxStatistics> vuMinMaxStats = new Dictionary<Ear, MinMaxStatistics>();

        /// <summary>
        /// Last raw curve per ear in centibels. An entry exists only after a packet for that ear
        /// has been read, so the instant getters throw KeyNotFoundException before then.
        /// </summary>
        Dictionary<Ear, int[]> fftRefInstant = new Dictionary<Ear, int[]>();
        Dictionary<Ear, int[]> fftProbeInstant = new Dictionary<Ear, int[]>();

        protected RemSoundControl soundControl;
        protected PersistedConfiguration persistedConfiguration;
        protected bool calibrateSecondarySpeaker;
        protected ReadOnly ro;
        protected RoomCalibration currentRoomCalibration;
        protected EarStates earStates;

        SynchronizationContext syncContext;

        protected abstract bool HandlePerformCalibration();
        protected abstract void HandleNextPacket();
        protected abstract void HandleEndCalibration(ref bool failed);

        public event EventHandler<EventArgs<CalibrationResult>> CalibrationEnded;
        public event WarningEventHandler Warning;

        #region Constructor

        /// <summary>
        /// Creates one set of statistics per ear for the lifetime of the handler. The FFT
        /// statistics use the RemCalibration curve length, and the VU statistics hold a single
        /// value. The min/max tracker keeps 5 samples. When CalibrationEnded has subscribers, this
        /// must run on a thread with a SynchronizationContext, because EndCalibration calls Send on
        /// the captured context.
        /// </summary>
        internal CalibrationHandler(DeviceControl dc)
            : base(dc)
        {
            int length = CurveType.CurveTypes.R2Length(CurveType.CurveTypes.Resolution.RemCalibration);

            foreach (Ear ear in EarValues)
            {
                this.fftRefStats[ear] = new RootMeanStatistics(MOVING_WINDOW_SAMPLES_FFT, length, "No debug string");
                this.fftProbeStats[ear] = new RootMeanStatistics(MOVING_WINDOW_SAMPLES_FFT, length, "No debug string");
                this.vuStats[ear] = new RootMeanStatistics(MOVING_WINDOW_SAMPLES_VU, 1, "No debug string");
                this.vuMinMaxStats[ear] = new MinMaxStatistics(5, 1);
            }
            this.syncContext = SynchronizationContext.Current;
        }

        #endregion

        #region Calibration

        /// <summary>
        /// Puts the sound control into the calibration player context. The file name is combined
        /// with the directory part of InstalledInfo.BaseDirectory.
        /// </summary>
        void InitSoundControl(string CalibrationFile, Volume volume, bool ClearSpeakerCalibration, bool ClearRoomCalibration)
        {
            string fileName = Path.Combine(Path.GetDirectoryName(InstalledInfo.BaseDirectory), CalibrationFile);

            this.soundControl.CurrentContext = RemSoundControl.Context.CalibrationPlayer;
            try
            {
                // Init defaults to avoid unexpected results
                this.soundControl.BeginUpdate(); // Do not send change events while updateing SoundControl
                // Inside the BeginUpdate/EndUpdate batch, each setting is changed without raising
                // change events, and the finally block re-enables them even if a step throws.
                this.soundControl.ChangeSetup(Shared.Vsm.Logic.SoundControl.SoundSource.Stereo, OutputSelection.Receiver, fileName, volume, 0);
                // Speaker offsets, the room calibration, input attenuation, vocal effort
                // correction and offset values are neutralised so that earlier corrections do not
                // shape the measured response.
                if (ClearSpeakerCalibration)
                {
                    foreach (Ear ear in EarValues)
                    {
                        soundControl.SetCalibrationOffset(OutputSelection.Receiver, ear, 0);
                    }
                }
                if (ClearRoomCalibration)
                {
                    this.soundControl.RoomCalibration = new RoomCalibration();
                }
                this.soundControl.UseInputAttenuation = false;
                this.soundControl.VocalEffortCorrectionValues = new IntVector21(); //Must be zero
                this.soundControl.OffsetValues = new IntVector161(); //Must be zero
            }
            finally
            {
                soundControl.EndUpdate(); // Enable change events again             
            }

            // These subscriptions are paired with the removals in StopCalibration. Removing a
            // newly built delegate works because delegates with the same target and method compare
            // equal.
            soundControl.ContextEvents.PlayStateChanged += new EventHandler<EventArgs<PlayState>>(soundControl_PlayStateChanged);
            soundControl.ContextEvents.PlayingAutoStopped += new EventHandler(soundControl_PlayingAutoStopped);

            soundControl.CurrentRecordMode = Shared.Vsm.Types.RecordMode.Off;
        }


        /// <summary>
        /// Validates its inputs before storing any state, then returns whatever the subclass
        /// reports. The output selector is forced to Receiver before the connection check, so it
        /// stays changed even when the check throws. The secondary flag chooses which persisted
        /// room calibration becomes currentRoomCalibration.
        /// </summary>
        public bool PerformCalibration(RemSoundControl soundControl, PersistedConfiguration persistedConfiguration, ReadOnly ro, EarStates earStates, bool calibrateSecondarySpeaker)
        {
            this.finished = false;
            if (soundControl == null)
            {
                throw new Exception(Rem.Logic.DeviceManager.ResourceStrings.InvalidSoundControlParameter);
            }
            soundControl.OutputSelector = OutputSelection.Receiver; // Assume calibration is always performed towards receiver
            if (!this.dc.IsConnected(false))
            {
                throw new Exception(Rem.Logic.DeviceManager.ResourceStrings.FreeFitIsNotConnected);
            }

            if (persistedConfiguration == null || ro == null)
            {
                throw new Exception(Rem.Logic.DeviceManager.ResourceStrings.UnableToPerformCalibration);
            }

            this.soundControl = soundControl;
            this.calibrateSecondarySpeaker = calibrateSecondarySpeaker;
            this.persistedConfiguration = persistedConfiguration;
            this.currentRoomCalibration = calibrateSecondarySpeaker ? persistedConfiguration.SecondaryRoomCalibration : persistedConfiguration.RoomCalibration;
            this.ro = ro;
            this.earStates = earStates;

            return this.HandlePerformCalibration();
        }


        /// <summary>
        /// Steps in order: clear all statistics, configure the sound control, open the measurement,
        /// subscribe to firmware packets, start playback, then start the FFT measurement. It
        /// returns false if setup fails or the probe status is not OK.
        /// </summary>
        internal bool StartCalibration(RemSoundControl SoundControl, string CalibrationFile, Volume volume, bool ClearSpeakerCalibration, bool ClearRoomCalibration)
        {
            soundControl = SoundControl;

            foreach (Ear ear in EarValues)
            {
                this.fftRefStats[ear].Clear();
                this.fftProbeStats[ear].Clear();
                this.vuStats[ear].Clear();
                this.vuMinMaxStats[ear].Clear();
            }

            try
            {
                this.InitSoundControl(CalibrationFile, volume, ClearSpeakerCalibration, ClearRoomCalibration);
            }
            catch (Exception ex)
            {
                // Informative exceptions only get a warning box. Any other exception gets the full
                // exception dialog. Both paths then end the run as failed, which raises
                // CalibrationEnded with a failure result.
                if (ex is InformativeException)
                {
                    //just show message with Information exceptions as they ought to be understood by the user
                    BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(ex.Message, MessageBoxButtons.OK);
                }
                else
                {
                    Plugin.Rem.UI.ComponentTools.ExceptionHandler.ShowExceptionDialog(ErrorCode.RemCalibrationHandler, ex, true);
                }
                this.EndCalibration(true); // report fail to RemFitCalc to end calibration procedure in RemFitCalc.

                return false;
            }

            // The measurement uses the reference microphone for both microphone slots, a 20 Hz
            // rate and 800 ms averaging, which matches the Microphones.Ref check in OnFWEvent.
            FftParameters fftParams = new FftParameters(earStates, FftRate.fr20Hz, AveragingLevel.lvl800ms, Microphones.Ref, Microphones.Ref, 500, 100, 10, MeasurementPacketStyle.Probe);
            fftParams.VuFilter = VuFilter.On; // Required by alg

            this.Open();
            this.dc.OnFWEvent += new FWEventHandler(this.OnFWEvent);
            soundControl.RepeatPlaying = false;
            // Reset after subscribing, so the onset skip counts from the first packet of this run.
            this.skipCounter = 0;
            OdsTrace.Instance.WriteVerbose("PLAYBACK START BEGIN");
            soundControl.Play();
            OdsTrace.Instance.WriteVerbose("PLAYBACK START END");
            activity = Activity.Running;

            OdsTrace.Instance.WriteVerbose("MEAS START BEGIN");
            ProbeStatus ps = dc.StartMeasurementFFT(fftParams, Shared.Vsm.Data.DeviceHandling.DeviceGainSetting.Automatic);
            OdsTrace.Instance.WriteVerbose("MEAS START END");

            // Both branches set the object state to Open. On a bad probe status, playback is
            // stopped, a missing-probe message is built assuming both ears, a Warning is raised,
            // and activity returns to Idle.
            if (ps == Shared.Vsm.Data.DeviceHandling.ProbeStatus.OK)
            {
                objectState = ObjectState.Open;
            }
            else
            {
                objectState = ObjectState.Open;
                soundControl.Stop();
                EarStates missingEarState = EarStates.Both;
                string message = DeviceManagerBase.MissingProbeString(ps, EarStates.Both, ref missingEarState);
                if (Warning != null)
                {
                    Warning(this, new WarningEventArgs(ErrorCode.Rem_StopMissingProbe, Guid.Empty, message));
                }
                activity = Activity.Idle;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Events are detached first, so stopping playback cannot re-enter EndCalibration through
        /// PlayStateChanged. Each later step has its own try block, so a failure in one is only
        /// traced and does not skip the remaining teardown.
        /// </summary>
        internal void StopCalibration()
        {
            OdsTrace.Instance.WriteInfo("---- Stop Calib ----");
            dc.OnFWEvent -= new FWEventHandler(this.OnFWEvent);
            this.soundControl.ContextEvents.PlayStateChanged -= new EventHandler<EventArgs<PlayState>>(soundControl_PlayStateChanged);
            this.soundControl.ContextEvents.PlayingAutoStopped -= new EventHandler(soundControl_PlayingAutoStopped);
            OdsTrace.Instance.WriteVerbose("Events unregistered");
            try
            {
                this.soundControl.RepeatPlaying = false;
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteVerbose("CalibrationHandler.StopCalibration() [RepeatPlaying] " + ex.Message);
            }
            try
            {
                OdsTrace.Instance.WriteVerbose("PLAYBACK STOP BEGIN");
                this.soundControl.Stop();
                OdsTrace.Instance.WriteVerbose("PLAYBACK STOP END");
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteVerbose("CalibrationHandler.StopCalibration() [Stop] " + ex.Message);
            }
            try
            {
                OdsTrace.Instance.WriteVerbose("MEAS STOP BEGIN");
                this.Close();
                OdsTrace.Instance.WriteVerbose("MEAS STOP END");
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteVerbose("CalibrationHandler.StopCalibration() [Close] " + ex.Message);
            }

        }

        /// <summary>
        /// Hook for the sound control's auto-stop. By default it ends the run as failed, and
        /// subclasses may override it.
        /// </summary>
        protected virtual void PlaybackAutoStopped()
        {
            this.EndCalibration(true);
        }
        void soundControl_PlayingAutoStopped(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteInfo("---- PlaybackAutoStopped ----");
            this.PlaybackAutoStopped();
        }

        /// <summary>
        /// Any transition to Stopped ends the run as failed. If the run has already finished, the
        /// finished guard turns this into a no-op.
        /// </summary>
        void soundControl_PlayStateChanged(object sender, EventArgs<PlayState> e)
        {
            OdsTrace.Instance.WriteInfo("---- PlayStateChanged ----");
            if (e.Value == PlayState.Stopped)
            {
                this.EndCalibration(true);
            }
        }

        /// <summary>
        /// Per packet: ignore it once the run has finished, drop the onset packets, read the
        /// header, then update each included ear's statistics. readPointer is advanced by every
        /// read, so the blocks must read in packet order.
        /// </summary>
        protected override void OnFWEvent(object garbage, DevicePacketEventArgs packetArg)
        {
            if (finished)
            {
                return;
            }
            if (skipCounter < ONSET_FRAMES_TO_SKIP)
            {
                skipCounter++;
                return;
            }

            DevicePacket packet = packetArg.Packet;

            int readPointer = 3;
            int vuLvlLeft = 0, vuLvlRight = 0;
            FWEarStates earStates;
            Microphones mics;

            ProtocolHandler.ReadPacketInfo(ref readPointer, packet, out vuLvlLeft, out vuLvlRight, out earStates, out mics);

            if (mics != Microphones.Ref)
            {
                // The measurement was started with reference microphones only, so any other
                // setting aborts processing by throwing.
                throw new Exception("Calibration: unexpected Mic settings. RefMic expected mics where: " + mics.ToString());
            }

            foreach (Ear ear in EarValues)
            {
                // An ear is skipped only when the packet reports data for the other ear alone. For
                // example, with FWEarStates.Left the Right ear is skipped, while Both includes
                // each ear.
                if ((ear != Ear.Left || earStates != FWEarStates.Right) && (ear != Ear.Right || earStates != FWEarStates.Left))
                {
                    // The probe curve is read before the reference curve when both are present.
                    // With the Ref-only setting enforced above, only the reference block runs.
                    if (mics == Microphones.Probe || mics == Microphones.Both)
                    {
                        FftCurve curve = ProtocolHandler.ReadFft(ref readPointer, packet);
                        DeviceManager.DeviceManager.FixupCurve(curve); // Fix a FW bug where the high freq data at low freq is a bit too high
                        int[] curve_cB = curve.FftPoints;

                        this.fftProbeStats[ear].UpdateStatistics_cB(curve_cB, false);
                        this.fftProbeInstant[ear] = curve_cB;
                    }
                    if (mics == Microphones.Ref || mics == Microphones.Both)
                    {
                        FftCurve curve = ProtocolHandler.ReadFft(ref readPointer, packet);
                        DeviceManager.DeviceManager.FixupCurve(curve); // Fix a FW bug where the high freq data at low freq is a bit too high
                        int[] curve_cB = curve.FftPoints;

                        this.fftRefStats[ear].UpdateStatistics_cB(curve_cB, false);
                        this.fftRefInstant[ear] = curve_cB;

                    }
                    // The VU level is wrapped in a one-element array because the statistics
                    // classes work on curves.
                    int[] vuArr = new int[1];
                    vuArr[0] = ear == Ear.Left ? vuLvlLeft : vuLvlRight;
                    this.vuStats[ear].UpdateStatistics_cB(vuArr, false);
                    this.vuMinMaxStats[ear].UpdateStatistics_cB(vuArr);

                    OdsTrace.Instance.WriteVerbose("[Calibration] VUData " + ear + ": " + vuArr[0]);
                }
            }
            // Called once per accepted packet, after every included ear has been updated, so the
            // subclass sees consistent statistics.
            this.HandleNextPacket();
        }


        /// <summary>
        /// finished is set before StopCalibration, so the Stopped event raised by stopping playback
        /// returns early. The subclass may change failed by reference, and the final value decides
        /// the success flag. Send blocks until the handlers have run on the captured context. The
        /// result always carries the left and right VU root means, even when only one ear was
        /// measured.
        /// </summary>
        public void EndCalibration(bool failed)
        {
            if (finished)
            {
                return;
            }
            finished = true;
            StopCalibration();
            this.soundControl.BeginUpdate();
            try
            {
                HandleEndCalibration(ref failed);
            }
            finally
            {
                this.soundControl.EndUpdate();
            }
            if (CalibrationEnded != null)
                syncContext.Send(x => CalibrationEnded(this, new EventArgs<CalibrationResult>(
                    CalibrationResult.Create(!failed, GetCalibrationStatusMessage(), vuStats[Ear.Left].GetRootMean_cB()[0], vuStats[Ear.Right].GetRootMean_cB()[0], GetErrorCode(), calibrateSecondarySpeaker))), null);
        }

        /// <summary>
        /// Default empty status message and OK error code for the result. Subclasses can override
        /// them.
        /// </summary>
        protected virtual string GetCalibrationStatusMessage()
        {
            return "";
        }

        protected virtual ErrorCode GetErrorCode()
        {
            return ErrorCode.OK;
        }
        #endregion

        #region Data Getters

        /// <summary>
        /// Long-term average spectrum: the root mean over the moving window of the last 5 reference
        /// curves, in dB.
        /// </summary>
        protected double[] GetRefLTASS(Ear ear)
        {
            return this.fftRefStats[ear].GetRootMean_dB(false);
        }

        /// <summary>
        /// Latest single curve converted from cB to dB, with no averaging.
        /// </summary>
        protected double[] GetRefInstant(Ear ear)
        {
            return CB_2_DB(this.fftRefInstant[ear]);
        }

        protected double[] GetProbeLTASS(Ear ear)
        {
            return this.fftProbeStats[ear].GetRootMean_dB(false);
        }

        protected double[] GetProbeInstant(Ear ear)
        {
            return CB_2_DB(this.fftProbeInstant[ear]);
        }

        /// <summary>
        /// Windowed root mean of the last 3 VU levels, in dB.
        /// </summary>
        protected double GetVU(Ear ear)
        {
            return this.vuStats[ear].GetRootMean_dB(false)[0];

        }
        /// <summary>
        /// When both ears are measured, only the left ear's tracker decides whether its 5-sample
        /// set is full.
        /// </summary>
        protected bool GetVUMinMaxFullSampleSet()
        {
            if (this.earStates == EarStates.Both)
            {
                return this.vuMinMaxStats[Ear.Left].FullSampleSet;
            }
            return this.vuMinMaxStats[ToEar(this.earStates)].FullSampleSet;
        }

        /// <summary>
        /// Reads the first element of each array because the tracker was created with a single
        /// value.
        /// </summary>
        protected void GetVUMinMax(Ear ear, out double min, out double max)
        {
            double[] minArr;
            double[] maxArr;

            this.vuMinMaxStats[ear].GetMinMax_dB(out minArr, out maxArr);
            min = minArr[0];
            max = maxArr[0];
        }

        #endregion

        /// <summary>
        /// Centibels to decibels by dividing by 10. For example, 853 cB gives 85.3 dB.
        /// </summary>
        internal static double CB_2_DB(int value_cB)
        {
            return ((double)value_cB) / 10;
        }
        internal static double CB_2_DB(double value_cB)
        {
            return ((double)value_cB) / 10;
        }

        /// <summary>
        /// Converts the curve element by element into a new array of the same length.
        /// </summary>
        internal static double[] CB_2_DB(int[] curve_cB)
        {
            double[] curve_dB = new double[curve_cB.Length];
            for (int index = 0; index < curve_cB.Length; index++)
            {
                curve_dB[index] = CB_2_DB(curve_cB[index]);
            }
            return curve_dB;
        }
        /// <summary>
        /// Decibels to centibels by multiplying by 10 and truncating toward zero. For example,
        /// 85.37 gives 853, and -0.05 gives 0.
        /// </summary>
        internal static int DB_2_CB(double value_dB)
        {
            return (int)(value_dB * 10);
        }
        internal static int[] DB_2_CB(double[] curve_dB)
        {
            int[] curve_cB = new int[curve_dB.Length];
            for (int index = 0; index < curve_dB.Length; index++)
            {
                curve_cB[index] = DB_2_CB(curve_dB[index]);
            }
            return curve_cB;
        }

        /// <summary>
        /// Per bin, the correction is reference minus measured. With includeLevelDiff false, the
        /// overall VU difference is also subtracted, so only the spectral shape remains. For
        /// example, ref 70 and measured 65 give 5, and with ref VU 72 and measured VU 68 the result
        /// becomes 5 - 4 = 1. measuredSpectrum_dB must be at least as long as refSpectrum_dB.
        /// </summary>
        internal static double[] CalculateRoomCalibration_dB(double[] refSpectrum_dB, double[] measuredSpectrum_dB, double refVU_dB, double measuredVU_dB, bool includeLevelDiff)
        {
            double[] roomCalibration_dB = new double[refSpectrum_dB.Length];
            for (int index = 0; index < roomCalibration_dB.Length; index++)
            {
                // Bins whose measured value is -32767 keep the default correction of 0.
                if (measuredSpectrum_dB[index] != -32767)
                {
                    roomCalibration_dB[index] = refSpectrum_dB[index] - measuredSpectrum_dB[index];

                    if (!includeLevelDiff)
                    {
                        roomCalibration_dB[index] -= (refVU_dB - measuredVU_dB);
                    }
                }
            }

            return roomCalibration_dB;
        }


        /// <summary>
        /// The Both curve becomes the per-bin integer mean of the left and right curves, truncated
        /// toward zero. For example, 5 and 8 give 6, and -5 and -8 give -6. With forcedAverage,
        /// both ears are then overwritten with that mean. The loop runs over the Both curve's
        /// count.
        /// </summary>
        internal static void CalculateRCAverage_cB(RoomCalibration rc, bool forcedAverage)
        {
            for (int index = 0; index < rc[EarStates.Both].Count; index++)
            {
                rc[EarStates.Both][index] = (rc[EarStates.LeftEar][index] + rc[EarStates.RightEar][index]) / 2;

                if (forcedAverage)
                {
                    rc[EarStates.LeftEar][index] = rc[EarStates.Both][index];
                    rc[EarStates.RightEar][index] = rc[EarStates.Both][index];
                }
            }
        }

    }
}
