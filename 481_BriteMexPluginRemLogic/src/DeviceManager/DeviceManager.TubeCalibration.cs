namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    using System;
    using System.Windows.Forms;
    using Drivers;
    using Plugin.Rem.DataTypes;
    using Plugin.Rem.Logic.DspLibrary;
    using Plugin.Rem.Logic.SoundControl;
    using Plugin.Rem.Utility;
    using Plugin.Rem.Data;
    using Plugin.Rem.Data.Configuration;
    using Plugin.Rem.Data.StateStore;
    using BriteMex.Diagnostics;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Modules.FftCurve.Interface.CurveType;
    using Plugin.Shared.Vsm.Data.DeviceHandling;
    using Plugin.Shared.Vsm.Data.StateStore;


    /// <summary>
    /// Device manager.
    /// </summary>
    public partial class DeviceManager : Plugin.Shared.Vsm.Logic.DeviceManager.DeviceManagerBase, IDeviceManager, ISoundPresenter
    {
        /// <summary>
        /// Performs tube calibration
        /// </summary>
        /// <param name="measureEar">
        /// measure Ear
        /// </param>
        private void PerformTubeCalibration(FWEarStates measureEar)
        {
            // An open probe on an ear means that ear is not calibrated. Its gain curves are
            // cleared so the calculations below do not read stale data from it.
            if (LastTcProbeStatus == ProbeStatus.Open)
            {
                // Ensure the local data is valid before calculating the calibration to avoid a crash.
                _data[Ear.Left].gain161.ClearCurve();
                _data[Ear.Left].gain21.ClearCurve();
            }

            if (LastTcProbeStatus == ProbeStatus.Open2)
            {
                // Ensure the local data is valid before calculating the calibration to avoid a crash.
                _data[Ear.Right].gain161.ClearCurve();
                _data[Ear.Right].gain21.ClearCurve();
            }

            // A TCStartTime of 0 means no calibration is running. This first call records the
            // start time and resets the per-ear capture buffers and the sample counter. Every
            // ending path sets TCStartTime back to 0.
            if (TCStartTime == 0)
            {
                TCStartTime = Environment.TickCount;
                _data[Ear.Left].tubeCalibTemp161 = new IntVector161();
                _data[Ear.Right].tubeCalibTemp161 = new IntVector161();
                tubeCalibrationSampleCount = 0;
            }

            tubeCalibrationSampleCount++;

            bool leftEarStableSignal = true;
            bool rightEarStableSignal = true;
            bool calibrationStarted = false;

            // Use TestSampleCount in order to have the same measurement-conditions between normal and high resolution
            for (int i = TestSampleCount - 1; i >= 0; i--)
            {
                // Check if the Sound is too unstable
                if (Math.Abs(lastVuData[i].VuLeft - vuData.VuLeft) > 30)
                {
                    leftEarStableSignal = false;
                }

                // Check if the calibration signal is stable
                if (Math.Abs(lastVuData[i].VuRight - vuData.VuRight) > 30)
                {
                    rightEarStableSignal = false;
                }

                // Save the last signal (both left and right)
                if (i > 0)
                {
                    lastVuData[i].VuLeft = lastVuData[i - 1].VuLeft;
                    lastVuData[i].VuRight = lastVuData[i - 1].VuRight;
                }
            }

            // Save the last sample of left and right
            lastVuData[0].VuLeft = vuData.VuLeft;
            lastVuData[0].VuRight = vuData.VuRight;

            // Tube Calibration often fails the first 15-20 samples - this ignore the first 70 samples
            if (tubeCalibrationSampleCount < Math.Max(TestSampleCount, 70))
            {
                leftEarStableSignal = false;
                rightEarStableSignal = false;
                calibrationStarted = true;
            }

            // Close tube is connected calibration started
            bool curveValid = true;
            // An unstable signal invalidates the curve only for an ear whose probe is not open.
            if ((LastTcProbeStatus != ProbeStatus.Open) && !leftEarStableSignal)
            {
                curveValid = false;
            }

            if ((LastTcProbeStatus != ProbeStatus.Open2) && !rightEarStableSignal)
            {
                curveValid = false;
            }

            // Level compensation for 1KHz to 0dB is calculated as soon as possible in order to avoid inconsistent calibration
            if (tubeCalibrationSampleCount == 10)
            {
                foreach (Ear ear in Types.EarValues)
                {
                    this.levelCompensation1KHz[ear] = CurveHelpers.GetProbeTubeLevelCompensation(_data[ear].gain161[80]);
                }
            }

            // Progressively store the calibration in database
            if (tubeCalibrationSampleCount >= 10)
            {
                foreach (Ear ear in Types.EarValues)
                {
                    for (int i = 0; i < 161; i++)
                    {
                        this.storage[ear].Calibration.cB[i] = _data[ear].gain161[i] + this.levelCompensation1KHz[ear];
                    }
                }
            }

            // Detect failed tube calibration due to no presented signal
            if (tubeCalibrationSampleCount >= TestSampleCount)
            {
                if ((LastTcProbeStatus != ProbeStatus.Open) && (vuData.VuLeft < RefLeveldB10 - 100) ||
                    (LastTcProbeStatus != ProbeStatus.Open2) && (vuData.VuRight < RefLeveldB10 - 100))
                {
                    StopMeasurement(false);

                    TCStartTime = 0;

                    foreach (var ear in Types.EarValues)
                    {
                        _data[ear].probe161.Valid = false;
                        _data[ear].ref161.Valid = false;
                        _data[ear].gain161.Valid = false;
                        _data[ear].gain21.Valid = false;
                    }

                    this.endOfFailedTubeCalibration = true;

                    OdsTrace.Instance.WriteVerbose(string.Format("Stop tube calibration: sound level is too low. Left probe: {0} cB right probe: {1} cB", vuData.VuLeft, vuData.VuRight));

                    this.OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.SoundLevelTooLow));

                    return;
                }
            }

            if (curveValid)
            {
                foreach (Ear ear in Types.EarValues)
                {
                    if (measureEar == FWEarStates.LRear || ((measureEar == FWEarStates.Rear) && (ear == Ear.Left)) || ((measureEar == FWEarStates.R2ear) && (ear == Ear.Right)))
                    {
                        if (_data[ear].gain161.Valid)
                        {
                            _data[ear].tubeCalibTemp161.InitializeCurve(_data[ear].gain161);
                        }
                    }
                }

                // Calibration completes only when every ear in use has a captured curve. An ear
                // whose probe is reported Open (left) or Open2 (right) is not in use, so it counts
                // as done.
                if ((_data[Ear.Left].tubeCalibTemp161.Valid || LastTcProbeStatus == ProbeStatus.Open) &&
                    (_data[Ear.Right].tubeCalibTemp161.Valid || LastTcProbeStatus == ProbeStatus.Open2))
                {
                    StopMeasurement(false);
                    OdsTrace.Instance.WriteVerbose("Successfully stop TC");

                    MeasuringTC = true;
                    MeasuringTCend = true;

                    TCStartTime = 0;

                    // Check the signal limit and send back the result
                    int tempLength = Math.Max(_data[Ear.Left].tubeCalibTemp161.Count, _data[Ear.Right].tubeCalibTemp161.Count);

                    foreach (Ear ear in Types.EarValues)
                    {
                        ProbeStatus status = ear == Ear.Left ? ProbeStatus.Open : ProbeStatus.Open2;

                        for (int i = 0; i < tempLength; i++)
                        {
                            // Only ears that are in use are copied, so an open probe keeps its
                            // earlier persisted calibration.
                            if (LastTcProbeStatus != status)
                            {
                                this.persistedTubeCalibration[ear][i] = _data[ear].tubeCalibTemp161[i];
                                this.storage[ear].Calibration.cB[i] = _data[ear].tubeCalibTemp161[i] + this.levelCompensation1KHz[ear];
                            }
                        }

                        outsideLimit[ear] = !this.EvaluateTubeGain(this.storage[ear].Calibration.cB.FftPoints, ear);
                    }

                    this.persistedTubeCalibration.LevelLeft = vuData.VuLeft;
                    this.persistedTubeCalibration.LevelRight = vuData.VuRight;

                    // Checks go from most to least specific: both ears first, then left, then
                    // right. Only one result is ever raised.
                    if (outsideLimit[Ear.Left] && outsideLimit[Ear.Right])
                    {
                        this.OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.BothProbingTubeGainOutsideLimit));
                        return;
                    }

                    if (outsideLimit[Ear.Left])
                    {
                        this.OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.ProbingTubeGainOutsideLimitLeft));
                        return;
                    }
                    
                    if (outsideLimit[Ear.Right])
                    {
                        this.OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.ProbingTubeGainOutsideLimitRight));
                        return;
                    }

                    this.OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.Finish));
                }
            }
            else
            {
                // Check timeout (ten seconds)
                if ((TCStartTime + 10000) < Environment.TickCount)
                {
                    StopMeasurement(false);
                    TCStartTime = 0;

                    // A timeout during the warm-up reports CalibrationTakesTooLong. Otherwise it
                    // reports IdeallyFinish.
                    if (calibrationStarted)
                    {
                        OdsTrace.Instance.WriteError(string.Format("Tube calibration failed - Too few samples: {0}", tubeCalibrationSampleCount));
                        this.OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.CalibrationTakesTooLong));
                    }
                    else
                    {
                        this.OnOnDeviceObjectChanged(this, new DeviceObjectEventArgs(DeviceObjectId.TubeCalibrationResult, TubeCalibrationResult.IdeallyFinish));
                    }
                }
            }
        }

        /// <summary>
        /// Evaluate tube gain
        /// </summary>
        /// <param name="measuredGain">Measured gain</param>
        /// <param name="ear">Ear</param>
        /// <returns>True if within limits</returns>
        private bool EvaluateTubeGain(int[] measuredGain, Ear ear)
        {
            // int.MinValue means no point is out of limits. Any real excess replaces it, because
            // the value is only stored when it is positive and larger than the current one.
            int maxBelow = int.MinValue;
            int freqBelow = 0;

            int maxAbove = int.MinValue;
            int freqAbove = 0;

            OdsTrace.Instance.WriteVerbose(string.Format("Probe tube calibration compensated Ear={0}: {1}cB", ear.ToString(), levelCompensation1KHz[ear]));
            
            for (int i = 0; i < 161; i++)
            {
                // Check below limit
                if (measuredGain[i] < (probeTubeCalibrationNormativeArea.LowLimit[i] - probeTubeCalibrationNormativeArea.AdditionalToleranceLowLimit) && (probeTubeCalibrationNormativeArea.LowLimit[i] - probeTubeCalibrationNormativeArea.AdditionalToleranceLowLimit - measuredGain[i] > maxBelow))
                {
                    maxBelow = probeTubeCalibrationNormativeArea.LowLimit[i] - probeTubeCalibrationNormativeArea.AdditionalToleranceLowLimit - measuredGain[i];
                    freqBelow = CurveTypes.R161toFrequency((CurveTypes.R161)i);
                }

                // Check above limit
                if (measuredGain[i] > (probeTubeCalibrationNormativeArea.HighLimit[i] + probeTubeCalibrationNormativeArea.AdditionalToleranceHighLimit) && (measuredGain[i] - (probeTubeCalibrationNormativeArea.HighLimit[i] + probeTubeCalibrationNormativeArea.AdditionalToleranceHighLimit) > maxAbove))
                {
                    maxAbove = measuredGain[i] - (probeTubeCalibrationNormativeArea.HighLimit[i] + probeTubeCalibrationNormativeArea.AdditionalToleranceHighLimit);
                    freqAbove = CurveTypes.R161toFrequency((CurveTypes.R161)i);
                }
            }

            if (maxBelow != int.MinValue)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("Probe tube calibration below limit Ear={0} Frequency={1} Below={2}cB", ear.ToString(), freqBelow, maxBelow));

                // The excess is sorted into buckets by size: under 30, 30-59, and 60 or more.
                if (maxBelow < 30)
                {
                    TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeCalib.Below.0-30cB"); // < 30
                }
                else if (maxBelow < 60)
                {
                    TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeCalib.Below.31-60cB"); // 31-59
                }
                else
                {
                    TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeCalib.Below.61+cB"); // >= 60
                }
            }

            if (maxAbove != int.MinValue)
            {
                OdsTrace.Instance.WriteVerbose(string.Format("Probe tube calibration above limit Ear={0} Frequency={1} Above={2}cB", ear.ToString(), freqAbove, maxAbove));

                if (maxAbove < 30)
                {
                    TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeCalib.Above.0-30cB"); // < 30
                }
                else if (maxAbove < 60)
                {
                    TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeCalib.Above.31-60cB"); // 31-59
                }
                else
                {
                    TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeCalib.Above.61+cB"); // >= 60
                }
            }

            if ((maxBelow == int.MinValue) && (maxAbove == int.MinValue))
            {
                TrackingAnalyst.Instance.TrackFeature("PmmProbeTubeCalib.Successful");
            }

            if (maxBelow != int.MinValue || maxAbove != int.MinValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the frequency index of the largest level
        /// </summary>
        /// <param name="curve">
        /// Fft curve
        /// </param>
        /// <returns>
        /// index of max level
        /// </returns>
        private int FindIndexOfPeak(FftCurve curve)
        {
            int Index = 0;
            int maximumLevel = int.MinValue;
            int minimumLevel = int.MaxValue;
            for (int i = 0; i < curve.Length; i++)
            {
                // Ties keep the lowest index, because only a strictly larger level replaces the
                // current peak.
                if (curve[i] > maximumLevel)
                {
                    maximumLevel = curve[i];
                    Index = i;
                }

                if (curve[i] != -32767 && curve[i] < minimumLevel)
                {
                    minimumLevel = curve[i];
                }
            }

            return Index;
        }

        /// <summary>
        /// Finds the frequency index of the largest level
        /// </summary>
        /// <param name="curveRef">
        /// Reference Fft curve
        /// </param>
        /// <param name="curveProbe">
        /// Probe Fft curve
        /// </param>
        /// <returns>
        /// index of max level, or -1
        /// </returns>
        private int FindIndexOfPeak(FftCurve curveRef, FftCurve curveProbe)
        {
            bool searchPeak = false;
            int peakIndex = this.FindIndexOfPeak(curveRef);
            int levelAtPeak = curveRef[peakIndex];

            // A probe peak is searched for only if the reference peak is close enough to the
            // presented level: within 100 units for 161-point curves and within 50 for 21-point
            // curves. Otherwise -1 is returned.
            if (curveRef.Length == 161 && levelAtPeak > this.presentedLevel - 100)
            {
                searchPeak = true;
            }
            else if (curveRef.Length == 21 && levelAtPeak > this.presentedLevel - 50)
            {
                searchPeak = true;
            }

            if (searchPeak)
            {
                peakIndex = this.FindIndexOfPeak(curveProbe);

                return peakIndex;
            }

            return -1;
        }

        private void GetBoundaryFrequencyIndex(int frequencyIndex, out int lowerFrequencyIndex, out int upperFrequencyIndex)
        {
            int currentLowerFreQuencyIndex = 11;
            int count = 0;
            int maxCount = 12;

            lowerFrequencyIndex = 0;
            upperFrequencyIndex = 0;

            // In high resolution the window is the peak ±12 points, clamped to 8..160. For
            // example, a peak at 5 gives 8..17.
            if (measurementResolution == CurveTypes.Resolution.High)
            {
                lowerFrequencyIndex = frequencyIndex - maxCount;

                if (lowerFrequencyIndex < 8)
                {
                    lowerFrequencyIndex = 8;
                }

                upperFrequencyIndex = frequencyIndex + maxCount;

                if (upperFrequencyIndex > 160)
                {
                    upperFrequencyIndex = 160;
                }
            }
            else //// for normal resolution
            {
                // A peak below index 4 leaves both bounds at 0.
                if (frequencyIndex < 4)
                {
                    return;
                }

                // In normal resolution the window is an 8-point block whose upper edge steps as
                // 19, 27, 35 and so on. The first upper edge at or above frequencyIndex is chosen.
                // For example, frequencyIndex 20 gives the window 20..27.
                for (int i = 0; i < 161; i++)
                {
                    if (++count == 8)
                    {
                        currentLowerFreQuencyIndex += 8;
                        count = 0;
                    }

                    // When the upper edge reaches 163, the window is set to 156..160 so it does
                    // not run past the last index.
                    if (currentLowerFreQuencyIndex == 163)
                    {
                        lowerFrequencyIndex = currentLowerFreQuencyIndex - 7;
                        upperFrequencyIndex = 160;
                        return;
                    }

                    if (currentLowerFreQuencyIndex >= frequencyIndex)
                    {
                        lowerFrequencyIndex = currentLowerFreQuencyIndex - 7;
                        upperFrequencyIndex = currentLowerFreQuencyIndex;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Setup feedback detection settings
        /// </summary>
        /// <param name="RangeLower">Range lower edge</param>
        /// <param name="RangeUpper">Range upper edge</param>
        /// <param name="SmoothOrder">Smoothing octave order</param>
        /// <param name="PeakLevel">A peak must be this many dB or more above its surroundings</param>
        /// <param name="PeakWidth">A peak must be this many octaves wide or less</param>
        /// <param name="LRSymmetry">A detected feedback is ignored if the opposite ear is this many dB larger</param>
        public void SetupFeedbackDetection(int RangeLower, int RangeUpper, int SmoothOrder, double PeakLevel, double PeakWidth, double LRSymmetry)
        {
            foreach (Ear ear in Types.EarValues)
            {
                _data[ear].feedbackDetection.SetupFeedbackDetection(RangeLower, RangeUpper, SmoothOrder, PeakLevel, PeakWidth, LRSymmetry);
            }
        }

        /// <summary>
        /// Setup closure detection settings
        /// </summary>
        /// <param name="FlagRangeLower">Flag range lower edge</param>
        /// <param name="FlagRangeUpper">Flag range upper edge</param>
        /// <param name="GainRangeLower">Gain range lower edge</param>
        /// <param name="GainRangeUpper">Gain range upper edge</param>
        /// <param name="Detect">Flag indicating where detection is ON or OFF</param>
        /// <param name="FlagRate">Required flag rate for closed tube detection</param>
        /// <param name="GainThreshold">Average gain level required for closed tube detection</param>
        public void SetupClosureDetection(int FlagRangeLower, int FlagRangeUpper, int GainRangeLower, int GainRangeUpper, bool Detect, double FlagRate, double GainThreshold)
        {
            foreach (Ear ear in Types.EarValues)
            {
                _data[ear].feedbackDetection.SetupClosureDetection(FlagRangeLower, FlagRangeUpper, GainRangeLower, GainRangeUpper, Detect, FlagRate, GainThreshold);
            }
        }

        private void FeedBackDetection(Ear ear)
        {
            // Feedback and closure detection run only for the DP, DP-TOAE and
            // TOAE-with-calibration modalities.
            if (runtimeState.CurrentTestModality == Types.TestModality.DpToae || runtimeState.CurrentTestModality == Types.TestModality.Dp || runtimeState.CurrentTestModality == Types.TestModality.ToaeWithCalibration)
            {
                bool ClosedTube;

                storage[ear].FeedbackInfo = _data[ear].feedbackDetection.DetectFeedback(_data[ear].probe161.FftPoints, _data[ear].ref161.FftPoints, _data[ear].probeFlags, out ClosedTube);
                storage[ear].ClosedTube = ClosedTube;
            }
        }

        private void LogPerformanceData()
        {
        }

        private void LogData(Ear ear, FftCurve fftCurve)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            builder.AppendFormat("{0}: ", DateTime.Now.ToString("HH:mm:ss.fffffff"));

            for (int i = 0; i < 161; i++)
            {
                builder.AppendFormat("\t{0,5}", fftCurve[i]);
            }

            OdsTrace.Instance.WriteError(builder.ToString());
        }

        /// <summary>
        /// Get the VU values, assigns correct data to each array.
        /// </summary>
        /// <param name="packet">Device packet.</param>
        /// <param name="index">Index value where data is retrieved.</param>
        /// <returns>Next index after vu data, if any.</returns>
        private int GetVuValues(DevicePacket packet, int index)
        {
            int measureVuRms = packet.GetInt(ref index);

            // The packed word carries two 12-bit VU values: bits 12-23 are the left channel and
            // bits 0-11 the right. For example, 0x3E8190 gives left 0x3E8 (1000) and right 0x190
            // (400).
            lvu[0] = (measureVuRms & 0xFFF000) >> 12;
            rvu[0] = measureVuRms & 0xFFF;

            UpdateVuValues(this.lvu, this.rvu);

            return index;
        }

        /// <summary>
        /// Given the VU RMS values and the measurement routing calculates
        /// the current RMS values on each ear.
        /// </summary>
        private void UpdateVuValues(int[] lvu, int[] rvu)
        {
            if (measurementRouting == MeasurementRouting.LGP1CalGP1LGP2CalGP2 || measurementRouting == MeasurementRouting.LiveCalGP1LiveCalGP2)
            {
                _data[Ear.Left].vuStats.UpdateStatistics_cB(rvu, false);
                _data[Ear.Right].vuStats.UpdateStatistics_cB(lvu, false);
            }
            else if (measurementRouting == MeasurementRouting.LGP1LGP1CalCGP2LGP2CalC)
            {
                _data[Ear.Left].vuStats.UpdateStatistics_cB(lvu, false);
                _data[Ear.Right].vuStats.UpdateStatistics_cB(lvu, false);
            }
            else if (measurementRouting == MeasurementRouting.LCalGP2CLGP2CalGP1C)
            {
                _data[Ear.Left].vuStats.UpdateStatistics_cB(rvu, false);
                _data[Ear.Right].vuStats.UpdateStatistics_cB(rvu, false);
            }
            else
            {
                _data[Ear.Left].vuStats.UpdateStatistics_cB(lvu, false);
                _data[Ear.Right].vuStats.UpdateStatistics_cB(rvu, false);
            }

            vuData.VuLeft = _data[Ear.Left].vuStats.GetRootMean_cB()[0];
            vuData.VuRight = _data[Ear.Right].vuStats.GetRootMean_cB()[0];
            // A pending resetVuPeak makes the current level the new peak even when it is lower.
            // The flag is cleared right after, so the reset applies to one update only.
            vuData.VuPeakLeft = vuData.VuLeft > vuData.VuPeakLeft || this.resetVuPeak ? vuData.VuLeft : vuData.VuPeakLeft;
            vuData.VuPeakRight = vuData.VuRight > vuData.VuPeakRight || this.resetVuPeak ? vuData.VuRight : vuData.VuPeakRight;
            this.resetVuPeak = false;
            vuData.ValidEars = EarStates.Diffuse1 | EarStates.Diffuse2;
        }

        /// <summary>
        /// Fix curve.
        /// </summary>
        /// <param name="probeFft">Probe Fft curve</param>
        /// <param name="refFft">Ref Fft curve</param>
        /// <param name="previousGain">Previous calibration Gain curve</param>
        /// <param name="madeFixup">Return true if any fixes were made</param>
        /// <returns>true if good curves, false if bad</returns>
        internal static bool FixupCurves(FftCurve probeFft, FftCurve refFft, FftCurve previousGain, ref bool madeFixup)
        {
            // If both Probe level and Reference Level does not exist, go back with TRUE
            if (!probeFft.Valid && !refFft.Valid)
            {
                // Two missing curves count as good: there is nothing to check or repair.
                return true;
            }

            // If Probe Level does not exist, Reference Level must have valid value.
            // Fixupcurve function need to find if any samples are with symmetric NANs (== values used to mark measurement point as bad)
            // Sample, which is BAD on both sides, must be marked as bad with +2048 for Drivers.
            if (!probeFft.Valid)
            {
                // With only one curve present, no point can be repaired from the other. Bad points
                // are just unmarked and reported through the return value.
                return FixupCurve(refFft);
            }

            // Similar to above but with reversed curves
            if (!refFft.Valid)
            {
                return FixupCurve(probeFft);
            }

            bool goodCurves = true;

            int curveLenght = probeFft.Length;

            for (int i = 0; i < curveLenght; ++i)
            {
                // A value at or above invalidValue marks a bad measurement point. Subtracting
                // invalidValue gives back the raw level, so the mark can be cleared without losing
                // the level.
                if ((probeFft[i] >= DeviceManager.invalidValue) || (refFft[i] >= DeviceManager.invalidValue))
                {
                    // Both curves are symmetric NANs. This sample must be marked as Nan on both sides.
                    if ((probeFft[i] >= DeviceManager.invalidValue) && (refFft[i] >= DeviceManager.invalidValue))
                    {
                        goodCurves = false;

                        // Set boths points to probe type of bad. Same marks are made both sides
                        probeFft[i] = probeFft[i] - DeviceManager.invalidValue;
                        refFft[i] = refFft[i] - DeviceManager.invalidValue;
                    }
                    else if (probeFft[i] >= DeviceManager.invalidValue)
                    {
                        // Only the probe point is bad. It is rebuilt from the reference as probe =
                        // ref + previous gain. For example, ref 500 with previous gain 120 gives
                        // probe 620. A previous gain of -32767 means no usable earlier gain at
                        // this point, so the point stays bad.
                        if (previousGain[i] != -32767)
                        {
                            probeFft[i] = refFft[i] + previousGain[i];
                            madeFixup = true;
                        }
                        else
                        {
                            probeFft[i] = probeFft[i] - DeviceManager.invalidValue;
                            goodCurves = false;
                        }
                    }
                    else if (refFft[i] >= DeviceManager.invalidValue)
                    {
                        if (previousGain[i] != -32767)
                        {
                            // This mirrors the probe case: ref = probe - previous gain, so the
                            // stored gain at this point equals the previous gain.
                            refFft[i] = probeFft[i] - previousGain[i];
                            madeFixup = true;
                        }
                        else
                        {
                            refFft[i] = refFft[i] - DeviceManager.invalidValue;
                            goodCurves = false;
                        }
                    }
                }
            } // for i

            return goodCurves;
        }

        /// <summary>
        /// Fixup a curve that had Not a Number (NaN) values returned by the FFT calculation.
        /// </summary>
        internal static bool FixupCurve(FftCurve curve)
        {
            if (!curve.Valid)
            {
                return true;
            }

            bool goodCurves = true;

            int curveLength = curve.Length;

            for (int i = 0; i < curveLength; ++i)
            {
                if (curve[i] >= DeviceManager.invalidValue)
                {
                    goodCurves = false;
                    curve[i] = curve[i] - DeviceManager.invalidValue;
                }
            }

            return goodCurves;
        }

        private void EnhanceFftWindow(Ear ear)
        {
            this.EnhanceFftWindow(_data[ear].probe161, _data[ear].previousProbe161);
            this.EnhanceFftWindow(_data[ear].ref161, _data[ear].previousRef161);
        }
    }
}
