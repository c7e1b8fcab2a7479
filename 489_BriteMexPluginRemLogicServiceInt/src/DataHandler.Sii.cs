// The REM service interface's speech intelligibility index of its other-version frequency-response and
// headroom records (no counterpart here). Left out of the build (csproj says why).
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using TargetRuleType = BriteMex.Plugin.Rem.DataTypes.TargetRuleType;
using FittingMode = BriteMex.Plugin.Rem.Types.FittingMode;
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Diagnostics;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
    public partial class DataHandler
    {
		/// <summary>
		/// Writes the SII into record 0 of the frequency response measurement, for both ears when
		/// binaural and for the given ear otherwise. The storage field is used directly, so the
		/// Storage getter's lazy load does not run here.
		/// </summary>
		public void CalculateSii(EarStates earState, IAudiogramCurveSetPair audiogramData, FittingMode fittingMode) {
			bool isDBSpl = false;

			Dictionary<Ear, int[]> acAudiogram = new Dictionary<Ear, int[]>();

			//Get curves and calculate Speech, stationary, dBSPL or dBHL
			if(earState == EarStates.Binaural) {
				// Only the binaural branch passes dB SPL to the SII routine. Single-ear calls
				// always pass false.
				isDBSpl = true;

				Dictionary<Ear, int[]> recdCurve = new Dictionary<Ear, int[]>();
				Dictionary<Ear, int[]> reugCurve = new Dictionary<Ear, int[]>();

				foreach(Ear ear in Enum.GetValues(typeof(Ear))) {
					reugCurve.Add(ear, new int[21]);
					recdCurve.Add(ear, new int[21]);

					// Both REUG and RECD must share one resolution, either both R161 or both R21.
					// A mixed pair logs an error and returns without touching any SII.
					if(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR161
						&& storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR161) {
						//Cast 161 to 21 resolution
						ProtocolHandler.Convert161To21ResolutionOriginal(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].cB.FftPoints, recdCurve[ear]);
						ProtocolHandler.Convert161To21ResolutionOriginal(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].cB.FftPoints, reugCurve[ear]);
					} else if(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR21
							  && storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR21) {
						//Read 21 resolution curve
						recdCurve[ear] = storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].cB.FftPoints;
						// In the R21 case the stored arrays are used directly, not copied into the
						// new 21-point arrays.
						reugCurve[ear] = storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].cB.FftPoints;
					} else {
						// The early return can come on the second ear, after the first ear's
						// curves are built, and then neither ear's SII is written.
						OdsTrace.Instance.WriteError("Calculation of SII failed. Curve resolution don't match");
						return;
					}
					acAudiogram[ear] = CalculateAdultEquivalentAudiogram(audiogramData[ToEarStates(ear)][AudiogramCurveType.ToneThresholds], ear);
				}

				storage[Ear.Left].Record[TestType.FrequencyResponseMeasurement][0].SII = siiLtass.SiiThirdOctaveR21(recdCurve[Ear.Left], acAudiogram[Ear.Left], reugCurve[Ear.Left], isDBSpl);
				storage[Ear.Right].Record[TestType.FrequencyResponseMeasurement][0].SII = siiLtass.SiiThirdOctaveR21(recdCurve[Ear.Right], acAudiogram[Ear.Right], reugCurve[Ear.Right], isDBSpl);
			} else {
				Ear ear = ToEar(earState);

				int[] reugCurve = null, recdCurve = null;

				if(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR161
					&& storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR161) {
					//Cast 161 to 21 resolution
					recdCurve = new int[21];
					reugCurve = new int[21];
					ProtocolHandler.Convert161To21ResolutionOriginal(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].cB.FftPoints, recdCurve);
					ProtocolHandler.Convert161To21ResolutionOriginal(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].cB.FftPoints, reugCurve);
				} else if(storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR21
							&& storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].Resolution == CurveType.CurveTypes.Resolution.cResolutionCurveR21) {
					//Read 21 resolution curve
					recdCurve = storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.RecdSpl].cB.FftPoints;
					reugCurve = storage[ear].Record[TestType.FrequencyResponseMeasurement][0].Measurement[StorageCurveType.Reug].cB.FftPoints;
				} else {
					OdsTrace.Instance.WriteError("Calculation of SII failed. Curve resolution don't match");
					return;
				}

				acAudiogram[ear] = CalculateAdultEquivalentAudiogram(audiogramData[ToEarStates(ear)][AudiogramCurveType.ToneThresholds], ear);
				// The other ear gets a zero-filled R21 audiogram so both keys exist, though only
				// this ear's SII is written.
				acAudiogram[OppositeEar(ear)] = new int[CurveType.CurveTypes.cR21_Count];

				if(fittingMode == FittingMode.WithTargets) {
					// calculation when Targets are given
					int[] appliedREUG = new int[21];
					// The applied RECD curve for source correction is reduced to R21 so it lines
					// up band by band with the measured curves.
					Rem.Utility.CurveHelpers.CastR161CurveToR21Curve(
						GetCurrentSelectedAppliedRecdCurve(ear, RecdPurpose.SourceCorrection, FittingDetailsFromConfig).cB.FftPoints, appliedREUG);
					BriteMex.Modules.FftCurve.Interface.Curve mle = TargetRules.GetMle(FittingDetailsFromConfig);
					int[] recdWithTarget = new int[21];
					int[] reugWithTarget = new int[21];

					OdsTrace.Instance.WriteVerbose("SII calculation");
					OdsTrace.Instance.WriteVerbose("Frequency[Hz]; MLE [cB]; AppliedRECD [cB];");
					// Logs the per-band MLE and applied values as semicolon-separated columns of
					// width 5, one row per R21 frequency.
					for(int i = 0; i < CurveType.CurveTypes.cR21_Count; i++) {
						OdsTrace.Instance.WriteVerbose(string.Format("{0,5};{1,5};{2,5};",
						 CurveType.CurveTypes.R21toFrequency((CurveType.CurveTypes.R21)i),
						 mle.cB.FftPoints[i], 
						 appliedREUG[i]));
					}

					for(int i = 0; i < CurveType.CurveTypes.cR21_Count; i++) {
						// A band where either measured curve holds -32767 stays -32767 in both
						// results, so it is carried through as a point with no value instead of
						// being summed.
						if(recdCurve[i] != -32767 && reugCurve[i] != -32767) {
							// Missing applied or MLE points add 0 rather than -32767. For example,
							// RECD 500 cB with applied 30 cB and an MLE of -32767 gives 530 cB.
							recdWithTarget[i] = recdCurve[i] +
												(appliedREUG[i] != -32767
													? appliedREUG[i]
													: 0) +
												(mle.cB.FftPoints[i] != -32767
													? mle.cB.FftPoints[i]
													: 0);
							reugWithTarget[i] = reugCurve[i] +
												(appliedREUG[i] != -32767
													? appliedREUG[i]
													: 0) +
												(mle.cB.FftPoints[i] != -32767
													? mle.cB.FftPoints[i]
													: 0);
						} else {
							recdWithTarget[i] = -32767;
							reugWithTarget[i] = -32767;
						}
					}
					storage[ear].Record[TestType.FrequencyResponseMeasurement][0].SII =
						siiLtass.SiiThirdOctaveR21(recdWithTarget,
							acAudiogram[ear],
							reugWithTarget,
							isDBSpl);
				} else {
					storage[ear].Record[TestType.FrequencyResponseMeasurement][0].SII = siiLtass.SiiThirdOctaveR21(recdCurve, acAudiogram[ear], reugCurve, isDBSpl);
				}
			}
		}

		private int[] CalculateAdultEquivalentAudiogram(IToneAudiogramCurve audiogramCurve, Ear ear) {
			int[] audiogramValues = new int[CurveType.CurveTypes.cR11_Count];
			int[] aeAudiogram;

			BriteMex.Plugin.Shared.Vsm.Data.StateStore.ToneAudiogramCurve aeAudiogramCurve = new BriteMex.Plugin.Shared.Vsm.Data.StateStore.ToneAudiogramCurve();

			int[] aeAudiogramR21;

			// If the HTL cannot be copied into the 11-point array, an all-zero R21 audiogram is
			// returned instead of failing.
			if(BriteMex.Plugin.Rem.Logic.TargetRule.CopyHtl2Array11(audiogramCurve, audiogramValues)) {
				aeAudiogram = TargetRules.GetAdultEquivalentAudiogram(audiogramValues, FittingDetailsFromConfig, GetCurrentSelectedAppliedReugCurve(ear), GetCurrentSelectedAppliedRecdCurve(ear, RecdPurpose.SourceCorrection, FittingDetailsFromConfig));

				foreach(CurveType.CurveTypes.R11 r11 in Enum.GetValues(typeof(CurveType.CurveTypes.R11))) {
					// Points that are -32767, 0 or 999 are left unset on the curve, so HTLtoArray
					// only sees the remaining R11 frequencies.
					if(aeAudiogram[(int)r11] != -32767 && aeAudiogram[(int)r11] != 0 && aeAudiogram[(int)r11] != 999) {
						aeAudiogramCurve.SetPoint(CurveType.CurveTypes.r11Values[r11], aeAudiogram[(int)r11]);
					}
				}

				// Converts the sparse R11 curve into the R21 array that SiiThirdOctaveR21 expects.
				aeAudiogramR21 = siiLtass.HTLtoArray(aeAudiogramCurve);
			} else {
				aeAudiogramR21 = new int[CurveType.CurveTypes.cR21_Count];
			}
			return aeAudiogramR21;
		}

    /// <summary>
    /// Computes the speech intelligibility index for the requested ears from the headroom
    /// measurement and stores it on that ear's first headroom record. Requires storage to be set.
    /// </summary>
    public void CalculateSiiSTASS(EarStates earState, StorageStateStore.IAudiogramCurveSetPair audiogramData)
    {
      Dictionary<Ear, StorageStateStore.FftCurve21> REIL = new Dictionary<Ear, StorageStateStore.FftCurve21>();
      Dictionary<Ear, StorageStateStore.FftCurve21> OEG = new Dictionary<Ear, StorageStateStore.FftCurve21>();
      Dictionary<Ear, double> SII = new Dictionary<Ear, double>();
      StorageStateStore.IToneAudiogramCurve toneAudiogram;

      // Maps the requested ear state to the ears to compute; Both yields left then right, and any
      // other state yields no ears.
      List<Ear> earsToProcess = new List<Ear>();
      if (earState == EarStates.Left || earState == EarStates.Both)
      {
        earsToProcess.Add(Ear.Left);
      }

      if (earState == EarStates.Right || earState == EarStates.Both)
      {
        earsToProcess.Add(Ear.Right);
      }

      // Both ears start as NaN, so an ear that is not processed keeps NaN and the write-back below
      // can tell it apart from a computed value.
      SII.Add(Ear.Left, double.NaN);
      SII.Add(Ear.Right, double.NaN);

      foreach (Ear ear in earsToProcess)
      {
        REIL.Add(ear, new StorageStateStore.FftCurve21());
        OEG.Add(ear, new StorageStateStore.FftCurve21());

        // The measured tone audiogram of the current ear is passed to the SII calculation together
        // with the in-ear and open-ear curves.
        toneAudiogram = audiogramData[Rem.Types.ToEarStates(ear)][AudiogramCurveType.Measured];

        // Only the first headroom record of the ear is used. Both Rec and cIeg must share a
        // resolution, either 1/6 or 1/3, to pick a conversion path.
        if (this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.Rec].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Sixth &&
            this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Sixth)
        {
          // ***** Resolutions 1/6 1/6 *********
          ProtocolHandler.Convert161To21ResolutionOriginal(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].cB.FftPoints, REIL[ear].FftPoints);
          // The open-ear curve comes from cOeg here, while the 1/3 branch takes it from Rec; the
          // two branches do not read the same source curve.
          ProtocolHandler.Convert161To21ResolutionOriginal(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cOeg].cB.FftPoints, OEG[ear].FftPoints);
        }
        else if (this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.Rec].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Third &&
                 this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].Resolution == Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.Third)
        {
          // ***** Resolutions 1/3 1/3 *********
          REIL[ear].InitializeCurve(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.cIeg].cB);
          // At 1/3 resolution the curves are copied without conversion, and the open-ear input is
          // the Rec curve rather than cOeg.
          OEG[ear].InitializeCurve(this.storage[ear].Record[StateStoreDataTypes.TestType.Headroom][0].Measurement[StateStoreDataTypes.StorageCurveType.Rec].cB);
        }
        else
        {
          // A mismatch on any processed ear aborts the whole call, so nothing is stored for either
          // ear, even one already computed earlier in the loop.
          Diagnostics.OdsTrace.Instance.WriteError("Calculation of SII failed. Curve resolution don't match");
          return;
        }

        // Ears are computed in list order, left before right, so a later resolution failure
        // discards an earlier ear's result.
        SII[ear] = siiOld.GetSii(REIL[ear], OEG[ear], toneAudiogram);
      }

      // Only ears with a non-NaN result are written, so an existing stored SII is left unchanged
      // for an ear that was not requested.
      if (!double.IsNaN(SII[Ear.Left]) && !double.IsNaN(SII[Ear.Right]))
      {
        this.storage[Ear.Left].Record[TestType.Headroom][0].SII = SII[Ear.Left];
        this.storage[Ear.Right].Record[TestType.Headroom][0].SII = SII[Ear.Right];
      }
      else if (!double.IsNaN(SII[Ear.Left]))
      {
        this.storage[Ear.Left].Record[TestType.Headroom][0].SII = SII[Ear.Left];
      }
      else
      {
        // Reached when the right ear is the only valid result, and also when neither ear produced
        // one; in that case NaN is written to the right headroom record.
        this.storage[Ear.Right].Record[TestType.Headroom][0].SII = SII[Ear.Right];
      }
    }
    }
}
