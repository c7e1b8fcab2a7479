/*
 * Holds per-ear measurement state for the device manager and drives the life of an FFT
 * measurement. InitializeMeasurement takes the storage and runtime settings from
 * MeasurementParameters, adds a SideMeasurement per ear and keeps the firmware-event handler; it
 * has to run before SetGlobalStorage, which reads that storage and those per-ear entries.
 * SetGlobalStorage then builds each ear's live probe, gain, peak and LTASS buffers, seeded from
 * the saved curves chosen by the resolution and spectrum type. Starting goes through
 * StartMeasurementFFT; StopMeasurement closes feedback logs, stops the device, unsubscribes event
 * handlers and logs statistics. A cached flag read from a file decides whether a RECD stimulus
 * also plays in free-style tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
#pragma warning disable 67

    /// <summary>
    /// DeviceManager implements the IDeviceManager interface using a deviceControl object
    /// </summary>
    public partial class DeviceManager : DeviceManagerBase, IDeviceManager
    {
        // The event takes IDeviceManager's RoomCalibrationHandler (482: temporary room calibration,
        // chirp valid, secondary speaker), the form it is raised in; a nested
        // RoomCalibrationHandler(object, EventArgs) of another version stood here and hid it.

        #region Events

        public event StopMeasurementBecauseUclReached StopMeasurementBecauseUclReached;

        public event RoomCalibrationHandler OnRoomCalibrationChanged;

        #endregion

        #region Private constant fields

        /// <summary>
        /// Shorthands so code in this class can write Left and Right instead of Ear.Left and
        /// Ear.Right.
        /// </summary>
        private const Ear Left = Ear.Left;
        private const Ear Right = Ear.Right;
        #endregion

        #region Private mutable fields
        private MaxSplAtTm _maxSplAtTM;
        private SpectrumType measurementSpectrumType;
        private bool referenceMicrophoneMeasurementRunning;
        private Storage storage;
        private bool resetVuPeak;
        private RuntimeState runtimeState;

        /// <summary>
        /// Starts as NoProbe, so no tube-calibration probe status is known until one is recorded.
        /// </summary>
        private ProbeStatus LastTcProbeStatus = ProbeStatus.NoProbe;
        private int RefLeveldB10 = 0;

        private bool MeasuringGain = false;
        private bool refMicCalibration;
        private ChirpCalibrationManager chirpCalibrationManager;
        private const int FRAMES_TO_SKIP = 3;
        /// <summary>
        /// Begins equal to FRAMES_TO_SKIP, which is 3.
        /// </summary>
        private int packageCounter = FRAMES_TO_SKIP;
        private IAudiogramData audiogramData;
        private MeasurementMode measurementMode;
        private MeasurementRouting measurementRouting;
        private MeasurementFrequencies measurementFrequencies;
        private int stassSampleWindow;
        private int FullScaleLevelRMS;
        /// <summary>
        /// Set to dc_OnFWEvent in InitializeMeasurement; StopMeasurement removes the handler from
        /// dc.OnFWEvent through this field.
        /// </summary>
        private FWEventHandler onFWEvent;

        private bool useReferenceMicrophone;

        private AppliedReurType appliedOeg;
        private bool calculatePercentiles;
        private bool calculateRMS;
        /// <summary>
        /// One entry per ear, empty at construction; the ReferenceSignalInfo setter can replace the
        /// whole dictionary.
        /// </summary>
        private Dictionary<Ear, SignalInfo> referenceSignalInfo = new Dictionary<Ear, SignalInfo>();
        private Curve appliedOEGCurve;
        private int fixupCnt;
        private int nonFixableCnt;
        private Ear hitBoxMeasurementEar;
        private TubeCalibration persistedTubeCalibration;
        /// <summary>
        /// Null means the flag file has not been checked yet; GetAllwaysPlayRecdStimulusInFreeStyle
        /// fills it once and then only reads it.
        /// </summary>
        private bool? _allwaysPlayRecdStimulusInFreeStyle;
        /// <summary>
        /// Set together with the cached flag; StartMeasurementFFT reads the first line of this file
        /// as the stimulus value.
        /// </summary>
        private string _allwaysPlayRecdStimulusInFreeStylePath;

        #endregion

        #region Public properties

        /// <summary>
        /// The getter hands out the field's dictionary itself, so a caller that changes its entries
        /// changes this manager's state.
        /// </summary>
        public Dictionary<Ear, SignalInfo> ReferenceSignalInfo
        {
            get { return referenceSignalInfo; }
            set { referenceSignalInfo = value; }
        }

        public Curve AppliedOEGCurve
        {
            get { return appliedOEGCurve; }
            set { appliedOEGCurve = value; }
        }

        /// <summary>
        /// Write-only; the value goes to each ear's feedback detection, so the per-ear entries from
        /// InitializeMeasurement must already exist.
        /// </summary>
        public bool MPOMeasurement
        {
            set
            {
                foreach (Ear ear in EarValues)
                {
                    _data[ear].feedbackDetection.SetMPOMeasurement(value);
                }
            }
        }

        #endregion

        #region Public constructors

        private void InitializeMeasurement(MeasurementParameters measurementParameters)
        {
            // The check comes before any field is assigned, so a null Storage leaves the manager
            // unchanged.
            if (measurementParameters.Storage == null)
            {
                throw new ArgumentException("Storage can not be null");
            }           

            this.storage = measurementParameters.Storage;
            this.runtimeState = measurementParameters.RuntimeState;
            this.FullScaleLevelRMS = measurementParameters.FullScaleLevelRMS;
            this.appliedOEGCurve = measurementParameters.AppliedOEGCurve;
            this.persistedTubeCalibration = measurementParameters.TubeCalibration;

            foreach (Ear ear in EarValues)
            {
                this._data.Add(ear, new SideMeasurement());
            }

            // Keeping the delegate in a field lets StopMeasurement unsubscribe it with the same
            // reference.
            onFWEvent = dc_OnFWEvent;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Register storage before any measurement
        /// </summary>
        private void SetGlobalStorage()
        {


            // Each ear reads storage[ea], so InitializeMeasurement must have set storage first;
            // only the first Live record (index 0) is used.
            foreach (Ear ea in EarValues)
            {
                // The live entry's measurement table provides the saved curves (MaxSound,
                // Reference, CurrentProbe, CurrentGain) that seed the peak and LTASS buffers for
                // each ear.
                Storage.MeasurementTable maxspl = storage[ea].Record[TestType.Live][0].Measurement;


                // Records the spectrum type on the live entry so that the stored curves and
                // the live buffers built below use the same type.
                storage[ea].Record[TestType.Live][0].ASS_Type = measurementSpectrumType;

                // The live resolution gets fresh curves of its own size and the other resolution's
                // curves are seeded from saved data. For example, fft161 with FFT and no reference
                // microphone gives an empty probe161, peak21 seeded from the Reference curve's
                // points, and fallingPeak21 from MaxSound.
                switch (measurementResolution)
                {
                    case CurveTypes.Resolution.fft161:
                        _data[ea].probe161 = new FftCurve();
                        _data[ea].gain161 = null;
                        _data[ea].peak161 = null;
                        _data[ea].fallingPeak161 = null;
                        // Writes through the existing ltassProbe161 and ltassGain161 objects
                        // instead of replacing them, so those objects must already exist.
                        _data[ea].ltassProbe161.cB = null;
                        _data[ea].ltassGain161.cB = null;
                        _data[ea].fallingPeak21 = new FftCurve21(((BaseFftCurve)maxspl[StorageCurveType.MaxSound].cB).FftPoints);

                        // The live probe and reference curves in storage are replaced with empty
                        // curves matching the 161-point resolution.
                        storage[ea].Record.LiveMeasurementData[MicIndex.Probe] = new Curve(CurveTypes.Resolution.fft161);
                        storage[ea].Record.LiveMeasurementData[MicIndex.Reference] = new Curve(CurveTypes.Resolution.fft161);

                        // No default case, so any other spectrum type leaves the 21-point buffers
                        // untouched.
                        switch (measurementSpectrumType)
                        {
                            case SpectrumType.FFT:
                                // With the reference microphone running, peak21 starts empty and
                                // the saved CurrentProbe curve seeds ref21 instead.
                                if (referenceMicrophoneMeasurementRunning)
                                {
                                    _data[ea].probe21 = new FftCurve21();
                                    _data[ea].gain21 = new FftCurve21();
                                    _data[ea].ltassProbe21 = new Curve(CurveTypes.Resolution.fft161);
                                    _data[ea].ltassGain21 = new Curve(CurveTypes.Resolution.fft161);
                                    _data[ea].peak21 = new FftCurve21();
                                    _data[ea].ref21 = new FftCurve21(((BaseFftCurve)maxspl[StorageCurveType.CurrentProbe].cB).FftPoints);
                                }
                                else
                                {
                                    _data[ea].probe21 = new FftCurve21();
                                    _data[ea].gain21 = new FftCurve21();
                                    _data[ea].ltassProbe21 = new Curve(CurveTypes.Resolution.fft161);
                                    _data[ea].ltassGain21 = new Curve(CurveTypes.Resolution.fft161);
                                    _data[ea].peak21 = new FftCurve21(((BaseFftCurve)maxspl[StorageCurveType.Reference].cB).FftPoints);
                                }
                                break;
                            // Without the reference microphone, BNT takes the saved CurrentProbe
                            // and CurrentGain cB values into the LTASS buffers, so averaging
                            // continues from stored curves rather than from empty ones.
                            case SpectrumType.BNT:
                                if (referenceMicrophoneMeasurementRunning)
                                {
                                    _data[ea].probe21 = new FftCurve21();
                                    _data[ea].gain21 = new FftCurve21();

                                    _data[ea].ltassProbe21 = new Curve(CurveTypes.Resolution.fft161);
                                    _data[ea].ltassGain21 = new Curve(CurveTypes.Resolution.fft161);

                                    _data[ea].peak21 = new FftCurve21();
                                    _data[ea].ref21 = new FftCurve21(((BaseFftCurve)maxspl[StorageCurveType.CurrentProbe].cB).FftPoints);
                                }
                                else
                                {
                                    _data[ea].probe21 = new FftCurve21();
                                    _data[ea].gain21 = new FftCurve21();

                                    _data[ea].ltassProbe21.cB = maxspl[StorageCurveType.CurrentProbe].cB;
                                    _data[ea].ltassGain21.cB = maxspl[StorageCurveType.CurrentGain].cB;
                                    _data[ea].peak21 = new FftCurve21(((BaseFftCurve)maxspl[StorageCurveType.Reference].cB).FftPoints);
                                }
                                break;
                            // TEOAE ignores the reference-microphone flag and always seeds peak21
                            // from the saved CurrentProbe curve.
                            case SpectrumType.TEOAE:


                                _data[ea].probe21 = new FftCurve21();
                                _data[ea].gain21 = new FftCurve21();

                                _data[ea].ltassProbe21 = new Curve(CurveTypes.Resolution.fft161);
                                _data[ea].ltassGain21 = new Curve(CurveTypes.Resolution.fft161);

                                _data[ea].peak21 = new FftCurve21(((BaseFftCurve)maxspl[StorageCurveType.CurrentProbe].cB).FftPoints);
                                break;
                        }
                        break;

                    // Mirror of the 161 branch: the 21-point probe and gain start fresh, the
                    // 21-point peaks are cleared, and fallingPeak161 is seeded from the saved
                    // MaxSound curve.
                    case CurveTypes.Resolution.fft21:
                        _data[ea].probe21 = new FftCurve21();
                        _data[ea].gain21 = new FftCurve21();
                        _data[ea].peak21 = null;
                        _data[ea].fallingPeak21 = null;
                        _data[ea].fallingPeak161 = new FftCurve(((BaseFftCurve)maxspl[StorageCurveType.MaxSound].cB).FftPoints);

                        storage[ea].Record.LiveMeasurementData[MicIndex.Probe] = new Curve(CurveTypes.Resolution.fft21);
                        storage[ea].Record.LiveMeasurementData[MicIndex.Reference] = new Curve(CurveTypes.Resolution.fft21);

                        // peak161 comes from the Reference curve for FFT and BNT but from
                        // CurrentProbe for TEOAE; only BNT seeds the 161-point LTASS buffers from
                        // stored curves.
                        switch (measurementSpectrumType)
                        {
                            case SpectrumType.FFT:
                                _data[ea].peak161 = new FftCurve(((BaseFftCurve)maxspl[StorageCurveType.Reference].cB).FftPoints);

                                _data[ea].probe161 = new FftCurve();
                                _data[ea].gain161 = new FftCurve();

                                _data[ea].ltassProbe161.cB = null;
                                _data[ea].ltassGain161.cB = null;
                                break;
                            case SpectrumType.BNT:
                                _data[ea].peak161 = new FftCurve(((BaseFftCurve)maxspl[StorageCurveType.Reference].cB).FftPoints);

                                _data[ea].probe161 = new FftCurve();
                                _data[ea].gain161 = new FftCurve();

                                _data[ea].ltassProbe161.cB = maxspl[StorageCurveType.CurrentProbe].cB;
                                _data[ea].ltassGain161.cB = maxspl[StorageCurveType.CurrentGain].cB;
                                break;
                            case SpectrumType.TEOAE:
                                _data[ea].peak161 = new FftCurve(((BaseFftCurve)maxspl[StorageCurveType.CurrentProbe].cB).FftPoints);

                                _data[ea].probe161 = new FftCurve();
                                _data[ea].gain161 = new FftCurve();

                                _data[ea].ltassProbe161.cB = null;
                                _data[ea].ltassGain161.cB = null;
                                break;
                        }
                        break;

                    default:
                        // Thrown on the first ear after its ASS_Type has already been written,
                        // since the resolution is the same for both ears.
                        throw new Exception("Unknown resolution");
                }

            }
        }

        /// <summary>
        /// Marks reference-microphone calibration and clears tube-calibration measuring. It then
        /// starts a fixed measurement: BNT spectrum, 161-point resolution, manual mode, all
        /// frequencies, no mono probe and low gain. StopMeasurement clears refMicCalibration again.
        /// </summary>
        public ProbeStatus StartRefMicCalibration(FftParameters Parameters)
        {
            refMicCalibration = true;
            MeasuringTC = false;
            return StartMeasurementFFT(Parameters, false, SpectrumType.BNT, CurveTypes.Resolution.fft161, true, new AppliedReurType(TAppliedReur.Invalid), false, true, MeasurementMode.manual, false,
                                       MeasurementFrequencies.All, EarStates.none, DeviceGainSetting.Low);
        }

        /// <summary>
        /// Clears both resolutions' peak calculators for every ear and raises resetVuPeak so the VU
        /// peak is reset as well.
        /// </summary>
        public void ResetFftPeakCurves()
        {
            foreach (Ear ea in EarValues)
            {
                _data[ea].peakCalculator161.ResetPeaks();
                _data[ea].peakCalculator21.ResetPeaks();
            }
            resetVuPeak = true;
        }

        /// <summary>
        /// Only sets SuppressMeasurement; ResumeMeasurementFFT clears it again. A running
        /// measurement is not stopped.
        /// </summary>
        public void PauseMeasurement() //Prevent new measurements to start
        {
            SuppressMeasurement = true;
        }

        /// <summary>
        /// When nothing is measuring, the only effect is clearing refMicCalibration.
        /// </summary>
        public void StopMeasurement(bool imcMode = false)
        {
            if (this.Measuring)
            {
                // Failure to close the feedback logs is only traced, so stopping carries on.
                try
                {
                    foreach (Ear ea in EarValues)
                    {
                        storage[ea].FeedbackInfo = null;
                        _data[ea].feedbackDetection.StoreLog();
                    }
                }
                catch
                {
                    OdsTrace.Instance.WriteError("StopMeasurement failed in closing feedback log.");
                }

                // In IMC mode a running tube calibration is reported as aborted; the flags are
                // cleared before the event is raised, and cleared again below for every other
                // case.
                if (imcMode && MeasuringTC)
                {
                    Measuring = false;
                    MeasuringTC = false;
                    OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.Aborded));
                }

                Measuring = false;
                MeasuringTC = false;
                fixupCnt = 0;
                nonFixableCnt = 0;
                try
                {
                    // The device is stopped only when connected. The RECD stimulus is stopped only
                    // when the flag file exists, matching the start condition. Errors are traced
                    // and not rethrown, so the unsubscribe and statistics steps still run.
                    if (selectedDc.IsConnected())
                        selectedDc.StopMeasurement();
                    if (GetAllwaysPlayRecdStimulusInFreeStyle())
                    {
                        if (dc.IsConnected())
                            dc.StopRECDStimulus();
                    }
                }
                catch
                {
                    OdsTrace.Instance.WriteError("DeviceControl.StopMeasurement failed.");
                }
                // Both firmware-event handlers are detached so that no packets reach this manager
                // after the stop.
                dc.OnFWEvent -= onFWEvent;
                dcHitBox.OnFWEvent -= deviceControlHitBox_OnFWEvent;

                // The statistics record both this manager's discarded packet count and the
                // device's dropped package count.
                measurePerformanceStatistics.Stop(true, discardedpackets, dc.DroppedPackages);
                
                LogPerformanceData();

            }

            refMicCalibration = false;
        }

        public void ResumeMeasurementFFT()
        {
            SuppressMeasurement = false; //Allow new measurements to start
        }

        /// <summary>
        /// The file check runs at most once per instance. A failed check is cached as false, and
        /// later creation or deletion of the file is not seen.
        /// </summary>
        private bool GetAllwaysPlayRecdStimulusInFreeStyle()
        {
            if (!_allwaysPlayRecdStimulusInFreeStyle.HasValue)
            {
                try
                {
                    _allwaysPlayRecdStimulusInFreeStylePath = Path.Combine(InstalledInfo.BaseDirectory, "AllwaysPlayRecdStimulusInFreeStyle.txt");
                    _allwaysPlayRecdStimulusInFreeStyle = File.Exists(_allwaysPlayRecdStimulusInFreeStylePath);
                }
                catch
                {
                    _allwaysPlayRecdStimulusInFreeStyle = false;
                }
            }

            return _allwaysPlayRecdStimulusInFreeStyle.Value;
        }
        /// <summary>
        /// Start ASS measurement.
        /// </summary>
        public ProbeStatus StartMeasurementFFT(FftParameters Parameters, SpectrumType spectrumType,
                                               CurveTypes.Resolution resolution, bool useRefMicForGainCalculation,
                                               AppliedReurType appliedOeg, IAudiogramData audiogramData,
                                               bool calculatePercentiles,
                                               bool calculateRMS, MeasurementMode measurementMode, int presentedLevel,
                                               bool routeMeasurementToBothEars, MeasurementFrequencies measurementFrequencies, int stassSampleWindow, EarStates monoProbe, DeviceGainSetting deviceGainSetting)

        {
            // These three values are kept in fields because the inner StartMeasurementFFT overload
            // does not take them; the parameter named audiogramData hides the field, hence this.
            this.audiogramData = audiogramData;
            this.presentedLevel = presentedLevel;
            this.stassSampleWindow = stassSampleWindow;
            try
            {
                int mA = -1;
                // All conditions must hold, checked left to right: the flag file exists, the test
                // modality is Free, the file's first line parses as an integer, the device is
                // connected and the value is above zero. For example, a first line of 5 starts the
                // stimulus with 5 on the mono probe side, or on Parameters.Side when MonoProbe is
                // none. An empty file makes the index throw, which the empty catch swallows, so
                // the measurement still starts.
                if (GetAllwaysPlayRecdStimulusInFreeStyle() && runtimeState.CurrentTestModality == TestModality.Free && int.TryParse(File.ReadAllLines(_allwaysPlayRecdStimulusInFreeStylePath)[0], out mA) && dc.IsConnected(true) && mA > 0)
                {
                    dc.StartRECDStimulus(runtimeState.MonoProbe != EarStates.none ? runtimeState.MonoProbe : Parameters.Side, mA);
                }
            }
            catch { }

            // Passes true where StartRefMicCalibration passes false, and forwards the remaining
            // settings unchanged.
            return StartMeasurementFFT(Parameters, true, spectrumType, resolution,
                                       useRefMicForGainCalculation, appliedOeg, calculatePercentiles, calculateRMS,
                                       measurementMode, routeMeasurementToBothEars, measurementFrequencies, monoProbe, deviceGainSetting);
        }

        public bool UseCsvLogger { get { return useCsvLogger; } set { useCsvLogger = value; } }
        private bool useCsvLogger;

        private long probePresentationSampleCount;
        private bool probePresentation;
        private int probePresentLevel_dB;
        private int discardedpackets;
        private long TCStartTime;
        private long tubeCalibrationSampleCount;
        private bool endOfFailedTubeCalibration;
        private bool MeasuringTCend;

        /// <summary>
        /// Capacity 2, one entry per ear.
        /// </summary>
        private Dictionary<Ear, bool> outsideLimit = new Dictionary<Ear, bool>(2);
        private Dictionary<Ear, int> levelCompensation1KHz = new Dictionary<Ear, int>(2);
        private bool dummyHitBoxMeasurementRunning = false;
        internal const int invalidValue = 2048;
        private IProbeTubeMonitoring iPtm;
        private IOcclusionEffectMeasurement iOem;
        private SpeechLinkLogger slLogger;
        private DeviceControlHitBox dcHitBox;
        private ProbeTubeCalibrationNormativeArea probeTubeCalibrationNormativeArea;
        private readonly bool _magicFileExists = false;

        private bool disposed = false;
        #endregion
    }
}
