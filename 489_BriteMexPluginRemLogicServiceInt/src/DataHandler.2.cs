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

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface {
    // the rule enum, not the rule class of the enclosing BriteMex.Plugin.Rem.Logic (491)
    using TargetRule = BriteMex.Plugin.Rem.DataTypes.TargetRule;
	public partial class DataHandler : IRemDataHandler, IDataHandler, IDisposable {
		#region calculations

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

		//Convert R11 do R21 (get values from calculated array) and convert HTL to array *REMS does it this way, so it is consistent to REMS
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

		#endregion calculations

		#region internal methods

		private bool ActionIsOurOwn(ActionData actionData) {
			if(actionData.ActionId.DataType == DataType.Analysys || actionData.ActionId.DataType == DataType.Modul) {
				// An action counts as ours only if it is an analysis or module action with format
				// 200, format extension 8 or below, our module id and the REM device type.
				return (actionData.Format == 200) && (actionData.FormatExt <= 8) && (actionData.ModuleId == ModuleId) && (actionData.DeviceType == (int)DeviceType.REM);
				}
				return false;
		}

		#endregion internal methods

		#region public methods

		/// <summary>
		/// The first access creates the storage and forces a load. Later accesses reload only when
		/// forceLoadRemActions has been set again.
		/// </summary>
		public Storage Storage {
			get {
				if(this.storage == null) {
					this.storage = new Storage();
					this.forceLoadRemActions = true;
				}
				if(forceLoadRemActions) {
					// The flag is cleared before fetching, so a fetch that throws is not retried
					// on the next access.
					forceLoadRemActions = false;
					this.FetchRemData();
				}
				return storage;
			}
		}

		private void FetchRemData() {
			this.GetActions();

			bool remLeftIsAvail = (this.remLeft != null);
			bool remRightIsAvail = (this.remRight != null);


			if(remLeftIsAvail) {
				// Each ear is filled only when an action for it exists. A missing ear keeps
				// whatever its storage held before.
				storage[Ear.Left].Record.InitializeFrom(remLeft.MeasurementData as Record, true);
				storage[Ear.Left].REMAction.ActionData = remLeft.ActionData;
				configuration.RemViewSettings.UsedReugCurveLeft = storage[Ear.Left].Record.AppliedReugCurve;
				// With no audiogram action, the referenced id falls back to default(DateTime).
				storage[Ear.Left].Record.ReferencedAudiogramId = audiogramLeft?.ActionData?.ActionId.DateTime ?? new DateTime();
			}
			if(remRightIsAvail) {
				storage[Ear.Right].Record.InitializeFrom(remRight.MeasurementData as Record, true);
				storage[Ear.Right].REMAction.ActionData = remRight.ActionData;
				configuration.RemViewSettings.UsedReugCurveRight = storage[Ear.Right].Record.AppliedReugCurve;
				storage[Ear.Right].Record.ReferencedAudiogramId = audiogramRight?.ActionData?.ActionId.DateTime ?? new DateTime();
			}

			// Fitting details are copied from the record first, and the coupler adapter and
			// earpiece below override the configuration only when the record names one.
			configuration.RemMeasurementSettings.FittingDetails.Initialize(FittingDetailsFromRecord, true);

			TCouplerAdapter couplerAdapter = FittingDetailsFromRecord.CommonCouplerAdapter;
			if(couplerAdapter != TCouplerAdapter.CA_None) {
				configuration.RemMeasurementSettings.CouplerAdapter = couplerAdapter;
			}

			TEarpiece earpiece = FittingDetailsFromRecord.CommonEarPiece;
			if(earpiece != TEarpiece.Et_None) {
				configuration.RemMeasurementSettings.Earpiece = earpiece;
			}
		}
		#endregion public methods

		private bool CreateNewRemAction(EarStates ear, NewActionDataHandling dataHandling) {
			// With no storage loaded there is nothing to reset, and the caller is told to ask for
			// the fitting mode.
			if(storage == null) {
				return true;
			}
			bool leftIsWriteProtected = false;
			bool rightIsWriteProtected = false;

			if(ear == EarStates.Left || ear == EarStates.Binaural) {
				Ear leftEar = EarFlags2Ear(EarStates.Left);
				// Write protection is read before the new action data replaces the old one,
				// because the check must see the previous action.
				leftIsWriteProtected = IsWriteProtected(storage[leftEar].REMAction.ActionData);
				CreateNewActionStorageUpdate(EarStates.Left, dataHandling);
			}
			if(ear == EarStates.Right || ear == EarStates.Binaural) {
				Ear rightEar = EarFlags2Ear(EarStates.Right);
				rightIsWriteProtected = IsWriteProtected(storage[rightEar].REMAction.ActionData);
				CreateNewActionStorageUpdate(EarStates.Right, dataHandling);
			}

			bool askForFittingMode = (CheckEditFft(ear) != EarStates.Both);

			IAction[] audiogramActions_ = AudiogramActions;
			if(audiogramActions_ != null && audiogramActions_.Length > 0) {
				// The first audiogram action is referenced only for ears whose previous REM action
				// was write-protected. The other ear gets null.
				IAction left = ((ear == EarStates.Left || ear == EarStates.Binaural) && leftIsWriteProtected) ? audiogramActions_[0] : null;
				IAction right = ((ear == EarStates.Right || ear == EarStates.Binaural) && rightIsWriteProtected) ? audiogramActions_[0] : null;
				SetReferenceAudiogram(left, right);
			}
			return askForFittingMode;
		}

		private void CreateNewActionStorageUpdate(EarStates ear, NewActionDataHandling dataHandling) {
			Ear ear_ = EarFlags2Ear(ear);
			// create new actiondata
			storage[ear_].REMAction.ActionData = CreateNewRemActionData(ear, DateTime.Now);

			// clear old data
			if(dataHandling == NewActionDataHandling.KeepAll) {
				// KeepAll keeps every measurement and the manual targets, and only drops target
				// curves whose rule is no longer available.
				ClearTargetCurvesWhereTargetRuleIsNotAvailable(ear);
				return;
			}
			// The flag asks ClearAllMeasurementRecords to keep REUG and RECD. Every other
			// non-KeepAll choice clears them too.
			storage.ClearAllMeasurementRecords(ear, dataHandling == NewActionDataHandling.KeepREUGandRECD);

			// Manual targets are cleared for this ear whenever measurement records are cleared.
			configuration.RemMeasurementSettings.FittingDetails.ClearManualTargets((Ear)EarFlags2EarIdx(ear));
		}

		public Dictionary<TargetRuleType, CustomTargetRule> GetAvailableCustomTargetRule() {
			return TargetRules.GetCustomTargetRules();
		}
	}
}
