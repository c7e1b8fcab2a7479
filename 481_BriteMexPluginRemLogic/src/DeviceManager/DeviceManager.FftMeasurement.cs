/*
 * Runs an FFT measurement from start to the handling of each result packet. StartMeasurementFFT
 * copies the measurement options into shared fields, resets the per-ear statistics, peak
 * calculators and curves, and subscribes the firmware event handlers. It then sets up routing and
 * starts the selected device control, and it may stop again and throw when a tube calibration is
 * missing. Each packet arrives at dc_OnFWEvent, which reads a device packet in sequence, or at
 * deviceControlHitBox_OnFWEvent, which takes two 161-point arrays. Both then call
 * ProcessReceivedFftData, CalculateMeasurementData, storage.SignalLiveDataUpdate and
 * HandleProbeStimulusPresentation in that order. While probePresentation is set, that last method
 * checks the live statistics of each target ear against deviation and RMS tolerances and raises
 * SoundPresented when every ear succeeds or the sample limit is passed.
 */
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using DeviceControl = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DeviceControl;
using DeviceGainSetting = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DeviceGainSetting;
using DevicePacket = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DevicePacket;
using DevicePacketEventArgs = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DevicePacketEventArgs;
using FFTParameters = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FftParameters;
using FWEarStates = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates;
using Microphones = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones;
using ProbeStatus = BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.ProbeStatus;
using Resolution = BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution;

using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    public partial class DeviceManager : Shared.Vsm.Logic.DeviceManager.DeviceManagerBase, IDeviceManager, ISoundPresenter
    {
        #region Methods!!

        /// <summary>
        /// Acts only when Measuring is false and otherwise returns Ok with every field left
        /// untouched. It returns the status given by the device control that starts the
        /// measurement. It can throw "No Storage" when initStorage is set, or an
        /// InformativeException after stopping the measurement when a needed tube calibration is
        /// not valid.
        /// </summary>
        private Plugin.Shared.Vsm.Data.DeviceHandling.ProbeStatus StartMeasurementFFT(FFTParameters parameters, bool initStorage, Data.StateStore.SpectrumType spectrumType, Resolution resolution, bool useReferenceMicrophone, AppliedReurType appliedOeg, bool calculatePercentiles, bool calculateRMS, Data.StateStore.MeasurementMode measurementMode, bool routeMeasurementToBothEars, MeasurementFrequencies measurementFrequencies, EarStates monoProbe = EarStates.None, DeviceGainSetting deviceGainSetting = DeviceGainSetting.Manual)
        {


            if (!Measuring)
            {
                this.useReferenceMicrophone = useReferenceMicrophone;
                this.appliedOeg = appliedOeg;
                this.calculatePercentiles = calculatePercentiles;
                this.calculateRMS = calculateRMS;
                this.measurementMode = measurementMode;
                this.measurementFrequencies = measurementFrequencies;

                // Every frequency set other than ANSI forces OneDotFive, whatever the resolution
                // argument says. For example, Resolution_125Hz passed with a non-ANSI set still
                // ends up as OneDotFive.
                measurementResolution = (measurementFrequencies != MeasurementFrequencies.ANSI)
                  ? Resolution.OneDotFive
                  : resolution;

                measurementSpectrumType = spectrumType;
                // This flag comes from the microphone set in the parameters, not from the
                // useReferenceMicrophone argument stored above.
                referenceMicrophoneMeasurementRunning = (parameters.SpectraMicrophones == Microphones.RefMic);

                if (initStorage)
                {
                    // Storage is checked only when initStorage is true. The option fields above
                    // are already assigned when this exception is thrown.
                    if (storage == null)
                        throw new Exception("No Storage");
                    SetGlobalStorage();
                }

                measurePerformanceStatistics.Initialize();
                probePresentationSampleCount = 0;
                liveStassStatisticsOutput.Clear();
                liveStassStatisticsGain.Clear();
                discardedpackets = 0;

                resetVuPeak = true; //Start by resetting peak
                // Measuring is set before the handlers are attached, so the first event already
                // passes the Measuring check in both handlers.
                Measuring = true;
                SuppressMeasurement = false;
                packageCounter = 0;
                // Removing each handler before adding it keeps repeated starts from attaching it
                // twice, which would deliver every packet more than once.
                dc.OnFWEvent -= onFWEvent;
                dc.OnFWEvent += onFWEvent;

                dcHitBox.OnFWEvent -= deviceControlHitBox_OnFWEvent;
                dcHitBox.OnFWEvent += deviceControlHitBox_OnFWEvent;

                // Worst maps to the left ear for the hit box. Any other side value leaves
                // hitBoxMeasurementEar as it was from an earlier run.
                if (parameters.Side == EarStates.Worst || parameters.Side == EarStates.Left)
                    hitBoxMeasurementEar = Ear.Left;
                else if (parameters.Side == EarStates.Right)
                    hitBoxMeasurementEar = Ear.Right;

                // dc_OnFWEvent uses this flag to reject packets whose microphone set does not
                // match. In gain mode only Calib or None is accepted, and outside it Calib is
                // refused.
                MeasuringGain = (parameters.SpectraMicrophones == Microphones.Calib);


                // The VU levels and peaks are zeroed and pushed to storage, so the display starts
                // from silence for the new measurement.
                vuData.VuRight = 0;
                vuData.VuPeakRight = 0;
                vuData.VuLeft = 0;
                vuData.VuPeakLeft = 0;
                storage.VUData = vuData;

                foreach (Ear e in Types.EarValues)
                {
                    // Both the 161-point and the 21-point peak calculators of each ear get the
                    // same hold, fall and step settings from the parameters.
                    _data[e].peakCalculator161.Setup(parameters.PeakHoldTimeMS,
                    parameters.PeakFallTimeMS,
                    parameters.PeakFallStepdB10);
                    _data[e].sweepStatistics161.Initialize();
                    _data[e].peakCalculator21.Setup(parameters.PeakHoldTimeMS,
                    parameters.PeakFallTimeMS,
                    parameters.PeakFallStepdB10);
                    _data[e].sweepStatistics21.Initialize();


                    // The flag is false only for a linear spectrum at the curve's own resolution:
                    // OneDotFive for the 161-point statistics and Resolution_125Hz for the
                    // 21-point statistics. With Lin and OneDotFive, the 161-point statistics get
                    // false and the 21-point statistics get true.
                    _data[e].statisticsProbe161.Initialize(measurementSpectrumType != Data.StateStore.SpectrumType.Lin
                    || measurementResolution != Resolution.OneDotFive);
                    _data[e].statisticsRef161.Initialize(measurementSpectrumType != Data.StateStore.SpectrumType.Lin
                        || measurementResolution != Resolution.OneDotFive);
                    _data[e].statisticsProbe21.Initialize(measurementSpectrumType != Data.StateStore.SpectrumType.Lin
                        || measurementResolution != Resolution.Resolution_125Hz);
                    _data[e].statisticsRef21.Initialize(measurementSpectrumType != Data.StateStore.SpectrumType.Lin
                        || measurementResolution != Resolution.Resolution_125Hz);

                    // Feedback info and the closed-tube flag are cleared before feedback detection
                    // is set up again for this ear.
                    storage[e].FeedbackInfo = null;
                    storage[e].ClosedTube = false;

                    _data[e].feedbackDetection.Initialize(e, useCsvLogger);

                    _data[e].vuStats.Clear();
                    // The previous-value curves are always cleared to -32767. The live curves may
                    // be null and are cleared only when present.
                    _data[e].previousGain161.ClearCurve(-32767);
                    _data[e].previousProbe161.ClearCurve(-32767);
                    _data[e].previousRef161.ClearCurve(-32767);


                    if (_data[e].probe161 != null)
                    {
                        _data[e].probe161.ClearCurve(-32767);
                    }
                    if (_data[e].ref161 != null)
                    {
                        _data[e].ref161.ClearCurve(-32767);
                    }
                    if (_data[e].probe21 != null)
                    {
                        _data[e].probe21.ClearCurve(-32767);
                    }
                    if (_data[e].ref21 != null)
                    {
                        _data[e].ref21.ClearCurve(-32767);
                    }
                }

                // Routing is set up before the device starts, so CheckRouting in the packet
                // handler already sees this run's routing.
                RoutingSetup(parameters, routeMeasurementToBothEars, monoProbe);

                ProbeStatus ret;
                // Only the hit box control receives the measurement mode. Other controls get only
                // the parameters and the gain setting.
                if (selectedDc == dcHitBox)
                    ret = dcHitBox.StartMeasurementFFT(parameters, deviceGainSetting, measurementMode);
                else
                    ret = selectedDc.StartMeasurementFFT(parameters, deviceGainSetting);

                // The tube calibration check is skipped while a tube calibration measurement
                // itself is running.
                if (!MeasuringTC)
                {
                    if (parameters.SpectraMicrophones == Microphones.Probe || parameters.SpectraMicrophones == Microphones.Calib)
                    {
                        // The left ear needs calibration for side Worst or Left with status Ok or
                        // TooLow. The right ear needs it for side Right or Worst with status Ok or
                        // TooHigh. For example, side Worst with TooLow flags only the left ear.
                        bool leftNeedsCalibration = ((parameters.Side == EarStates.Worst || parameters.Side == EarStates.Left) &&
                        (ret == ProbeStatus.Ok || ret == ProbeStatus.TooLow)) ? true : false;
                        bool rightNeedsCalibration = ((parameters.Side == EarStates.Right || parameters.Side == EarStates.Worst) &&
                        (ret == ProbeStatus.Ok || ret == ProbeStatus.TooHigh)) ? true : false;

                        if (selectedDc is DeviceControl)
                        {
                            // Tube calibration only works with 'real' ASICs.

                            string ears = string.Empty;
                            // Both ears are named only when both need calibration and neither
                            // persisted calibration is valid. If the left ear needs one but the
                            // right ear's is valid, only the left ear is named.
                            if (leftNeedsCalibration && !persistedTubeCalibration[Ear.Left].Valid)
                            {
                                if (rightNeedsCalibration && !persistedTubeCalibration[Ear.Right].Valid)
                                    ears = ResourceStrings.bothEars;
                                else
                                    ears = ResourceStrings.leftEar;
                            }
                            else if (rightNeedsCalibration && !persistedTubeCalibration[Ear.Right].Valid)
                            {
                                ears = ResourceStrings.rightEar;
                            }

                            if (ears != string.Empty)
                            {
                                // The measurement is stopped before the InformativeException
                                // carrying the ear text is thrown, so the caller gets no status on
                                // this path.
                                StopMeasurement(false);
                                var exc = new InformativeException(string.Format(ResourceStrings.NoTubeCalibration, ears));
                                throw exc;
                            }
                        }
                    }
                }
                // The fixup counters are reset only on the path that returns the device status.
                fixupCnt = nonFixableCnt = 0;
                return ret;
            }
            // A call made while a measurement is running ignores all of its arguments.
            return ProbeStatus.Ok;
        }

        /// <summary>
        /// Handles a packet from the device control. It reads the payload with a moving pointer,
        /// applies tube compensation or tube calibration, then runs feedback detection, window
        /// enhancement, processing and the stimulus check.
        /// </summary>
        void dc_OnFWEvent(object sender, DevicePacketEventArgs packetArg)
        {
            // Received FFT data
            EarStates measureProbe;


            // A rejected packet is dropped before it counts toward the performance statistics.
            if (!CheckReceivedPackage(packetArg))
                return;


            measurePerformanceStatistics.AddSample();

            // Performance data is logged whenever packageCounter is a multiple of 50, including 0.
            if (packageCounter % 50 == 0)
                LogPerformanceData();


            // When the measurement is not running or is suppressed, the packet still counts toward
            // the statistics but its content is ignored.
            if (Measuring && !SuppressMeasurement)
            {
                try
                {
                    DevicePacket pkt = packetArg.Packet;
                    // The payload is read from offset 3. Each read advances ptr, so the order VU
                    // values, side, microphone set, curves must match the packet layout.
                    int ptr = 3;


                    ptr = GetVuValues(pkt, ptr);
                    OdsTrace.Instance.WriteInfo(String.Format(CultureInfo.InvariantCulture, "VU DATA (Left, Right) : {0},{1}", vuData.VuLeft, vuData.VuRight));




                    FWEarStates side = (FWEarStates)pkt.GetInt(ref ptr);
                    Microphones measuredFreqs = (Microphones)pkt.GetInt(ref ptr);



                    // A packet whose side does not match the routing is dropped after the VU
                    // values have already been updated from it.
                    if (!CheckRouting(side))
                        return;


                    // After this trace the microphone set is validated. A mismatch throws, and the
                    // catch below only logs it, so the rest of the packet is skipped.
                    OdsTrace.Instance.WriteInfo(String.Format(CultureInfo.InvariantCulture, "FFT Spectras for {0}, {1}", measuredFreqs.ToString(), side.ToString()));

                    // Have to check the correct FFT data...
                    if (MeasuringGain && measuredFreqs != Microphones.Calib && measuredFreqs != Microphones.None
                    || !MeasuringGain && measuredFreqs == Microphones.Calib)
                        throw new Exception("Spectra microphone does not match expected");


                    ptr = FetchCurveData(pkt, ptr, side, measuredFreqs);

                    // None means the packet carries no spectra, so the listed gain, probe and
                    // reference curves of both ears are marked invalid.
                    if (measuredFreqs == Microphones.None)
                    {
                        foreach (Ear ear in Types.EarValues)
                        {
                            if (_data[ear].gain161 != null)
                            {
                                _data[ear].gain161.Valid = false;
                            }
                            if (_data[ear].gain21 != null)
                            {
                                _data[ear].gain21.Valid = false;
                            }
                            if (_data[ear].probe161 != null)
                            {
                                _data[ear].probe161.Valid = false;
                            }
                            if (_data[ear].ref161 != null)
                            {
                                _data[ear].ref161.Valid = false;
                            }
                            if (_data[ear].ref21 != null)
                            {
                                _data[ear].ref21.Valid = false;
                            }
                        }
                    }
                    // The normal path tube-compensates each ear. During tube calibration, LTASS
                    // and tube gain are computed, the calibration step runs, the display is
                    // refreshed, and the method returns before any feedback or measurement
                    // processing.
                    if (!MeasuringTC)
                    {



                        foreach (Ear ear in Types.EarValues)
                        {
                            TubeCompensate(measuredFreqs, ear);
                        }



                    }
                    else
                    {
                        foreach (Ear ear in Types.EarValues)
                        {
                            CalculateLtass161(ear);

                            CalculateTubeGain(ear);

                        }
                        PerformTubeCalibration(side);

                        // We have to update the display here in order to make it work
                        OnOnDataReady(this, new DataReadyEventArgs(DataReadySet.None));

                        // Either the normal end flag or the failed-calibration flag clears
                        // MeasuringTC after this packet, so the next packet takes the normal path.
                        if (MeasuringTCend)
                        {
                            MeasuringTC = false;
                            MeasuringTCend = false;
                        }
                        if (endOfFailedTubeCalibration)
                        {
                            endOfFailedTubeCalibration = false;
                            MeasuringTC = false;
                        }

                        return;
                    }

                    // During reference microphone calibration only the display is refreshed. No
                    // processing or stimulus check follows.
                    if (refMicCalibration)
                    {
                        OnOnDataReady(this, new DataReadyEventArgs(DataReadySet.None));
                        return;
                    }

                    measureProbe = RouteMeasurement(side);

                    foreach (Ear ear in Types.EarValues)
                    {
                        // Feedback detection runs only for packet IDs 201 and 204, and window
                        // enhancement is skipped for 204. ID 201 gets both, 204 gets only feedback
                        // detection, and any other ID gets only enhancement.
                        if (pkt.ID == 201 || pkt.ID == 204)
                        {
                            FeedBackDetection(ear);
                        }
                    }

                    if (pkt.ID != 204)
                    {
                        foreach (Ear ear in Types.EarValues)
                        {
                            EnhanceFftWindow(ear);
                        }
                    }

                    // Processing must come before measurement calculation, and the storage update
                    // is signalled for the ear returned by RouteMeasurement.
                    ProcessReceivedFftData();
                    CalculateMeasurementData();

                    storage.SignalLiveDataUpdate(measureProbe);

                    // True selects the ear tolerances in the stimulus check.
                    HandleProbeStimulusPresentation(side, true);
                }
                catch (Exception exception)
                {
                    // The exception is logged and swallowed, so the event source never sees it and
                    // the rest of this packet is skipped.
                    OdsTrace.Instance.WriteError("Error handling FFT data");
                    OdsTrace.Instance.WriteError(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Item1 holds the reference microphone spectrum and Item2 the probe spectrum. Both must
        /// have exactly 161 points and are copied into the curves of hitBoxMeasurementEar.
        /// </summary>
        private void deviceControlHitBox_OnFWEvent(object sender, BriteMex.Plugin.EventArgs<Tuple<int[], int[]>> e)
        {
            // While the dummy hit box measurement runs, every event is ignored, even before the
            // Measuring check.
            if (dummyHitBoxMeasurementRunning)
                return;


            if (Measuring && !SuppressMeasurement)
            {
                if (e.Value.Item1.Length != 161 || e.Value.Item2.Length != 161)
                {
                    OdsTrace.Instance.WriteError(string.Format("deviceControlHitBox_OnFWEvent: Error in fft data length. Ref mic: {0} Probe mic: {1}", e.Value.Item1.Length, e.Value.Item2.Length));
                    return;
                }

                Array.Copy(e.Value.Item1, _data[hitBoxMeasurementEar].ref161.FftPoints, 161);

                Array.Copy(e.Value.Item2, _data[hitBoxMeasurementEar].probe161.FftPoints, 161);

                _data[hitBoxMeasurementEar].ref161.Valid = true;
                _data[hitBoxMeasurementEar].probe161.Valid = true;

                // Only the measured ear's VU slot 0 gets the RMS of the probe points. The other
                // ear's array keeps its previous value.
                if (hitBoxMeasurementEar == Ear.Left)
                {
                    lvu[0] = _rms.GetValue(_data[hitBoxMeasurementEar].probe161.FftPoints);
                }
                else
                {
                    rvu[0] = _rms.GetValue(_data[hitBoxMeasurementEar].probe161.FftPoints);
                }

                UpdateVuValues(lvu, rvu);

                ProcessReceivedFftData();
                CalculateMeasurementData();

                storage.SignalLiveDataUpdate(MapEar2EarStates(hitBoxMeasurementEar));

                // False selects the 2cc tolerances and the HIT label in the stimulus check.
                HandleProbeStimulusPresentation(MapEar2FWEarStates(hitBoxMeasurementEar), false);
            }
        }

        private void TraceFFTData2File(Ear ear)
        {
        }

        /// <summary>
        /// The flag is always stored. Hit box FFT data logging is always switched when disabling,
        /// but when enabling only if _magicFileExists is set. For example, true with no such file
        /// leaves logging untouched.
        /// </summary>
        private void ChangeProbePresentationState(bool newValue)
        {
            probePresentation = newValue;

            if (newValue == true && !_magicFileExists)
            {
                return;
            }
            dcHitBox?.EnableOrDisableFftDataLogging(newValue);
        }

        // The more intelligent completion of the probe stimulus presentation
        private event EventHandler<SoundPresentedArg> probeSoundPresented;

        /// <summary>
        /// The explicit interface event forwards to the private probeSoundPresented, so subscribers
        /// added through ISoundPresenter receive the results raised in
        /// HandleProbeStimulusPresentation.
        /// </summary>
        event EventHandler<SoundPresentedArg> ISoundPresenter.SoundPresented
        {
            add
            {
                probeSoundPresented += value;
            }
            remove
            {
                probeSoundPresented -= value;
            }
        }

        /// <summary>
        /// Does nothing unless probePresentation is set, and each call counts one sample. In ear
        /// mode (earOrHit true) the limits are 3 dB deviation, 78 samples and 20 dB RMS. In HIT
        /// mode they are 2 dB, 29 samples and 11 dB.
        /// </summary>
        private void HandleProbeStimulusPresentation(FWEarStates measureProbe, bool earOrHit)
        {
            if (probePresentation == false)
            {
                return;
            }

            probePresentationSampleCount++;

            // Tolerances:  1.) ear, 2.) 2cc
            double deviationTolerance_dB = (earOrHit == true) ? 3.0 : 2.0;
            long sampleTimeoutCount = (earOrHit == true) ? 78 : 29;



            #region: Diagnostics
            OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus: probePresentationSampleCount = {probePresentationSampleCount}. " +
                $"sampleTimeoutCount = {sampleTimeoutCount}");

            #endregion

            // The counter is reset to 0 in StartMeasurementFFT, so in ear mode the 79th call after
            // a start is the last sample.
            bool isLastSample = (probePresentationSampleCount > sampleTimeoutCount);

            double rmsTolerance_dB = (earOrHit == true) ? 20 : 11;


            // With fast routing the ear actually measured can differ from the one shown.
            // GetFwTargetEar maps it before the ear list is built.
            FWEarStates targetEarTmp = GetFwTargetEar(measureProbe);
            List<Ear> targetEars = Types.GetEars(MapFWEarStates2EarStates(targetEarTmp));

            #region: Diagnostics
            LogEars(targetEars);
            #endregion

            // Detailed logging is forced for every ear only on the last sample and only when
            // _magicFileExists is set.
            bool forceLogDetails = isLastSample && _magicFileExists;

            #region: Diagnostics
            OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus: forceLogDetails={forceLogDetails}");
            #endregion

            List<RmsLogInfo> rmsLogInfos = new List<RmsLogInfo>();

            var stimulusResult = new SoundPresentedArg(earOrHit);

            foreach (Ear ear in targetEars)
            {
                #region: Diagnostics
                bool forceLogLocal = false;
                #endregion

                // Each target ear starts as notSureYet and keeps that result when its statistics
                // are not yet fully averaged.
                stimulusResult.Analysis.Add(ear, SoundPresentedArg.Result.notSureYet);

                string idText = (earOrHit == true) ? $"{ear}" : "HIT";

                RootMeanStatistics liveStatistics;



                // If any target ear lacks statistics, the event is raised with the results
                // gathered so far, presentation ends, and the remaining ears are not checked.
                if (!liveStassStatisticsOutput.ContainsKey(ear))
                {
                    var errMessage = $"RECD-ProbeStimulus error: liveStassStatisticsOutput has no data. Spectrum type in use: {measurementSpectrumType}. Ear/HIT: {idText}";
                    OdsTrace.Instance.WriteError(errMessage);

                    stimulusResult.Analysis[ear] = SoundPresentedArg.Result.notSureYet;
                    probeSoundPresented?.Invoke(this, stimulusResult);
                    ChangeProbePresentationState(false);
                    return;
                }


                liveStatistics = liveStassStatisticsOutput[ear];



                // StopUpdating marks an ear that already passed in an earlier call. It counts as a
                // success without being analysed again.
                if (liveStatistics.StopUpdating)
                {
                    stimulusResult.Analysis[ear] = SoundPresentedArg.Result.success;
                    #region Diagnostics
                    OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus: [stats.Stopdating]. ear/HIT: {idText}. " +
                        $"isLastSample: {isLastSample}");

                    #endregion
                }
                else
                {
                    #region: Diagnostics
                    if (!liveStatistics.FullAverage & isLastSample)
                    {
                        OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus, last sample. [!stats.FullAverage]. ear/HIT: {idText}");
                    }
                    #endregion

                    if (liveStatistics.FullAverage)
                    {
                        // Analysis

                        var indexStartFrequency = (measurementResolution == Resolution.OneDotFive) ? 24 : 3;
                        // The analysis band is bins 24 to 136 at OneDotFive and bins 3 to 17
                        // otherwise. The deviation check uses only the start index.
                        var indexStopFrequency = (measurementResolution == Resolution.OneDotFive) ? 136 : 17;

                        var deviation_dB = liveStatistics.GetMaxDeviation_dB(indexStartFrequency);
                        // The test is strictly greater, and a later RMS result may overwrite
                        // deviationProblem.
                        if (deviation_dB > deviationTolerance_dB)
                        {
                            stimulusResult.Analysis[ear] = SoundPresentedArg.Result.deviationProblem;


                            var debugLogMessage = $"RECD-ProbeStimulus. Deviation's too high. It's {deviation_dB} dB. Should be no more than {deviationTolerance_dB} dB.";
                            #region: Diagnostics
                            OdsTrace.Instance.WriteVerbose(debugLogMessage);
                            #endregion

                            forceLogLocal = isLastSample;
                        }

                        double rmsLevel_dB = liveStatistics.GetRMS_dB(indexStartFrequency, indexStopFrequency, false, true);
                        // The reference level is probePresentLevel_dB minus 20·log10(√21), which
                        // is about 13.22 dB. For example, 70 dB gives about 56.78 dB.
                        double pp1_dB = (probePresentLevel_dB - 20.0 * Math.Log10(Math.Sqrt(21.0)));

                        double rmsDeviation_dB = rmsLevel_dB - pp1_dB;

                        double? exactRmsLevel_dB = null;

                        // Too loud sets rmsProblem. On the last sample the RMS is computed again
                        // with the other flags, and if that value is within tolerance the earlier
                        // result is restored. For example, in ear mode 80 dB against 56.78 dB is
                        // 23.2 dB over and becomes rmsProblem.
                        if (rmsDeviation_dB > rmsTolerance_dB)
                        {
                            SoundPresentedArg.Result backupResult = stimulusResult.Analysis[ear];

                            stimulusResult.Analysis[ear] = SoundPresentedArg.Result.rmsProblem;

                            forceLogLocal = isLastSample;

                            if (isLastSample)
                            {
                                exactRmsLevel_dB = liveStatistics.GetRMS_dB(indexStartFrequency, indexStopFrequency, true, false);

                                if (exactRmsLevel_dB - pp1_dB <= rmsTolerance_dB)
                                {
                                    forceLogLocal = false;
                                    stimulusResult.Analysis[ear] = backupResult;
                                }
                            }

                        }
                        else if (-rmsDeviation_dB > rmsTolerance_dB)
                        {
                            // Too quiet by more than the tolerance sets rmsTooLowProblem. For
                            // example, in HIT mode 45 dB against 56.78 dB is 11.78 dB under the 11
                            // dB limit.
                            stimulusResult.Analysis[ear] = SoundPresentedArg.Result.rmsTooLowProblem;
                            forceLogLocal = isLastSample;
                        }

                        // Debugging
                        var logString1 = GetLogString1(deviation_dB, exactRmsLevel_dB, rmsLevel_dB, pp1_dB, idText);
                        #region: Diagnostics
                        OdsTrace.Instance.WriteVerbose(logString1);
                        #endregion

                        var logString2 = GetLogString2(deviationTolerance_dB, rmsTolerance_dB);
                        #region: Diagnostics
                        OdsTrace.Instance.WriteVerbose(logString2);
                        #endregion

                        // Success needs both checks strictly below tolerance, using the first RMS
                        // value. A deviation of exactly 3.0 dB in ear mode is neither a problem
                        // nor a success, so the ear keeps its earlier result.
                        if (deviation_dB < deviationTolerance_dB && Math.Abs(rmsDeviation_dB) < rmsTolerance_dB)
                        {
                            #region: Diagnostics
                            OdsTrace.Instance.WriteVerbose(
                                $"RECD-ProbeStimulus  - Finished ({idText})");
                            #endregion

                            // StopUpdating makes later calls count this ear as a success at once.
                            liveStatistics.StopUpdating = true;
                            stimulusResult.Analysis[ear] = SoundPresentedArg.Result.success;

                            forceLogLocal = false;

                            // forceLogDetails applies to the whole call, so one success also
                            // forces logging for the ears processed after it.
                            if (_magicFileExists == true)
                            {
                                forceLogDetails = true;
                            }
                        }
                        // Entries are only gathered here and written after the loop by
                        // LogDetailsIfRecorded.
                        if (forceLogLocal || forceLogDetails)
                        {
                            string dataRmsPointsCalculation = liveStatistics.LastRecordedRootMeanCalculation?.GetStringFromData();
                            string dataRmsPointsCache = liveStatistics.LastRecordedRootMeanCache?.GetStringFromData();

                            RmsLogInfo logInfo = new RmsLogInfo(
                                ear,
                                indexStartFrequency,
                                indexStopFrequency,
                                probePresentLevel_dB,
                                dataRmsPointsCalculation,
                                dataRmsPointsCache
                                );

                            rmsLogInfos.Add(logInfo);
                        }
                    }
                }
            }

            // Here's where the logging takes place
            LogDetailsIfRecorded(rmsLogInfos);



            // A full success raises the event and ends presentation at once. Otherwise the event
            // is raised only on the last sample, carrying the mixed per-ear results.
            if (stimulusResult.AllSuccess)
            {
                RECDCurveMeasuredSuccessfully = true;
                probeSoundPresented?.Invoke(this, stimulusResult);
                ChangeProbePresentationState(false);
            }
            else if (isLastSample)
            {
                probeSoundPresented?.Invoke(this, stimulusResult);
                ChangeProbePresentationState(false);
            }
        }

        /// <summary>
        /// exactRms only chooses the "exact" or "approximate" label. The level printed is always
        /// rmslevel_dB.
        /// </summary>
        private string GetLogString1(double deviation_dB, double? exactRms, double rmslevel_dB, double rmslevel_2cc_dB, string idText)
        {
            string exactOrApproximateRMS;

            if (exactRms == null)
            {
                exactOrApproximateRMS = "approximate";
            }
            else
            {
                exactOrApproximateRMS = "exact";
            }

            return $"RECD-ProbeStimulus({probePresentationSampleCount}): " +
                $"{deviation_dB.ToString("F1")} dB, " +
                $"{exactOrApproximateRMS} RMS: {rmslevel_dB.ToString("F1")} dB vs {rmslevel_2cc_dB.ToString("F1")} dB ({idText})";
        }

        private string GetLogString2(double maxAllowedDeviation_dB, double rmslevelTolerance_dB)
        {
            return $"RECD-ProbeStimulus. Max Allowed Deviation: {maxAllowedDeviation_dB} dB. " +
                             $"RMS Tolerance: {rmslevelTolerance_dB} dB.";
        }

        /// <summary>
        /// An empty list writes a single message instead of one line per ear.
        /// </summary>
        private void LogEars(List<Ear> ears)
        {
            if (ears.Count == 0)
            {
                OdsTrace.Instance.WriteVerbose("RECD-ProbeStimulus. There are no ears");
                return;
            }

            foreach (Ear targetEar in ears)
            {
                OdsTrace.Instance.WriteVerbose(
                    $"RECD-ProbeStimulus. Here's an ear: {targetEar}");
            }
        }

        /// <summary>
        /// Writes nothing for an empty list. Otherwise the entries are logged between two messages
        /// tagged with the current sample count.
        /// </summary>
        private void LogDetailsIfRecorded(List<RmsLogInfo> logInfos)
        {
            if (!logInfos.Any())
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus. LogDetailsIfRecorded says hello ({probePresentationSampleCount})");


            foreach (RmsLogInfo logInfo in logInfos)
            {
                logInfo.Log();
            }
            OdsTrace.Instance.WriteVerbose($"RECD-ProbeStimulus. LogDetailsIfRecorded says goodbye ({probePresentationSampleCount})");
        }

        /// <summary>
        /// With FastLeftToBoth a left packet targets the right ear, and with FastRightToBoth a
        /// right packet targets the left ear. Every other routing and ear passes through unchanged,
        /// so Right under FastLeftToBoth stays Right.
        /// </summary>
        private BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates GetFwTargetEar(BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates measureProbe)
        {
            switch (measurementRouting)
            {
                case (Data.StateStore.MeasurementRouting.FastLeftToBoth):
                    {
                        if (measureProbe == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Left)
                        {
                            return BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Right;
                        }
                        else
                        {
                            return measureProbe;
                        }
                    }
                case (Data.StateStore.MeasurementRouting.FastRightToBoth):
                    {
                        if (measureProbe == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Right)
                        {
                            return BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Left;
                        }
                        else
                        {
                            return measureProbe;
                        }
                    }
                default:
                    {
                        return measureProbe;
                    }
            }
        }

        #endregion Methods!!
    }
}
