/*
 * Decodes FFT curve packets from the measuring device into probe and reference curves with indices
 * 0 to 160, and fills a full-resolution array from reduced-resolution values. It also decides how
 * a measurement taken on one ear is routed to one or both ears. RoutingSetup stores the chosen
 * route in measurementRouting, and RouteMeasurement and UpdateEarData later read that field.
 * RouteMeasurement copies the per-ear curves held in _data from the measured ear to the other ear,
 * and for cross routes it blanks the source ear. Starting a tube calibration resets per-ear state
 * and then starts an FFT measurement with fixed options, and a dummy device can be started and
 * stopped separately.
 */
namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    using System;
    using System.Collections.Generic;
    using BriteMex.Data.RemHit.Rem200_1;
    using BriteMex.Diagnostics;
    using BriteMex.Drivers.DeviceTypes;
    using BriteMex.Plugin.Rem.Data.Configuration;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Rem.Logic.DspLibrary;
    using BriteMex.Plugin.Rem.Logic.SoundControl;
    using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.SoundCardIO;
    using BriteMex.Utility;
    using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

    public partial class DeviceManager : DeviceManagerBase, IDeviceManager
    {
        #region Fetch curve data from Fft using R21 Audiometric frequencies
        /// <summary>
        /// Fills up to four curves from one packet, in channel order probe left, reference left,
        /// probe right, reference right. A channel is read only when the microphone setting
        /// includes it (TwoMic includes both) and the ear is its side or File, so a skipped channel
        /// consumes no packet data. The same ref index is passed to every GetInt call. Packet 203
        /// carries 10 packed values per channel that are spread out as bands, and any other packet
        /// carries 81 values per channel, one point pair each.
        /// </summary>
        private void FetchCurveData(BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DevicePacket packet, ref int index, BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates Ear,
            BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones Mic, BriteMex.Modules.FftCurve.Interface.FftCurve probeLeft, BriteMex.Modules.FftCurve.Interface.FftCurve refLeft, BriteMex.Modules.FftCurve.Interface.FftCurve probeRight, BriteMex.Modules.FftCurve.Interface.FftCurve refRight)
        {
            // All four Valid flags are cleared here, including those of channels the loop skips,
            // and this method does not set any of them back to true.
            probeLeft.Valid = false;
            probeRight.Valid = false;
            refLeft.Valid = false;
            refRight.Valid = false;

            // One slot per channel for the trailing status word of a non-203 packet;
            // Int32.MinValue marks a channel that delivered none.
            int[] discopacket = new int[4] { Int32.MinValue, Int32.MinValue, Int32.MinValue, Int32.MinValue };

            for (int i = 0; i < 4; i++)
            {
                // The empty branches only accept the channel, and any channel that matches none of
                // them falls through to continue. Example: Mic Reference with Ear Right passes
                // only for i == 3.
                if (((i == 0) && (Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.Probe || Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.TwoMic)) && (Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Left || Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.File))
                {
                }
                else if (((i == 1) && (Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.Reference || Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.TwoMic)) && (Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Left || Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.File))
                {
                }
                else if (i == 2 && (Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.Probe || Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.TwoMic) && (Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Right || Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.File))
                {
                }
                else if (i == 3 && (Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.Reference || Mic == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.TwoMic) && (Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Right || Ear == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.File))
                {
                }
                else
                {
                    continue;
                }

                BriteMex.Modules.FftCurve.Interface.FftCurve c;

                // Maps the channel index to its curve; the default case cannot be reached because
                // i stays within 0 to 3.
                switch (i)
                {
                    case 0:
                        c = probeLeft;
                        break;
                    case 1:
                        c = refLeft;
                        break;
                    case 2:
                        c = probeRight;
                        break;
                    case 3:
                        c = refRight;
                        break;
                    default:
                        c = probeLeft;
                        break;
                }

                if (packet.ID == 203)
                {
                    // Read each "package" from 3 bytes each
                    for (int iffdot = 0; iffdot < 10; iffdot++)
                    {
                        Int32 readValue = packet.GetInt(ref index);
                        // Each value packs two 12-bit fields: bits 12 to 23 give the first level
                        // and bits 0 to 11 give the second.
                        Int32 dataInt = (readValue & 16773120) >> 12;
                        Int32 dataCal = (readValue & 4095);
                        Int32 levelInt;
                        Int32 levelCal;

                        // Check for "invalid value" and shift to minus
                        if ((dataInt & invalidValue) != 0)
                        {
                            // When the invalidValue flag bits are set, they are stripped before
                            // the 90 offset is subtracted and then put back, so the flag survives
                            // the shift. Example: a plain field of 100 becomes 10.
                            levelInt = ((dataInt & ~invalidValue) - 90) | invalidValue;
                        }
                        else
                        {
                            levelInt = dataInt - 90;
                        }

                        if ((dataCal & invalidValue) != 0)
                        {
                            levelCal = ((dataCal & ~invalidValue) - 90) | invalidValue;
                        }
                        else
                        {
                            levelCal = dataCal - 90;
                        }

                        // Fill up the curve
                        if (iffdot < 4)
                        {
                            // Only the first four values also store their raw fields, at indices 0
                            // to 7, and the bands below never write there.
                            c[iffdot * 2] = dataInt;
                            c[iffdot * 2 + 1] = dataCal;
                        }

                        // Each value owns two 8-point bands: the first level covers 16k+4 to
                        // 16k+11 and the second covers 16k+12 to 16k+19. Example: value 2 writes
                        // indices 36 to 43 and 44 to 51.
                        int lowlimit = iffdot * 16 + 4;

                        // For value 0 the first band is trimmed to indices 8 to 11, because
                        // indices 4 to 7 hold raw fields.
                        if (iffdot == 0)
                        {
                            for (int i1 = 4; i1 < 8; i1++)
                                c[lowlimit + i1] = levelInt;
                        }
                        else
                        {
                            for (int i1 = 0; i1 < 8; i1++)
                                c[lowlimit + i1] = levelInt;
                        }

                        lowlimit = iffdot * 16 + 12;

                        // For the last value the second band is cut to indices 156 to 160, the
                        // final curve index.
                        if (iffdot == 9)
                        {
                            for (int i1 = 0; i1 < 5; i1++)
                                c[lowlimit + i1] = levelCal;
                        }
                        else
                        {
                            for (int i1 = 0; i1 < 8; i1++)
                                c[lowlimit + i1] = levelCal;
                        }
                    }
                }
                else
                {
                    // 81 values carry 162 fields. The first fields go to the even indices 0 to 160
                    // and the second fields to the odd indices 1 to 159. The second field of the
                    // last value would land at position 161, past the curve, so it is kept as a
                    // status word instead.
                    for (int iffdot = 0; iffdot < 81; iffdot++)
                    {
                        Int32 readValue = packet.GetInt(ref index);
                        Int32 dataInt = (readValue & 16773120) >> 12;
                        Int32 dataCal = (readValue & 4095);

                        // Fill up the curve
                        int position = iffdot * 2;
                        c[position] = dataInt;
                        position = iffdot * 2 + 1;

                        if (position == 161)
                        {
                            discopacket[i] = dataCal;       // Holds the packet id and the discarded packet count
                        }
                        else
                        {
                            c[position] = dataCal;
                        }
                    }
                }
            }

            // Only the first channel that received a status word is decoded and logged, and the
            // return skips the rest. After a 203 packet every slot stays MinValue, so nothing is
            // logged.
            foreach (int i in discopacket)
            {
                if (i != Int32.MinValue)
                {
                    // The low 8 bits give the packet id and the remaining bits give the discarded
                    // count stored in discardedpackets. The source field has only 12 bits, so that
                    // count ranges from 0 to 15.
                    int lpacketid = i & 0xFF;
                    discardedpackets = i >> 8;
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteVerbose(string.Format("PakectId = {0}. Packets discarded by the FreeFit = {1}", lpacketid, discardedpackets));
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds r161cB in place from the reduced r21cB values for the current
        /// measurementFrequencies setting. Any other setting returns and leaves r161cB untouched.
        /// </summary>
        private void UpdateSpecificFrequencies(int[] r161cB, int[] r21cB)
        {
            int j = 0;
            int[] frequenciesR161;
            int[] frequenciesR21;
            int[] frequenciesR161FromR21;

            if (measurementFrequencies == MeasurementFrequencies.Audiometric)
            {
                frequenciesR161 = R161AudiometricFrequencies;
                frequenciesR21 = R21AudiometricFrequencies;
                frequenciesR161FromR21 = R161FromR21AudiometricFrequencies;
            }
            else if (measurementFrequencies == MeasurementFrequencies.ThirdOctave)
            {
                frequenciesR161 = R161ThirdOctaveFrequencies;
                frequenciesR21 = R21ThirdOctaveFrequencies;
                frequenciesR161FromR21 = R161FromR21ThirdOctaveFrequencies;
            }
            else
            {
                return;
            }

            // j advances through frequenciesR161 alongside i, so that table must be ascending and
            // within the bounds of r161cB for every entry to match. A matched index takes r21cB[i
            // / 8], and every other index gets the -32767 empty marker. Example: an entry of 24
            // takes r21cB[3].
            for (int i = 0; i < r161cB.Length; i++)
            {
                if (j < frequenciesR161.Length && i == frequenciesR161[j])
                {
                    int reColumnNumber = i / 8;

                    r161cB[i] = r21cB[reColumnNumber];

                    j++;        // number of audiometric frequencies
                }
                else
                {
                    r161cB[i] = -32767;
                }
            }

            // A second pass overwrites selected positions using the paired tables, so
            // frequenciesR161FromR21 needs at least as many entries as frequenciesR21. These pairs
            // take precedence over the i / 8 mapping from the first pass.
            for (j = 0; j < frequenciesR21.Length; j++)
            {
                r161cB[frequenciesR161FromR21[j]] = r21cB[frequenciesR21[j]];
            }
        }

        #region RemRoutingSetup
        /// <summary>
        /// The routing and measurement starting waveform setup to be used
        /// </summary>
        /// <param name="parameters">
        /// The parameters describing the used routing and the stimulus shape to use for the measurement
        /// </param>     
        private void RoutingSetup(BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FftParameters parameters, bool routeMeasurementToBothEars, EarStates monoProbe)
        {
            // The chosen route goes into measurementRouting for RouteMeasurement and
            // UpdateEarData. With neither both-ears routing nor a mono probe the route is Free and
            // parameters stay unchanged.
            if (!routeMeasurementToBothEars && (monoProbe == EarStates.None))
            {
                measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.Free;
                return;
            }
            if (parameters.Side == EarStates.Both)
            {
                measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.Free;
            }
            else
            {
                // With both-ears routing a mono probe replaces the requested side. If the
                // resulting side is neither Left nor Right, measurementRouting keeps its previous
                // value.
                if (routeMeasurementToBothEars)
                {
                    if (monoProbe != EarStates.None)
                    {
                        parameters.Side = monoProbe;
                    }
                    if (parameters.Side == EarStates.Left)
                    {
                        measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToBothEars;
                    }
                    else if (parameters.Side == EarStates.Right)
                    {
                        measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToBothEars;
                    }
                }
                else
                {
                    // Cross routes rewrite Side to the probe ear. Example: Side Right with
                    // monoProbe Left gives RemLeftToRightEar and Side Left. Combinations not
                    // listed, such as monoProbe Both, leave measurementRouting unchanged.
                    if ((parameters.Side == EarStates.Left) && (monoProbe == EarStates.Left))
                    {
                        measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToLeftEar;
                    }
                    else if ((parameters.Side == EarStates.Right) && (monoProbe == EarStates.Left))
                    {
                        measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToRightEar;
                        parameters.Side = EarStates.Left;
                    }
                    else if ((parameters.Side == EarStates.Left) && (monoProbe == EarStates.Right))
                    {
                        measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToLeftEar;
                        parameters.Side = EarStates.Right;
                    }
                    else if ((parameters.Side == EarStates.Right) && (monoProbe == EarStates.Right))
                    {
                        measurementRouting = BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToRightEar;
                    }
                }
            }
        }

        /// <summary>
        /// Update Data object to provide correct flag to indicate if data belongs to left or right ear channel
        /// taking into account the measurement routing scheme
        /// </summary>
        /// <param name="ear">The ear we read from the hitbox</param>
        /// <returns>If the ears should be inverted</returns>
        private bool UpdateEarData(EarStates ear)
        {
            // Returns true when the ear reported by the device is a destination of the current
            // route: its own mono route, the cross route ending on it, or either both-ears route.
            // Example: under RemLeftToRightEar, Left gives false and Right gives true. Free, or
            // any ear value other than Left or Right, gives false.
            switch (ear)
            {
                case EarStates.Left:
                    switch (this.measurementRouting)
                    {
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToLeftEar:
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToLeftEar:
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToBothEars:
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToBothEars:
                            return true;
                    }
                    break;
                case EarStates.Right:
                    switch (measurementRouting)
                    {
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToRightEar:
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToRightEar:
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToBothEars:
                        case BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToBothEars:
                            return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Route the measurement with the requested probetype to the right sound target
        /// </summary>
        /// <param name="probe">The probe with the requested measurement</param>
        /// <returns>Ear to be used, or EarStates.None if none of the earstates should show data</returns>
        private EarStates RouteMeasurement(BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates probe)
        {
            // Both cases that reach the copy below reassign these two variables, so their initial
            // values never affect the result.
            Ear curveEar = Ear.Left;
            Ear invertedEar = Ear.Right;
            
            // A Left or Right probe is redirected only under a both-ears route or the cross route
            // that starts at its side. All other routes and probe values map straight through
            // MapFWEarStates2EarStates without any copying.
            switch (probe)
            {
                case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Left:
                    // Route measurement to both ears?
					if (measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToBothEars || 
						measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToRightEar)
					{
						curveEar = Ear.Left;
						invertedEar = Ear.Right;
					}
					else
					{
						return MapFWEarStates2EarStates(probe);
					}
					break;
				case BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FWEarStates.Right:
                    // Route measurement to both ears?
					if (measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToBothEars || 
						measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToLeftEar)
					{
						curveEar = Ear.Right;
						invertedEar = Ear.Left;
					}
					else
					{
						return MapFWEarStates2EarStates(probe);
					}
					break;
				default:
					return MapFWEarStates2EarStates(probe);
            }
            // Copy over all the data from the receiving ear to the inverted ear
			System.Array.Copy(_data[curveEar].ref161.FftPoints,
			                  _data[invertedEar].ref161.FftPoints,
			                  _data[curveEar].ref161.Length);
			// The copied reference's Valid flag is taken from the reference curve.
			_data[invertedEar].ref161.Valid = _data[curveEar].ref161.Valid;
			// Array.Copy uses the source curve's Length, so the other ear's FftPoints must hold at
			// least that many points or the copy throws.
			System.Array.Copy(_data[curveEar].probe161.FftPoints,
			                  _data[invertedEar].probe161.FftPoints,
			                  _data[curveEar].probe161.Length);
			_data[invertedEar].probe161.Valid = _data[curveEar].probe161.Valid;
			
			// The "both ears" routes copies all the data over.
			// The mono routes leaves the intended ear trace intact.
			if (measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToRightEar || measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToLeftEar) 
			{
				// Cross routes blank the measured ear with -32767 and clear its Valid flags, so
				// only the target ear shows data. Example: RemRightToLeftEar with a Right probe
				// copies Right to Left, blanks Right and returns Left.
				_data[curveEar].ref161.ClearCurve(-32767);
				_data[curveEar].ref161.Valid = false;
				_data[curveEar].probe161.ClearCurve(-32767);
				_data[curveEar].probe161.Valid = false;
			} 
			
			// Both-ears routes keep both copies and report Both.
			if (measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemLeftToBothEars || 
			    measurementRouting == BriteMex.Plugin.Rem.Data.StateStore.MeasurementRouting.RemRightToBothEars) 
			{
				return EarStates.Both;
			}
            return MapEar2EarStates(invertedEar);
        }
        #endregion

        #region TC Start measurent
        /// <summary>
        /// Start the tube calibration
        /// </summary>
        /// <returns>Returns ProbeStatus.Normal if a probe is attached.</returns>
        public BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.ProbeStatus StartMeasurementTC(BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FftParameters Parameters, int refLeveldB10)
        {
            // Prepares per-ear state for tube calibration, then starts an FFT measurement with
            // fixed options and returns its probe status.
            RefLeveldB10 = refLeveldB10;
            // outsideLimit is created on first use, and on later calls it is reset to false for
            // both ears.
            if (outsideLimit == null)
            {
                outsideLimit = new Dictionary<Ear, bool>();
                outsideLimit.Add(Ear.Left, false);
                outsideLimit.Add(Ear.Right, false);
            }
            else
            {
                outsideLimit[Ear.Left] = false;
                outsideLimit[Ear.Right] = false;
            }
            // levelCompensation1KHz is created with zeros only when it is missing, so existing
            // values carry over between calibrations.
            if (levelCompensation1KHz == null)
            {
                levelCompensation1KHz = new Dictionary<Ear, int>();
                levelCompensation1KHz.Add(Ear.Left, 0);
                levelCompensation1KHz.Add(Ear.Right, 0);
            }

            foreach (Ear e in BriteMex.Plugin.Rem.Types.EarValues)
            {
                _data[e].peakCalculator161.ResetPeaks();
                _data[e].peakCalculator21.ResetPeaks();
            }

            // This check runs after outsideLimit and the peak calculators are reset, so a request
            // that is not TwoMic throws with that state already cleared.
            if (Parameters.SpectraMicrophones != BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.Microphones.TwoMic)
            {
                throw new Exception(ResourceStrings.TubeCalibrationMustBeInGain);
            }

            MeasuringTC = true;
            SuppressMeasurement = false;
            MeasuringTCend = false;
            refMicCalibration = false;
            endOfFailedTubeCalibration = false;

            // Each ear gets fresh gain curves. gain21 is constructed from the stored calibration
            // points before the Clear calls below overwrite those points with -32767.
            _data[Ear.Left].gain161 = new BriteMex.Modules.FftCurve.Interface.FftCurve();
            _data[Ear.Right].gain161 = new BriteMex.Modules.FftCurve.Interface.FftCurve();

            _data[Ear.Left].gain21 = new FftCurve21(storage[Ear.Left].Calibration.cB.FftPoints);
            _data[Ear.Right].gain21 = new FftCurve21(storage[Ear.Right].Calibration.cB.FftPoints);

            _data[Ear.Left].ltassProbe161 = new BriteMex.Modules.FftCurve.Interface.Curve(CurveType.CurveTypes.Resolution.HzAudiometric0);
            _data[Ear.Right].ltassProbe161 = new BriteMex.Modules.FftCurve.Interface.Curve(CurveType.CurveTypes.Resolution.HzAudiometric0);

            storage[Ear.Left].Calibration.Clear(-32767);
            storage[Ear.Right].Calibration.Clear(-32767);

            // The status from the start call is kept in LastTcProbeStatus and serves both the
            // missing-probe check and the return value.
            LastTcProbeStatus = this.StartMeasurementFFT(Parameters, false, //use clicksupression = false remote tubecalibration ear buttons
                BriteMex.Plugin.Rem.Data.StateStore.SpectrumType.ReScope, CurveType.CurveTypes.Resolution.HzAudiometric0, true,
                new AppliedReurType(TAppliedReur.LtassCommon), false, true, //use soundtarget = true remote TC
                BriteMex.Plugin.Rem.Data.StateStore.MeasurementMode.MainMeasurementMode, //tc is the main measurement. used to deactivate autocalibration in tc
                false, //routeMeasurementToBothEars
                MeasurementFrequencies.All,
                EarStates.None, BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DeviceGainSetting.Normal
            );

            // With a missing probe, StopMeasurement(false) runs before the exception, so
            // TCStartTime is not reset on that path.
            if (LastTcProbeStatus == BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.ProbeStatus.Missing)
            {
                StopMeasurement(false);

                throw new Exception(ResourceStrings.BothProbesAreInvalidOrMissing);
            }

            // TCStartTime is zeroed only after a start that found a probe.
            TCStartTime = 0;
            return LastTcProbeStatus;
        }
        #endregion

        #region Dummy HitBox
        /// <summary>
        /// The running flag is set only when dcHitBox exists, and the dummy measurement uses
        /// default FftParameters with Normal gain.
        /// </summary>
        public void StartDummyHitBoxMeasurement()
        {
            if (dcHitBox != null)
            {
                dummyHitBoxMeasurementRunning = true;
                this.dcHitBox.StartMeasurementFFT(new BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.FftParameters(), BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DeviceGainSetting.Normal);
            }
        }

        /// <summary>
        /// The flag is cleared even when dcHitBox is null, so this can be called whether or not a
        /// dummy measurement was started.
        /// </summary>
        public void StopDummyHitBoxMeasurement()
        {
            if (dcHitBox != null)
                this.dcHitBox.StopMeasurement();
            dummyHitBoxMeasurementRunning = false;
        }

        #endregion
    } // Class DeviceManager
}
