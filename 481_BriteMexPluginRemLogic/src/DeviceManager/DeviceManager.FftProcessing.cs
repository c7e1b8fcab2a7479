/*
 * Turns the FFT spectra read from device packets into per-ear probe and reference curves at 161
 * and 21 points, averaged LTASS curves, gain curves and live STASS statistics. FetchCurveData
 * fills raw buffers for both ears, records which bins carried the invalid bit, repairs the curves
 * and copies them into the working curves in _data. ProcessReceivedFftData then runs the steps for
 * each ear in a fixed order: fold 161 to 21, check maximum SPL, update LTASS, compute open or
 * closed gain, then STASS statistics. A bin holding -32767 counts as invalid, and any difference
 * that touches it stays -32767.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Diagnostics;
using BriteMex.License;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

#pragma warning disable 1591

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// REM specific Device Manager taking care of the communication with the HW.
    /// </summary>
    public partial class DeviceManager : DeviceManagerBase, IDeviceManager, ISoundPresenter
    {
        /// <summary>
        /// Gain from the averaged curves: each bin of gain161 becomes ltassProbe161 minus
        /// ltassRef161, over gain161.Length bins. It is gated on the live probe161 and ref161 being
        /// Valid, not the LTASS curves, and it leaves gain161.Valid unchanged. Example: probe 650
        /// and ref 600 give 50; probe 650 and ref -32767 give -32767.
        /// </summary>
        private void CalculateTubeGain(Ear ear)
        {
            if (((BaseFftCurve)_data[ear].probe161).Valid && ((BaseFftCurve)_data[ear].ref161).Valid)
            {
                // Subtracts LTASS reference from LTASS probe; a bin holding the -32767
                // invalid marker on either side propagates the marker.
                for(int i=0; i < ((BaseFftCurve)_data[ear].gain161).Length; i++)
                {
                    bool eitherIsInvalid = _data[ear].ltassProbe161.cB[i] == -32767 ||
                                           _data[ear].ltassRef161.cB[i] == -32767;

                    ((BaseFftCurve)_data[ear].gain161)[i] = eitherIsInvalid
                        ? -32767
                        : (_data[ear].ltassProbe161.cB[i] - _data[ear].ltassRef161.cB[i]);
                }
            }
        }

        /// <summary>
        /// Closed gain, where the reference microphone supplies the reference: gain161 is probe161
        /// minus ref161 for a fixed 161 bins. If either input is not Valid, nothing is written and
        /// gain161 keeps its earlier values.
        /// </summary>
        private void CalculateR161ClosedGain(Ear ear)
        {
            if (((BaseFftCurve)_data[ear].probe161).Valid && ((BaseFftCurve)_data[ear].ref161).Valid)
            {
                for (int i = 0; i < 161; i++)
                {
                    bool eitherIsInvalid = ((BaseFftCurve) _data[ear].probe161)[i] == -32767 ||
                                           ((BaseFftCurve) _data[ear].ref161)[i] == -32767;

                    ((BaseFftCurve) _data[ear].gain161)[i] = eitherIsInvalid
                        ? -32767
                        : ((BaseFftCurve) _data[ear].probe161)[i] - ((BaseFftCurve) _data[ear].ref161)[i];

                    // Reads the averages that CalculateLtass161 updated earlier in the same
                    // ProcessReceivedFftData pass, so that call must come first for the LTASS gain
                    // to reflect this frame.
                    if (measurementSpectrumType == SpectrumType.LTASS)
                    {
                        eitherIsInvalid = _data[ear].ltassProbe161.cB[i] == -32767 ||
                                          _data[ear].ltassRef161.cB[i] == -32767;

                        _data[ear].ltassGain161.cB[i] = eitherIsInvalid
                            ? -32767
                            : (_data[ear].ltassProbe161.cB[i] - _data[ear].ltassRef161.cB[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Open gain without a reference microphone: the reference is the stored
        /// ReferenceSignalInfo LTASS for this ear. The work runs only when that reference is at 161
        /// resolution and its bin 8 is not the invalid marker. Once that check passes, gain161 is
        /// marked Valid whether or not probe161 was Valid.
        /// </summary>
        private void CalculateR161OpenGain(Ear ear)
        {
            if (ReferenceSignalInfo[ear].Ltass.Resolution == CurveType.CurveTypes.Resolution.R161 && ReferenceSignalInfo[ear].Ltass.cB[8] != -32767)
            {
                if (((BaseFftCurve)_data[ear].probe161).Valid)
                {
                    // The loop bound comes from probe161.Length, and the reference is indexed with
                    // the same i. The R161 check above is what lets the reference be read that
                    // far.
                    for ( int i = 0; i < ((BaseFftCurve)_data[ear].probe161).Length; i++)
                    {
                        bool eitherIsInvalid = ((BaseFftCurve) _data[ear].probe161)[i] == -32767 ||
                                               ReferenceSignalInfo[ear].Ltass.cB[i] == -32767;

                        ((BaseFftCurve) _data[ear].gain161)[i] = eitherIsInvalid
                            ? -32767
                            : (((BaseFftCurve)_data[ear].probe161)[i] - ReferenceSignalInfo[ear].Ltass.cB[i]);

                        if (measurementSpectrumType == SpectrumType.LTASS)
                        {
                            eitherIsInvalid = _data[ear].ltassProbe161.cB[i] == -32767 ||
                                              ReferenceSignalInfo[ear].Ltass.cB[i] == -32767;

                            _data[ear].ltassGain161.cB[i] = eitherIsInvalid
                                ? -32767
                                : (_data[ear].ltassProbe161.cB[i] - ReferenceSignalInfo[ear].Ltass.cB[i]);
                        }
                    }
                }

                ((BaseFftCurve)_data[ear].gain161).Valid = true;
            }
        }

        /// <summary>
        /// The 21-point form of the open gain. It is guarded by the reference having R21 resolution
        /// and a value at bin 1, it runs over a fixed 21 bins, and it marks gain21 Valid once the
        /// guard passes.
        /// </summary>
        private void CalculateR21OpenGain(Ear ear)
        {
            if (ReferenceSignalInfo[ear].Ltass.Resolution == CurveType.CurveTypes.Resolution.R21 && ReferenceSignalInfo[ear].Ltass.cB[1] != -32767)
            {
                if (((BaseFftCurve)_data[ear].probe21).Valid)
                {
                    // Stores the difference between probe21 bin 1 and reference bin 0 in a
                    // dedicated slot of the ongoing STAS gain record, separate from the per-bin
                    // gain loop below. R21 has no FilterMicSyntCompensationFactor point (another
                    // version's name): point 0 (f_100_Hz) takes it until the loop writes the gains.
                    storage[ear].Record[Data.StateStore.TestType.Live][0].Measurement[StorageCurveType.gain].cB[CurveType.CurveTypes.R21.f_100_Hz] =
                        ((BaseFftCurve)_data[ear].probe21)[1] -
                        ReferenceSignalInfo[ear].Ltass.cB[0];

                    // Example for one bin: probe21 520 and reference 480 give a gain of 40. If
                    // either value is -32767, the gain is -32767.
                    for (int i = 0; i < 21; i++)
                    {
                        bool eitherIsInvalid = ((BaseFftCurve) _data[ear].probe21)[i] == -32767 ||
                                               ReferenceSignalInfo[ear].Ltass.cB[i] == -32767;

                        ((BaseFftCurve) _data[ear].gain21)[i] = eitherIsInvalid
                            ? -32767
                            : (((BaseFftCurve)_data[ear].probe21)[i] - ReferenceSignalInfo[ear].Ltass.cB[i]);

                        // Unlike the 161 form, the LTASS gain here is computed whatever the
                        // spectrum type is, from whatever CalculateLtass21 last left in
                        // ltassProbe21.
                        eitherIsInvalid = _data[ear].ltassProbe21.cB[i] == -32767 ||
                                          ReferenceSignalInfo[ear].Ltass.cB[i] == -32767;

                        _data[ear].ltassGain21.cB[i] = eitherIsInvalid
                            ? -32767
                            : (_data[ear].ltassProbe21.cB[i] - ReferenceSignalInfo[ear].Ltass.cB[i]);
                    }
                }

                ((BaseFftCurve)_data[ear].gain21).Valid = true;
            }
        }

        /// <summary>
        /// Calculates Ltass for 21. If measuring its "true" Ltass. If only a live curve is shown
        /// it is a Ltass Statistics that is calculated.
        /// </summary>
        /// <param name="ear"></param>
        private void CalculateLtass21(Ear ear)
        {
            // In sweep mode a sweep accumulator takes the current probe and ref frames, and its
            // combined curves are copied back over the LTASS curves. The copy length comes from
            // the destination, so the accumulator's curves must be at least that long.
            if (measurementMode == MeasurementMode.Sweep)
            {
                _data[ear].sweepStatistics21.AddSample(((BaseFftCurve) _data[ear].probe21).FftPoints,
                    ((BaseFftCurve) _data[ear].ref21).FftPoints);

                Array.Copy(_data[ear].sweepStatistics21.ReadProbeCurve,
                    ((BaseFftCurve) _data[ear].ltassProbe21.cB).FftPoints,
                    ((BaseFftCurve) _data[ear].ltassProbe21.cB).Length);
                Array.Copy(_data[ear].sweepStatistics21.ReadRefCurve,
                    ((BaseFftCurve) _data[ear].ltassRef21.cB).FftPoints, ((BaseFftCurve) _data[ear].ltassRef21.cB).Length);
            }
            else
            {
                // Outside sweep mode, a running root-mean statistic is updated with the current
                // frame and then read into the LTASS curve. Update comes before read so the result
                // includes this frame.
                _data[ear].statisticsRef21.UpdateStatistics(((FftCurve) _data[ear].ref21));
                _data[ear].statisticsRef21.ReadRootMeanStatistics(_data[ear].ltassRef21.cB);

                _data[ear].statisticsProbe21.UpdateStatistics(((FftCurve) _data[ear].probe21));
                _data[ear].statisticsProbe21.ReadRootMeanStatistics(_data[ear].ltassProbe21.cB);
            }
        }

        /// <summary>
        /// Calculates Ltass for 161. If measuring its "true" Ltass. If only a live curve is shown
        /// it is a Ltass Statistics that is calculated.
        /// </summary>
        /// <param name="ear"></param>
        private void CalculateLtass161(Ear ear)
        {
            // Same pattern as CalculateLtass21, for the 161-point curves. ProcessReceivedFftData
            // calls it only when the resolution is R161.
            if (measurementMode == MeasurementMode.Sweep)
            {
                _data[ear].sweepStatistics161.AddSample(((BaseFftCurve)_data[ear].probe161).FftPoints, ((BaseFftCurve)_data[ear].ref161).FftPoints);

                Array.Copy(_data[ear].sweepStatistics161.ReadProbeCurve, ((BaseFftCurve)_data[ear].ltassProbe161.cB).FftPoints,
                    ((BaseFftCurve)_data[ear].ltassProbe161.cB).Length);
                Array.Copy(_data[ear].sweepStatistics161.ReadRefCurve, ((BaseFftCurve)_data[ear].ltassRef161.cB).FftPoints,
                    ((BaseFftCurve)_data[ear].ltassRef161.cB).Length);
            }
            else
            {
                _data[ear].statisticsRef161.UpdateStatistics(_data[ear].ref161);
                _data[ear].statisticsRef161.ReadRootMeanStatistics(_data[ear].ltassRef161.cB);

                _data[ear].statisticsProbe161.UpdateStatistics(_data[ear].probe161);
                _data[ear].statisticsProbe161.ReadRootMeanStatistics(_data[ear].ltassProbe161.cB);
            }
        }

        /// <summary>
        /// Filters incoming packets before their data is used. packageCounter is post-incremented
        /// on every call. Calls made while it reads 0, 1 or 2 return false whatever the packet is.
        /// After that, only the three listed IDs pass.
        /// </summary>
        private bool CheckReceivedPackage(DevicePacketEventArgs packetArg)
        {
            if (packageCounter++ < 3) // To skip initial packages
            {
                // Package to skip                             
                return false;
            }

            // Skipped packets also advance the counter, so the first three packets of any kind are
            // dropped.
            if (packetArg.Packet.ID != 0xC9 && packetArg.Packet.ID != 0xCB && packetArg.Packet.ID != 0xCC)
            {
                // Wrong package ID                            
                return false;
            }

            return true;
        }

        private bool CheckRouting(FWEarStates measureProbe)
        {
            // Routings beginning DosJe accept only Left, and those beginning En accept only Right.
            // RefMic accepts any ear state. The two MicroSweepMicAndRefMic routings also accept
            // Undefined, but only while refMicCalibration is set.
            if ((measurementRouting == MeasurementRouting.DosJeModTellerMic && measureProbe == FWEarStates.Left) ||
                (measurementRouting == MeasurementRouting.EnModTellerMic && measureProbe == FWEarStates.Right) ||
                (measurementRouting == MeasurementRouting.DosJeMicroSweepMic && measureProbe == FWEarStates.Left) ||
                (measurementRouting == MeasurementRouting.EnMicroSweepMic && measureProbe == FWEarStates.Right) ||
                (measurementRouting == MeasurementRouting.DosJeMicroSweepMicAndRefMic && measureProbe == FWEarStates.Left) ||
                (measurementRouting == MeasurementRouting.EnMicroSweepMicAndRefMic && measureProbe == FWEarStates.Right) ||
                (measurementRouting == MeasurementRouting.RefMic) ||
                (measurementRouting == MeasurementRouting.DosJeMicroSweepMicAndRefMic && measureProbe == FWEarStates.Undefined && refMicCalibration) ||
                (measurementRouting == MeasurementRouting.EnMicroSweepMicAndRefMic && measureProbe == FWEarStates.Undefined && refMicCalibration))
            {
                // Ok to route
                return true;
            }

            // Any other combination is logged with both values and rejected.
            OdsTrace.Instance.WriteInfo(string.Format(CultureInfo.InvariantCulture, "Received data does not match. Sample is skipped. Routing: {0} Probes {1}", measurementRouting.ToString(), measureProbe.ToString()));
            return false;
        }

        /// <summary>
        /// Removes the persisted tube calibration from probe161 in place, bin by bin: probe 700
        /// with calibration 30 becomes 670. Because the subtraction happens in place, calling this
        /// twice on the same frame subtracts twice.
        /// </summary>
        private void TubeCompensate(Microphones Mic, Ear ear)
        {
            // only compensate when using enmic in measurements or sweeps or wide band signal.
            if (Mic == Microphones.EnMic || Mic == Microphones.MicroSweepMic)
            {
                // Needs both the calibration and the current probe curve to be Valid. Otherwise
                // probe161 is left as received.
                if ((persistedTubeCalibration[ear]).Valid && ((BaseFftCurve)_data[ear].probe161).Valid)
                {
                    for (int i = 0; i < CurveType.CurveTypes.R2Length(CurveType.CurveTypes.Resolution.R161); i++)
                    {
                        ((BaseFftCurve)_data[ear].probe161)[i] = ((BaseFftCurve)_data[ear].probe161)[i] - (persistedTubeCalibration[ear])[i];
                    }
                }
            }

            // The calibration is written to the trace once per ear, tracked by tubewritten. This
            // happens whatever the microphone is and whether or not the calibration is Valid.
            if (!tubewritten[ear])
            {
                string text = string.Empty;
                string temp = string.Format("TubeCalibration Data {0} {1}: ", ear.ToString(), DateTime.Now.ToString("HH:mm:ss.fffffff"));
                for (int i = 0; i < persistedTubeCalibration[ear].Count; i++)
                {
                    // Each value is right-aligned to width 5 after a tab, so the values line up in
                    // columns.
                    text = string.Format("\t{0,5}", (persistedTubeCalibration[ear])[i]);
                    temp += text;
                }
                OdsTrace.Instance.WriteVerbose(temp);
                tubewritten[ear] = true;
            }
        }

        /// <summary>
        /// Calculates gain by calculating differences between spectrums.
        /// </summary>
        private void ProcessReceivedFftData()
        {
            // The steps run in an order that matters. Folding fills probe21 and ref21 before the
            // SPL check and the 21-point gain read them. LTASS is updated before the gain reads
            // it, and gain comes before STASS, which reads gain161 and gain21.
            try
            {
                foreach (Ear ear in Types.EarValues)
                {
                    // In VSM mode the 21-point LTASS curves are marked invalid on every frame.
                    // Sweep and live modes still overwrite their points in CalculateLtass21.
                    if (measurementMode == MeasurementMode.VSM)
                    {
                        ((BaseFftCurve)_data[ear].ltassProbe21.cB).Valid = false; // Causes vsm trace to deleted every update
                        ((BaseFftCurve)_data[ear].ltassRef21.cB).Valid   = false;   // Causes ref trace to deleted every update
                    }

                    // converting at this stage so that it is unncessary to fold 161 into 21 each time in sweep stat
                    // Only if farm is running
                    if (!refMicCalibration && storage != null)
                    {
                        // When this is skipped, probe21 and ref21 keep the previous frame's
                        // contents and Valid flags.
                        R161ToR21Conversion(ear);
                    }

                    if (selectedDc is DeviceControl && !probePresentation && ((BaseFftCurve)_data[ear].probe161).Valid)
                    {
                        // Runs only for a DeviceControl device, outside probePresentation, and
                        // with a Valid probe161. It checks the 21-point curve folded just above.
                        CheckMaxSpl(ear, _data[ear].probe21);   // Check that most recent probe21 doesn't exceed maximum.
                    }

                    // only updates if measurementFrequencies is set (i.e. != Off)
                    if (measurementFrequencies != MeasurementFrequencies.Off)
                    {
                        // Passes both resolutions of the current probe frame.
                        UpdateSpecificFrequencies(((BaseFftCurve)_data[ear].probe161).FftPoints, ((BaseFftCurve)_data[ear].probe21).FftPoints);
                    }

                    if (measurementSpectrumType == SpectrumType.LTASS)
                    {
                        CalculateLtass21(ear);
                        // The 21-point LTASS is always updated under LTASS. The 161-point one is
                        // updated only at R161 resolution.
                        if (measurementResolution == CurveType.CurveTypes.Resolution.R161)
                        {
                            CalculateLtass161(ear);
                        }
                    }

                    // Small problem here. This if block uses ReferenceSignalInfo which isn't instantiated untill startFarm.
                    if (!useReferenceMicrophone)
                    {
                        // Open gain is used only without the reference microphone, and closed gain
                        // only with it, so exactly one path runs per ear.
                        if (measurementResolution == CurveType.CurveTypes.Resolution.R161)
                        {
                            CalculateR161OpenGain(ear);
                        }

                        CalculateR21OpenGain(ear);
                    }

                    if (useReferenceMicrophone)
                    {
                        if (measurementResolution == CurveType.CurveTypes.Resolution.R161)
                        {
                            CalculateR161ClosedGain(ear);
                        }
                        CalculateR21ClosedGain(ear);
                    }

                    if (measurementSpectrumType == SpectrumType.STASS)
                    {
                        // Must follow the gain step because it reads gain161 or gain21.
                        CalculateLiveStassStatistics(ear);
                    }
                }
            }
            catch (Exception ex)
            {
                // The whole loop sits inside one try, so an exception in one ear ends processing
                // for both ears in this call. The exception is logged rather than rethrown.
                OdsTrace.Instance.WriteError("Error handling FFT data");
                OdsTrace.Instance.WriteError(ex.ToString());
            }
        }

        /// <summary>
        /// Stores benchmarks of level vs frequency so the user can see if the measuring tract (typically an arm
        /// holding the probe inside an ear) is not stable enough. The purpose is diagnostics.
        /// </summary>
        private void CalculateLiveStassStatistics(Ear ear)
        {
            // Creates the statistics for an ear once, sized for the current resolution. The output
            // and gain dictionaries are filled together, so the gain lookups below succeed
            // whenever the output key exists.
            if (!liveStassStatisticsOutput.ContainsKey(ear) && measurementResolution == CurveType.CurveTypes.Resolution.R161)    // LSTASS output 161
            {
                liveStassStatisticsOutput[ear] = new RootMeanStatistics(stassSampleWindow, CurveType.CurveTypes.R2Length(CurveType.CurveTypes.Resolution.R161), "DeviceManager, output, 161");
                liveStassStatisticsGain[ear] = new RootMeanStatistics(stassSampleWindow, CurveType.CurveTypes.R2Length(CurveType.CurveTypes.Resolution.R161), "No debug string");
            }
            if (!liveStassStatisticsOutput.ContainsKey(ear) && measurementResolution == CurveType.CurveTypes.Resolution.R21)        // LSTASS output 21
            {
                liveStassStatisticsOutput[ear] = new RootMeanStatistics(stassSampleWindow, CurveType.CurveTypes.R2Length(CurveType.CurveTypes.Resolution.R21), "No debug string");
                liveStassStatisticsGain[ear] = new RootMeanStatistics(stassSampleWindow, CurveType.CurveTypes.R2Length(CurveType.CurveTypes.Resolution.R21), "No debug string");
            }

            if (measurementResolution == CurveType.CurveTypes.Resolution.R161)                                                      // LSTASS output 161
            {
                // probePresentation is passed along only for the 161-point output. Every other
                // update passes false.
                liveStassStatisticsOutput[ear].UpdateStatistics_cB(((BaseFftCurve)_data[ear].probe161).FftPoints, probePresentation);
                liveStassStatisticsGain[ear].UpdateStatistics_cB(((BaseFftCurve)_data[ear].gain161).FftPoints, false);
            }
            if (measurementResolution == CurveType.CurveTypes.Resolution.R21)
            {
                // While the reference microphone measurement runs at R21, the output statistics
                // follow ref21 and the gain statistics are not fed. The gain written below then
                // reflects only earlier samples.
                if (referenceMicrophoneMeasurementRunning)
                {
                    liveStassStatisticsOutput[ear].UpdateStatistics_cB(((BaseFftCurve)_data[ear].ref21).FftPoints, false);
                }
                else
                {
                    liveStassStatisticsOutput[ear].UpdateStatistics_cB(((BaseFftCurve)_data[ear].probe21).FftPoints, false);
                    liveStassStatisticsGain[ear].UpdateStatistics_cB(((BaseFftCurve)_data[ear].gain21).FftPoints, false);
                }
            }

            // Writes the root means into the live entry, so storage must be non-null
            // whenever STASS is active.
            liveStassStatisticsOutput[ear].GetRootMean_cB(((BaseFftCurve)storage[ear].Record[Data.StateStore.TestType.Live][0].Measurement[StorageCurveType.ltass].cB).FftPoints);
            // The output root mean goes into the live record's LTASS curve, and the gain root mean
            // into its gain curve.
            liveStassStatisticsGain[ear].GetRootMean_cB(((BaseFftCurve)storage[ear].Record[Data.StateStore.TestType.Live][0].Measurement[StorageCurveType.gain].cB).FftPoints);
        }

        /// <summary>
        /// Folds the 161-point curves into 21 points, using the DeviceControl converter or the
        /// other converter depending on the selected device. Only a Valid source is folded and
        /// marks its 21-point curve Valid. An invalid source leaves the 21-point curve and its flag
        /// as they were.
        /// </summary>
        private void R161ToR21Conversion(Ear ear)
        {
            if (((BaseFftCurve)_data[ear].ref161).Valid)
            {
                if (selectedDc is DeviceControl)
                {
                    ProtocolHandler.Convert161To21Resolution(((BaseFftCurve)_data[ear].ref161).FftPoints, ((BaseFftCurve)_data[ear].ref21).FftPoints);
                }
                else
                {
                    ProtocolHandler.Convert161To21ResolutionHitBox(((BaseFftCurve)_data[ear].ref161).FftPoints, ((BaseFftCurve)_data[ear].ref21).FftPoints);
                }
                ((BaseFftCurve)_data[ear].ref21).Valid = true;
            }
            if (((BaseFftCurve)_data[ear].probe161).Valid)
            {
                if (selectedDc is DeviceControl)
                {
                    ProtocolHandler.Convert161To21Resolution(((BaseFftCurve)_data[ear].probe161).FftPoints, ((BaseFftCurve)_data[ear].probe21).FftPoints);
                }
                else
                {
                    ProtocolHandler.Convert161To21ResolutionHitBox(((BaseFftCurve)_data[ear].probe161).FftPoints, ((BaseFftCurve)_data[ear].probe21).FftPoints);
                }
                ((BaseFftCurve)_data[ear].probe21).Valid = true;
            }
        }

        /// <summary>
        /// Fetches stimulus type, generation, ear, index and microphone type
        /// (microphone type is clearly misnamed since it has nothing to do with audio but
        /// tells us which signal that is being measured).
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="index"></param>
        /// <param name="Ear"></param>
        /// <param name="Mic"></param>
        /// <returns></returns>
        private int FetchCurveData(DevicePacket packet, int index, FWEarStates Ear, Microphones Mic)
        {
            // The overload reads both ears' probe and reference values into the raw buffers and
            // moves index past what it consumed. The result does not depend on which ear or
            // microphone this packet is for.
            FetchCurveData(packet, ref index, Ear, Mic, _data[DataTypes.Ear.Left].probe161Raw, _data[DataTypes.Ear.Left].ref161Raw, _data[DataTypes.Ear.Right].probe161Raw, _data[DataTypes.Ear.Right].ref161Raw);

            // Provides flags where set bits on invalid values can be restored.
            for (int i = 0; i < CurveType.CurveTypes.R2Length(CurveType.CurveTypes.Resolution.R161); i++)
            {
                ((_data[DataTypes.Ear.Left].probeFlags))[i] = (((BaseFftCurve)_data[DataTypes.Ear.Left].probe161Raw)[i] & invalidValue) != 0;
                ((_data[DataTypes.Ear.Right].probeFlags))[i] = (((BaseFftCurve)_data[DataTypes.Ear.Right].probe161Raw)[i] & invalidValue) != 0;
            }

            bool possibleProgrammaticError = false;
            // The single & evaluates both calls, so the right ear is repaired even if the left one
            // fails. Both calls share the possibleProgrammaticError flag, so either can set it.
            bool everythingFineHopefully = FixupCurves(_data[DataTypes.Ear.Left].probe161Raw, _data[DataTypes.Ear.Left].ref161Raw, _data[DataTypes.Ear.Left].previousGain161, ref possibleProgrammaticError) &
                                            FixupCurves(_data[DataTypes.Ear.Right].probe161Raw, _data[DataTypes.Ear.Right].ref161Raw, _data[DataTypes.Ear.Right].previousGain161, ref possibleProgrammaticError);

            if (possibleProgrammaticError)
            {
                fixupCnt++;                     // Number of curves 
            }

            if (!everythingFineHopefully)                      // everythingFineHopefully are always true, if curves are fixeable
            {
                nonFixableCnt++;                // Number of curves that miss more than a small percentage of invalid values i.e. that probably are corrupted e.g. garbage
            }

            // restore intermediates to 161 int array.. overwritten by conversion in next steps
            Array.Copy(((BaseFftCurve)_data[DataTypes.Ear.Left].probe161Raw).FftPoints, ((BaseFftCurve)_data[DataTypes.Ear.Left].probe161).FftPoints, 161);
            ((BaseFftCurve)_data[DataTypes.Ear.Left].probe161).Valid = ((BaseFftCurve)_data[DataTypes.Ear.Left].probe161Raw).Valid;

            Array.Copy(((BaseFftCurve)_data[DataTypes.Ear.Left].ref161Raw).FftPoints, ((BaseFftCurve)_data[DataTypes.Ear.Left].ref161).FftPoints, 161);
            ((BaseFftCurve)_data[DataTypes.Ear.Left].ref161).Valid = ((BaseFftCurve)_data[DataTypes.Ear.Left].ref161Raw).Valid;

            Array.Copy(((BaseFftCurve)_data[DataTypes.Ear.Right].probe161Raw).FftPoints, ((BaseFftCurve)_data[DataTypes.Ear.Right].probe161).FftPoints, 161);
            ((BaseFftCurve)_data[DataTypes.Ear.Right].probe161).Valid = ((BaseFftCurve)_data[DataTypes.Ear.Right].probe161Raw).Valid;

            ((BaseFftCurve)_data[DataTypes.Ear.Right].ref161).Valid = ((BaseFftCurve)_data[DataTypes.Ear.Right].ref161Raw).Valid;
            // For the right reference, Valid is set before the copy. The two act on separate
            // members, so the order has no effect.
            Array.Copy(((BaseFftCurve)_data[DataTypes.Ear.Right].ref161Raw).FftPoints, ((BaseFftCurve)_data[DataTypes.Ear.Right].ref161).FftPoints, 161);

            // Returns the index as advanced by the overload, so the caller can continue parsing
            // the packet from there.
            return index;
        }
    }
}
