/*
 * Connects fitting data to an external target rule. For each ear it loads audiogram, UCL,
 * bone-conduction, signal and optional loudness-scaling inputs into this.rule, runs
 * rule.Calculate, and saves the resulting response curves into a RecordEntry. The public Apply
 * fans out to the private per-ear Apply for the left ear, the right ear or both. Each per-ear call
 * replaces this.rule through CustomHelpers, puts the computed ear's curves in the rule's Le slots
 * and the other ear's curves in the Re slots. REIG, REAG or REAR values that the rule cannot
 * produce are derived from the others, then each curve is passed through StoreCustomTargetCurves.
 * SetRuleProperties must supply ruleProperties before Apply does any work. GetCapabilities fills a
 * static cache that every instance's nullable capability properties read.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using NorsaVel.BinarySerializer;
using IxbeVel.MediaConfiguration;
using BriteMex.Data.RemHit;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Diagnostics;
using ValdaVan.Modules.Common.Hl2Spl;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;
using BriteMex.Plugin.Rem.Utility;

namespace BriteMex.Plugin.Rem.Logic
{
	using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Helper;
	using BriteMex.Data.Common;
	using BriteMex.Modules.FftCurve.Interface;
	using BriteMex.Plugin.Rem.Data;
	using BriteMex.Plugin.Rem.Data.Configuration;
	using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
	using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
	using BriteMex.Plugin.Rem.Data.StateStore;
	using static BriteMex.Plugin.Rem.Data.Storage;
	using BriteMex.Plugin.Rem.DataTypes;
	using BriteMex.Plugin.Rem.Logic.DspLibrary;
	using BriteMex.Plugin.Rem.Utility;
	using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
	using BriteMex.Plugin.Shared.Vsm.Types;

	/// <summary>
	/// This class is able to calculate target curves using a custom DLL based target rule.
	/// </summary>
	public class CustomTargetRule : TargetRule, ITargetRuleEx
	{

		#region enums
		/// <summary>
		/// Custom bandwidths 
		/// </summary>
		private enum CustomBandWidth
		{
			/// <summary>
			/// Broadband
			/// </summary>
			Broadband,
			/// <summary>
			/// Narrowband
			/// </summary>
			Narrowband
		}
		#endregion

		#region fields
		/// <summary>
		/// External target rule defined as public, so that it is easier to debug
		/// </summary>
		public IExternalTargetRule rule;

		/// <summary>
		/// The rule properties defined as public so that it is easier to debug
		/// </summary>
		public RuleProperties ruleProperties;
		/// <summary>Cached information about the current plug-in.</summary>
		private static TargetRulesCapability? currentCapabilities;
		#endregion

		#region constructors
		/// <summary>
		/// Constructor method.
		/// </summary>
		/// <param name="storage">RecordEntry storage for all Custom Target calculations</param>
		public CustomTargetRule(Storage storage) 
			: base("Custom", null, storage) 
		{
		}
		#endregion

		#region methods
		/// <summary>
		/// Calculates the prescribed response required for meeting a given target 
		/// using a custom DLL based target rule.
		/// </summary>
		/// <param name="level_dB_">Level (speech or noise) in dB HL.</param>
		/// <param name="audiogramData">Audiogram (ULCL and UCL) in dB HL.</param>
		/// <param name="leftRecord">The record to apply the target to.</param>
		/// <param name="rightRecord">The record to apply the target to.</param>
		/// <param name="appliedReugCurves">Applied REUG used in predicted target.</param>
		/// <param name="appliedRecdCurves">Applied RECD used in predicted target.</param>
		/// <param name="calculationType">Target or MPO</param>
		/// <param name="predictedUclLeft">In/Out: PredictedUCL r21 curve. Encoded to device settings and stored in FittingDetailsPublic attribute.</param>
		/// <param name="predictedUclRight">In/Out: PredictedUCL r21 curve. Encoded to device settings and stored in FittingDetailsPublic attribute.</param>
		/// <param name="curveId">Curve ID, will be used to retrieve RECD average curve</param>
		/// <param name="fittingDetails">fitting details</param>
		/// <param name="measurementEar">The measurement Ear</param>
		/// <param name="signalSpectrums">The signal spectrums</param>
		/// <param name="loudnessScalingData">The loudness scaling data</param>
		/// <returns>
		/// Error message if error occurs, otherwise <c>null</c>.
		/// </returns>
		public override string Apply(Dictionary<Ear, int> level_dB_,
									 IAudiogramCurveSetPair audiogramData,
									 RecordEntry leftRecord,
									 RecordEntry rightRecord,
									 Dictionary<Ear, Curve> appliedReugCurves,
									 Dictionary<Ear, Curve> appliedRecdCurves,
									 CalculationType calculationType,
									 ref ToneAudiogramCurve predictedUclLeft,
									 ref ToneAudiogramCurve predictedUclRight,
									 int curveId,
									 FittingDetailsSettings fittingDetails,
									 Dictionary<Ear, Curve> signalSpectrums,
									 EarStates measurementEar,
									 ILoudnessScalingDataSetPair loudnessScalingData)
		{			
			// Delegates to the full overload with null RECDT and adult-average dictionaries. Every
			// per-ear call on this path therefore gets null adultAverageReug and
			// adultAverageRecdt, so the adult-equivalent audiogram conversion is never applied
			// here.
			return this.Apply(level_dB_,
							  audiogramData,
							  leftRecord,
							  rightRecord,
							  appliedReugCurves,
							  appliedRecdCurves,
							  null,
							  null,
							  null,
							  calculationType,
							  ref predictedUclLeft,
							  ref predictedUclRight,
							  curveId,
							  fittingDetails,
							  signalSpectrums,
							  measurementEar,
							  loudnessScalingData);
		}

		/// <summary>
		/// Calculates the prescribed response required for meeting a given target 
		/// using a custom DLL based target rule.
		/// </summary>
		/// <param name="level_dB_">Level (speech or noise) in dB HL.</param>
		/// <param name="audiogramData">Audiogram (ULCL and UCL) in dB HL.</param>
		/// <param name="leftRecord">The record to apply the target to.</param>
		/// <param name="rightRecord">The record to apply the target to.</param>
		/// <param name="appliedReugCurves">Applied REUG used in predicted target.</param>
		/// <param name="appliedRecdCurves">Applied RECD used in predicted target.</param>
		/// <param name="recdtAverageCurves">Recdt average curves</param>
		/// <param name="adultAverageReugCurves">Adult average Reug curves</param>
		/// <param name="adultAverageRecdCurves">Adult average Recd curves</param>
		/// <param name="calculationType">Target or MPO</param>
		/// <param name="predictedUclLeft">In/Out: PredictedUCL r21 curve. Encoded to device settings and stored in FittingDetailsPublic attribute.</param>
		/// <param name="predictedUclRight">In/Out: PredictedUCL r21 curve. Encoded to device settings and stored in FittingDetailsPublic attribute.</param>
		/// <param name="curveId">Curve ID, will be used to retrieve RECD average curve</param>
		/// <param name="fittingDetails">fitting details</param>
		/// <param name="measurementEar">The measurement Ear</param>
		/// <param name="signalSpectrums">The signal spectrums</param>
		/// <param name="loudnessScalingData">The loudness scaling data</param>
		/// <returns>
		/// Error message if error occurs, otherwise <c>null</c>.
		/// </returns>
		public string Apply(Dictionary<Ear, int> level_dB_,
							IAudiogramCurveSetPair audiogramData,
							RecordEntry leftRecord,
							RecordEntry rightRecord,
							Dictionary<Ear, Curve> appliedReugCurves,
							Dictionary<Ear, Curve> appliedRecdCurves,
							Dictionary<Ear, Curve> recdtAverageCurves,
							Dictionary<Ear, Curve> adultAverageReugCurves,
							Dictionary<Ear, Curve> adultAverageRecdCurves,
							CalculationType calculationType,
							ref ToneAudiogramCurve predictedUclLeft,
							ref ToneAudiogramCurve predictedUclRight,
							int curveId,
							FittingDetailsSettings fittingDetails,
							Dictionary<Ear, Curve> signalSpectrums,
							EarStates measurementEar,
							ILoudnessScalingDataSetPair loudnessScalingData)
		{
			// Only Targets and MPO are computed, and any other calculation type throws
			// NotImplementedException. On success the method returns null, because the per-ear
			// calls report nothing back, even when they return early for missing ruleProperties.
			switch (calculationType)
			{
				case CalculationType.Targets:
				case CalculationType.MPO:
					// BinauralEar runs both blocks, left first and then right. A key missing from
					// level_dB_ or from a non-null curve dictionary makes the indexer throw
					// KeyNotFoundException. A null dictionary instead gives a null curve for that
					// ear.
					if (measurementEar == EarStates.LeftEar || measurementEar == EarStates.BinauralEar)
					{
						// For both the audiogram set and the loudness-scaling data, the computed
						// ear is passed first and the opposite ear second. The private Apply
						// writes the first into the rule's Le slots and the second into its Re
						// slots.
						this.Apply(Ear.Leftear,
							level_dB_[Ear.Leftear],
							audiogramData[EarStates.LeftEar],
							audiogramData[EarStates.RightEar],
							leftRecord,
							appliedReugCurves != null ? appliedReugCurves[Ear.Leftear] : null,
							appliedRecdCurves != null ? appliedRecdCurves[Ear.Leftear] : null,
							recdtAverageCurves != null ? recdtAverageCurves[Ear.Leftear] : null,
							adultAverageReugCurves != null ? adultAverageReugCurves[Ear.Leftear] : null,
							adultAverageRecdCurves != null ? adultAverageRecdCurves[Ear.Leftear] : null,
							calculationType,
							curveId,
							fittingDetails,
							signalSpectrums != null ? signalSpectrums[Ear.Leftear] : null,
							loudnessScalingData[EarStates.LeftEar],
							loudnessScalingData[EarStates.RightEar]);
					}

					if (measurementEar == EarStates.RightEar || measurementEar == EarStates.BinauralEar)
					{
						// Mirrors the left call with the pair order swapped, so the right ear's
						// own data lands in the rule's Le slots and the left ear's data in the Re
						// slots.
						this.Apply(Ear.Rightear,
							level_dB_[Ear.Rightear],
							audiogramData[EarStates.RightEar],
							audiogramData[EarStates.LeftEar],
							rightRecord,
							appliedReugCurves != null ? appliedReugCurves[Ear.Rightear] : null,
							appliedRecdCurves != null ? appliedRecdCurves[Ear.Rightear] : null,
							recdtAverageCurves != null ? recdtAverageCurves[Ear.Rightear] : null,
							adultAverageReugCurves != null ? adultAverageReugCurves[Ear.Rightear] : null,
							adultAverageRecdCurves != null ? adultAverageRecdCurves[Ear.Rightear] : null,
							calculationType,
							curveId,
							fittingDetails,
							signalSpectrums != null ? signalSpectrums[Ear.Rightear] : null,
							loudnessScalingData[EarStates.RightEar],
							loudnessScalingData[EarStates.LeftEar]);
					}
					return null;
				default:
					throw new NotImplementedException(string.Format("Custom Targets does not support {0}", calculationType.ToString()));
			}			
		}


		/// <summary>
		/// Converts the given audiogram to adult equivalent audiogram.
		/// </summary>
		/// <param name="fittingDetails">The fitting details.</param>
		/// <param name="audiogram24">The copy of audiogram.</param>
		/// <param name="appliedReug">The applied reug.</param>
		/// <param name="recdtAverage">The recdt average.</param>
		/// <param name="adultAverageReug">The loaded adult average reug.</param>
		/// <param name="adultAverageRecd">The  loaded adult average recd.</param>
		/// <param name="undefinedCustom">Value of the undefined for custom target.</param>
		private void ConvertToAdultEquivalentAudiogram(FittingDetailsSettings fittingDetails,
													   Curve24 audiogram24,
													   Curve24 appliedReug,
													   Curve24 recdtAverage,
													   Curve24 adultAverageReug,
													   Curve24 adultAverageRecd,
													   int undefinedCustom)
		{
			// Adjusts audiogram24 through its indexer, point by point. Transducers not listed in
			// any case leave the audiogram unchanged through the default return.
			switch (fittingDetails.CustomTransducer)
			{
				// Insert earphones shift each point by the RECDT average minus the adult average
				// RECD, for example 400 + 120 − 90 = 430. If any of the three points equals
				// undefinedCustom, the result point is set to undefinedCustom.
				case CustomTransducer.Insert_EarPhone_Foam:
				case CustomTransducer.Insert_EarPhone_Formable:
					{
						for (int i = 0; i < audiogram24.Count; i++)
						{
							if (audiogram24[i] != undefinedCustom && recdtAverage[i] != undefinedCustom && adultAverageRecd[i] != undefinedCustom)
							{
								audiogram24[i] = audiogram24[i] + recdtAverage[i] - adultAverageRecd[i];
							}
							else
							{

								audiogram24[i] = undefinedCustom;
							}
						}
						break;
					}
				// These headphone types keep the audiogram exactly as measured.
				case CustomTransducer.Headphone_TDH39:
				case CustomTransducer.Headphone_Audio:
				case CustomTransducer.Headphone_HDA200:
					break;
				// Supra headphones and both speaker signals use the applied REUG minus the adult
				// average REUG, with the same undefined rule, for example 400 + 150 − 170 = 380.
				case CustomTransducer.Headphone_Supra:
				case CustomTransducer.Speaker_ISTS:
				case CustomTransducer.Speaker_Noise:
					for (int i = 0; i < audiogram24.Count; i++)
					{
						if (audiogram24[i] != undefinedCustom && appliedReug[i] != undefinedCustom && adultAverageReug[i] != undefinedCustom)
						{
							audiogram24[i] = audiogram24[i] + appliedReug[i] - adultAverageReug[i];
						}
						else
						{

							audiogram24[i] = undefinedCustom;
						}
					}
					break;
				default:
					return;
			}
		}
		/// <summary>
		/// Per-ear worker with a fixed order. It selects the rule, writes fitting details and every
		/// input curve, calls Calculate, then reads, derives and stores REIG, REAG and REAR in that
		/// order. Inputs must all be set before Calculate, and curves stored early in the record
		/// can feed the later derivations.
		/// </summary>
		private void Apply(Ear ear,
						   int level_dB,
						   IAudiogramCurveSet audiogramCurveSet,
						   IAudiogramCurveSet audiogramCurveSetOpposite,
						   RecordEntry record,
						   Curve appliedReug,
						   Curve appliedRecd,
						   Curve recdtAverage,
						   Curve adultAverageReug,
						   Curve adultAverageRecdt,
						   CalculationType calculationType,
						   int curveId,
						   FittingDetailsSettings fittingDetails,
						   Curve signalSpectrum,
						   VarList<LoudnessScalingData> loudnessScaling,
						   VarList<LoudnessScalingData> loudnessScalingOpposite)
		{
			OdsTrace.Instance.WriteVerbose("Enter Apply");
			// this.rule is replaced on every call with the rule matching
			// fittingDetails.TargetRule, and this happens before the ruleProperties check. Even an
			// early return therefore leaves the new rule in the field for GetPredictedReug,
			// GetPredictedRecd, DebugSaveState and Dispose.
			this.rule = CustomHelpers.GetRule(Converter.Convert(fittingDetails.TargetRule));

			// Without properties from SetRuleProperties, nothing is calculated or stored, and the
			// caller still receives success.
			if (this.ruleProperties == null)
			{
				return;
			}
			bool isProvideAdultEquivalentAudiogram = this.ruleProperties.ProvideAdultEquivalentAudiogram;
			_ = isProvideAdultEquivalentAudiogram;
			// When a record is given, its FittingDetails is replaced by the object returned from
			// cloning the custom input parameters, carrying this ear's signal spectrum and
			// presented level. StoreCustomTargetCurves later casts record.FittingDetails back to
			// FittingDetailsCustom.
			if (record != null)
			{
				FittingDetailsCustom fittingDetailsCustom = (FittingDetailsCustom)((FittingDetailsBase)fittingDetails.CustomInputParams).Clone();
				((SignalSpectrumBase)fittingDetailsCustom.SignalSpectrum).SetCurve(signalSpectrum);
				// Scales the dB level by ten, so 65 becomes 650. The narrowband derivations below
				// apply the same factor when they subtract the level from curve points.
				fittingDetailsCustom.PresentedLevelRms = level_dB * 10;
				record.FittingDetails = fittingDetailsCustom;
			}

			// The Converter calls below map curve gaps to and from this rule-specific undefined
			// value. The derivation loops further down test against OdsConst.undefined instead.
			int undefinedValue = this.ruleProperties.UndefinedValue;
			// Fitting details must reach the rule before Calculate. This call also recomputes
			// AgeInMonths from the current clock using months and years only. For example, a birth
			// month of 11 four years back and a current month of 3 give 3 − 11 + 48 = 40.
			this.WriteFittingDetails(this.rule, fittingDetails);

			// p is reused for each curve below. Each SetCurve and SetCurveStatus pair must follow
			// its own Convert and optional adult-equivalent step before p is overwritten by the
			// next conversion.
			Curve24WithStatus p = Converter.Convert(audiogramCurveSet[AudiogramCurveType.UleAutomatic],
				undefinedValue, AudiogramPointStatus.Normal);
			// The adult-equivalent shift runs only when the rule asks for it and both adult
			// averages are present. appliedReug and recdtAverage may still be null at this point
			// and are passed to Converter.Convert as they are.
			if (this.rule.RuleProperties.ProvideAdultEquivalentAudiogram
				&& adultAverageReug != null
				&& adultAverageRecdt != null)
			{
				this.ConvertToAdultEquivalentAudiogram(fittingDetails,
					p.CurvePoint,
					Converter.Convert(appliedReug, undefinedValue),
					Converter.Convert(recdtAverage, undefinedValue),
					Converter.Convert(adultAverageReug, undefinedValue),
					Converter.Convert(adultAverageRecdt, undefinedValue),
					undefinedValue);

			}
			// Points and statuses come from the same converted p, which keeps them aligned for the
			// rule.
			this.rule.SetCurve(CurveId.AudiogramLe, p.CurvePoint);
			this.rule.SetCurveStatus(CurveId.AudiogramLeStatus, p.CurveStatus);

			// CustomAppliedUcl chooses between the manual UCL curve tagged Normal and the applied
			// UCL curve tagged UclApplied. Either choice is sent to the rule as UclAppliedLe.
			if (fittingDetails.CustomAppliedUcl == AppliedUcl.UlcManual)
			{
				p = Converter.Convert(audiogramCurveSet[AudiogramCurveType.UlcManual], undefinedValue, AudiogramPointStatus.Normal);
			}
			else
			{
				p = Converter.Convert(audiogramCurveSet[AudiogramCurveType.UclApplied], undefinedValue, AudiogramPointStatus.UclApplied);
			}
			if (this.rule.RuleProperties.ProvideAdultEquivalentAudiogram
				&& adultAverageReug != null
				&& adultAverageRecdt != null)
			{
				this.ConvertToAdultEquivalentAudiogram(fittingDetails,
					p.CurvePoint,
					Converter.Convert(appliedReug, undefinedValue),
					Converter.Convert(recdtAverage, undefinedValue),
					Converter.Convert(adultAverageReug, undefinedValue),
					Converter.Convert(adultAverageRecdt, undefinedValue),
					undefinedValue);

			}
			this.rule.SetCurve(CurveId.UclAppliedLe, p.CurvePoint);
			this.rule.SetCurveStatus(CurveId.UclAppliedLeStatus, p.CurveStatus);

			// Bone conduction is sent without the adult-equivalent shift, unlike the threshold and
			// UCL curves.
			p = Converter.Convert(audiogramCurveSet[AudiogramCurveType.BoneConduction],
				undefinedValue, AudiogramPointStatus.Normal);

			this.rule.SetCurve(CurveId.BoneConductionLe, p.CurvePoint);
			this.rule.SetCurveStatus(CurveId.BoneConductionLeStatus, p.CurveStatus);

			// The opposite ear's curves go through the same steps into the Re slots. Their
			// adult-equivalent shift uses this ear's REUG and RECD curves, not the opposite ear's.
			p = Converter.Convert(audiogramCurveSetOpposite[AudiogramCurveType.UleAutomatic],
				undefinedValue, AudiogramPointStatus.Normal);
			if (this.rule.RuleProperties.ProvideAdultEquivalentAudiogram
				&& adultAverageReug != null
				&& adultAverageRecdt != null)
			{
				this.ConvertToAdultEquivalentAudiogram(fittingDetails,
					p.CurvePoint,
					Converter.Convert(appliedReug, undefinedValue),
					Converter.Convert(recdtAverage, undefinedValue),
					Converter.Convert(adultAverageReug, undefinedValue),
					Converter.Convert(adultAverageRecdt, undefinedValue),
					undefinedValue);

			}
			this.rule.SetCurve(CurveId.AudiogramRe, p.CurvePoint);
			this.rule.SetCurveStatus(CurveId.AudiogramReStatus, p.CurveStatus);

			if (fittingDetails.CustomAppliedUcl == AppliedUcl.UlcManual)
			{
				p = Converter.Convert(audiogramCurveSetOpposite[AudiogramCurveType.UlcManual], undefinedValue, AudiogramPointStatus.Normal);
			}
			else
			{
				p = Converter.Convert(audiogramCurveSetOpposite[AudiogramCurveType.UclApplied], undefinedValue, AudiogramPointStatus.UclApplied);
			}
			if (this.rule.RuleProperties.ProvideAdultEquivalentAudiogram
				&& adultAverageReug != null
				&& adultAverageRecdt != null)
			{
				this.ConvertToAdultEquivalentAudiogram(fittingDetails,
					p.CurvePoint,
					Converter.Convert(appliedReug, undefinedValue),
					Converter.Convert(recdtAverage, undefinedValue),
					Converter.Convert(adultAverageReug, undefinedValue),
					Converter.Convert(adultAverageRecdt, undefinedValue),
					undefinedValue);
			}
			this.rule.SetCurve(CurveId.UclAppliedRe, p.CurvePoint);
			this.rule.SetCurveStatus(CurveId.UclAppliedReStatus, p.CurveStatus);

			p = Converter.Convert(audiogramCurveSetOpposite[AudiogramCurveType.BoneConduction],
				undefinedValue, AudiogramPointStatus.Normal);

			this.rule.SetCurve(CurveId.BoneConductionRe, p.CurvePoint);
			this.rule.SetCurveStatus(CurveId.BoneConductionReStatus, p.CurveStatus);
			// For MPO the rule gets a fixed signal level of 90 instead of level_dB. The narrowband
			// derivations below still use level_dB.
			if (calculationType == CalculationType.MPO)
			{
				this.rule.SignalLevel = 90;
			}
			else
			{
				this.rule.SignalLevel = level_dB;
			}
			this.rule.SignalType = Converter.Convert(record.SignalType);
			this.rule.SetCurve(CurveId.ReugLe, Converter.Convert(appliedReug, undefinedValue));
			this.rule.SetCurve(CurveId.RecdLe, Converter.Convert(appliedRecd, undefinedValue));
			this.rule.SetCurve(CurveId.SignalSpectrum, Converter.Convert(signalSpectrum, undefinedValue));

			// Loudness scaling is sent only to rules whose data format version is above 1.
			if (this.rule.RuleProperties.DataFormatVersion > 1)
			{
				// The count of this ear's measurements sizes the processed dictionary. It is
				// replaced later by the number of entries left after filtering.
				var i = loudnessScaling.Count;
				// The offset between measurements comes from LoudnessScalingHelpers, not from the
				// measurement data itself.
				this.rule.LoudnessScalingsOffsetBetweenMeasurements = LoudnessScalingHelpers.GetOffsetBetweenMeasurements();
				Dictionary<int, Tuple<LoudnessScalingData, Curve24, Dictionary<int, Curve24>, Dictionary<int, Curve24>>> processedMeasurements =
					LoudnessScalingHelpers.InitializeTheLoudnessScaling(undefinedValue, i);

				// Fills processedMeasurements from both ears. Item1 goes to WriteLoudnessScaling,
				// Item2 to the Le calibration curve, Item3 to Le level curves and Item4 to Re
				// level curves.
				LoudnessScalingHelpers.LoadLoudnessScaling(loudnessScaling, loudnessScalingOpposite, undefinedValue, processedMeasurements);



				Dictionary<int, Tuple<DateTime, LsMeasCond>> loudnessDataList = new Dictionary<int, Tuple<DateTime, LsMeasCond>>();
				LoudnessScalingHelpers.FindLoudnessDataWithTheSameMeasurementSettings(processedMeasurements, loudnessDataList);
				// Collects the distinct action timestamps of measurements sharing settings,
				// ordered newest first by date, hour, minute and second, so sub-second differences
				// do not affect the order. Distinct keeps ToDictionary from meeting two equal
				// DateTime keys.
				var whatToDo = loudnessDataList
					.Select(d => new { ActionId = d.Value.Item1 })
					.Distinct()
					.OrderByDescending(d => d.ActionId.Date)
					.ThenByDescending(d => d.ActionId.Hour)
					.ThenByDescending(d => d.ActionId.Minute)
					.ThenByDescending(d => d.ActionId.Second)
					.ToDictionary(d => d.ActionId);

				// formerDate only counts iterations. The first key enumerated is skipped, and for
				// each later key the processed measurements whose Item1.Id equals it are removed.
				// For example, with three keys the entries matching the second and third are
				// dropped and the first key's entries stay.
				int formerDate = 0;
				foreach (var keyValuePair in whatToDo)
				{
					if (formerDate > 0)
					{
						processedMeasurements = processedMeasurements
							.Where(pair => pair.Value.Item1.Id != keyValuePair.Key)
							.ToDictionary(pair => pair.Key, pair => pair.Value);
					}
					formerDate++;
				}

				// The rule receives the filtered count, and ReplicateLoudnessScalingUI is called
				// for every index before the write loop starts.
				i = processedMeasurements.Count;
				this.rule.LoudnessScalingsCount = i;

				this.rule.InitializeIsReplicated(i);
				for (int j = 0; j < i; j++)
				{
					this.rule.ReplicateLoudnessScalingUI(j);
				}

				// For each remaining measurement, SetLoudnessScalingCount selects index
				// currentItem. Then settings, calibration and per-level curves are written, and
				// WriteAllCacheElementsToExcel is called before moving to the next index.
				int currentItem = 0;
				foreach (KeyValuePair<int, Tuple<LoudnessScalingData, Curve24, Dictionary<int, Curve24>, Dictionary<int, Curve24>>> item in processedMeasurements)
				{
					this.rule.SetLoudnessScalingCount(currentItem);
					this.WriteLoudnessScaling(this.rule, item.Value.Item1, currentItem);
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurementCalibrationLe, item.Value.Item2);

					// Each key from GetLoudnessList indexes both Item3 and Item4, so both
					// dictionaries must contain every listed key or the indexer throws.
					foreach (int key in LoudnessScalingHelpers.GetLoudnessList())
					{
						this.WriteLoudnessScalingValuesToSpreadsheet(item.Value.Item3[key], key);
						this.WriteLoudnessScalingOppositeValuesToSpreadsheet(item.Value.Item4[key], key);
					} 
					this.rule.WriteAllCacheElementsToExcel();

					currentItem++;
				}
			}

			//Calculate predicted target using custom target rule           
			this.rule.Calculate();

			// Only curves the rule reports it can calculate are read. The others stay null and are
			// derived below from whichever curves are available.
			Curve predictedReig = null;
			if (this.rule.RuleProperties.CanCalculateReig)
			{
				// Rule output goes through Converter.Convert with false, while GetPredictedReug
				// and GetPredictedRecd pass true.
				predictedReig = Converter.Convert(this.rule.GetCurve(CurveId.Reig), undefinedValue, false);
			}

			Curve predictedReag = null;
			if (this.rule.RuleProperties.CanCalculateReag)
			{
				predictedReag = Converter.Convert(this.rule.GetCurve(CurveId.Reag), undefinedValue, false);
			}

			Curve predictedRear = null;
			if (this.rule.RuleProperties.CanCalculateRear)
			{
				predictedRear = Converter.Convert(this.rule.GetCurve(CurveId.Rear), undefinedValue, false);
			}
			// REIG fallback from REAG is REAG − REUG per point, for example 250 − 120 = 130.
			// Points undefined in either input keep whatever the new R21 curve starts with. These
			// loops index appliedReug directly, so a REUG curve is a precondition on these paths.
			if (predictedReig == null)
			{
				if (predictedReag != null)
				{
					predictedReig = new Curve(CurveType.CurveTypes.Resolution.R21);
					for (int i = 0; i < predictedReag.cB.FftPoints.Length; i++)		//R21
					{
						if (predictedReag.cB.FftPoints[i] != OdsConst.undefined
							&& appliedReug.cB.FftPoints[i] != OdsConst.undefined)
						{
							predictedReig.cB.FftPoints[i] = predictedReag.cB.FftPoints[i] - appliedReug.cB.FftPoints[i];
						}
					}
				}
				else if (predictedRear != null)
				{
					int[] signalLevels = this.GetSignalLevels(signalSpectrum, record);
					CustomBandWidth bandWidth = this.GetBandwidth(record);
					predictedReig = new Curve(CurveType.CurveTypes.Resolution.R21);
					if (bandWidth == CustomBandWidth.Broadband)
					{
						for (int i = 0; i < predictedRear.cB.FftPoints.Length; i++)		//R21
						{
							if (signalLevels[i] != OdsConst.undefined
								&& predictedRear.cB.FftPoints[i] != OdsConst.undefined
								&& appliedReug.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedReig.cB.FftPoints[i] = predictedRear.cB.FftPoints[i] - signalLevels[i] - appliedReug.cB.FftPoints[i];
							}
						}
					}
					else // narrow band
					{
						for (int i = 0; i < predictedRear.cB.FftPoints.Length; i++)		//R21
						{
							if (predictedRear.cB.FftPoints[i] != OdsConst.undefined
								&& appliedReug.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedReig.cB.FftPoints[i] = predictedRear.cB.FftPoints[i] - level_dB * 10 - appliedReug.cB.FftPoints[i];
							}
						}
					}

				}
			}

			// REIG is stored as the Target curve before REAG is derived. A null or empty curve is
			// ignored by StoreCustomTargetCurves, which leaves the previously stored target
			// untouched.
			this.StoreCustomTargetCurves(StorageCurveType.Target, predictedReig, ear, record, fittingDetails);

			// REAG prefers REIG plus REUG, for example 130 + 120 = 250, and that REIG may itself
			// be derived. It falls back to REAR minus the signal levels only when no REIG exists.
			if (predictedReag == null)
			{
				if (predictedReig != null)
				{
					predictedReag = new Curve(CurveType.CurveTypes.Resolution.R21);
					for (int i = 0; i < predictedReig.cB.FftPoints.Length; i++)		//R21
					{
						if (predictedReig.cB.FftPoints[i] != OdsConst.undefined
							&& appliedReug.cB.FftPoints[i] != OdsConst.undefined)
						{
							predictedReag.cB.FftPoints[i] = predictedReig.cB.FftPoints[i] + appliedReug.cB.FftPoints[i];
						}
					}
				}
				else if (predictedRear != null)
				{
					int[] signalLevels = this.GetSignalLevels(signalSpectrum, record);
					CustomBandWidth bandWidth = this.GetBandwidth(record);
					predictedReag = new Curve(CurveType.CurveTypes.Resolution.R21);
					if (bandWidth == CustomBandWidth.Broadband)
					{
						for (int i = 0; i < predictedRear.cB.FftPoints.Length; i++)		//R21
						{
							if (signalLevels[i] != OdsConst.undefined
								&& predictedRear.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedReag.cB.FftPoints[i] = predictedRear.cB.FftPoints[i] - signalLevels[i];
							}
						}
					}
					else // narrow band
					{
						for (int i = 0; i < predictedRear.cB.FftPoints.Length; i++)		//R21
						{
							if (predictedRear.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedReag.cB.FftPoints[i] = predictedRear.cB.FftPoints[i] - level_dB * 10;
							}
						}
					}
				}
			}

			// REAG is stored as PredictedTarget before REAR is derived. When signalSpectrum is
			// null, GetSignalLevels below reads this just-stored curve back from the record.
			this.StoreCustomTargetCurves(StorageCurveType.PredictedTarget, predictedReag, ear, record, fittingDetails);

			// REAR is REAG plus the signal level, per band for broadband or level_dB × 10 for
			// narrowband, for example 250 + 650 = 900. When no REAG exists, REAR is REIG plus REUG
			// plus that level.
			if (predictedRear == null)
			{
				if (predictedReag != null)
				{
					int[] signalLevels = this.GetSignalLevels(signalSpectrum, record);
					CustomBandWidth bandWidth = this.GetBandwidth(record);
					predictedRear = new Curve(CurveType.CurveTypes.Resolution.R21);
					if (bandWidth == CustomBandWidth.Broadband)
					{
						for (int i = 0; i < predictedReag.cB.FftPoints.Length; i++)		//R21
						{
							if (signalLevels[i] != OdsConst.undefined
								&& predictedReag.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedRear.cB.FftPoints[i] = predictedReag.cB.FftPoints[i] + signalLevels[i];
							}
						}
					}
					else // narrow band
					{
						for (int i = 0; i < predictedReag.cB.FftPoints.Length; i++)		//R21
						{
							if (predictedReag.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedRear.cB.FftPoints[i] = predictedReag.cB.FftPoints[i] + level_dB * 10;
							}
						}
					}
				}
				else if (predictedReig != null)
				{
					int[] signalLevels = this.GetSignalLevels(signalSpectrum, record);
					CustomBandWidth bandWidth = this.GetBandwidth(record);
					predictedRear = new Curve(CurveType.CurveTypes.Resolution.R21);
					if (bandWidth == CustomBandWidth.Broadband)
					{
						for (int i = 0; i < predictedReig.cB.FftPoints.Length; i++)		//R21
						{
							if (signalLevels[i] != OdsConst.undefined
								&& predictedReig.cB.FftPoints[i] != OdsConst.undefined
								&& appliedReug.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedRear.cB.FftPoints[i] = predictedReig.cB.FftPoints[i] + appliedReug.cB.FftPoints[i] + signalLevels[i];
							}
						}
					}
					else // narrow band
					{
						for (int i = 0; i < predictedReig.cB.FftPoints.Length; i++)		//R21
						{
							if (predictedReig.cB.FftPoints[i] != OdsConst.undefined
								&& appliedReug.cB.FftPoints[i] != OdsConst.undefined)
							{
								predictedRear.cB.FftPoints[i] = predictedReig.cB.FftPoints[i] + appliedReug.cB.FftPoints[i] + level_dB * 10;
							}
						}
					}

				}
			}

			// Stored under StorageCurveType.Rear, which GetSignalLevels also reads on a later call
			// made without a signal spectrum.
			this.StoreCustomTargetCurves(StorageCurveType.Rear, predictedRear, ear, record, fittingDetails);
		}

		/// <summary>
		/// Writes one measurement's settings into the rule's currently selected loudness-scaling
		/// slot. The ID is formatted with currentItem + 1, so index 0 appears as measurement 1.
		/// </summary>
		private void WriteLoudnessScaling(IExternalTargetRule rule, LoudnessScalingData item, int currentItem)
		{
			rule.LoudnessScalingMeasurementID = string.Format(StringResource.strMeasurement, currentItem + 1);
			rule.LoudnessScalingAidedCondition = Converter.Convert(item.LsMeasSettings.Aided);
			rule.LoudnessScalingMethod = Converter.Convert(item.LsMeasSettings.Method);
			rule.LoudnessScalingSignal = Converter.Convert(item.LsMeasSettings.SignalType);
			rule.LoudnessScalingUCLOffset = item.LsMeasSettings.UclOffet;
			rule.LoudnessScalingActionDate = item.ActionStatus.DateTime;
			rule.LoudnessScalingSignalOutput = Converter.Convert(item.LsMeasSettings.SignalOutput);
			rule.LoudnessScalingTransducer = Converter.GetTransducer(item.LsMeasSettings.SignalOutput);
		}

		/// <summary>
		/// Maps a level key onto the opposite-ear Re slot by adding 40: key 0 goes to
		/// Measurement40Re and key 50 to Measurement90Re. Keys outside 0 to 50 in steps of 5 are
		/// ignored without error.
		/// </summary>
		private void WriteLoudnessScalingOppositeValuesToSpreadsheet(Curve24 lsCurve24, int key)
		{
			switch (key)
			{
				case 0:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement40Re, lsCurve24);
					break;
				case 5:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement45Re, lsCurve24);
					break;
				case 10:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement50Re, lsCurve24);
					break;
				case 15:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement55Re, lsCurve24);
					break;
				case 20:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement60Re, lsCurve24);
					break;
				case 25:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement65Re, lsCurve24);
					break;
				case 30:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement70Re, lsCurve24);
					break;
				case 35:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement75Re, lsCurve24);
					break;
				case 40:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement80Re, lsCurve24);
					break;
				case 45:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement85Re, lsCurve24);
					break;
				case 50:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement90Re, lsCurve24);
					break;
			}
		}

		/// <summary>
		/// Uses the same mapping for this ear's Le slots, so key 25 goes to Measurement65Le.
		/// </summary>
		private void WriteLoudnessScalingValuesToSpreadsheet(Curve24 lsCurve24, int key)
		{
			switch (key)
			{
				case 0:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement40Le, lsCurve24);
					break;
				case 5:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement45Le, lsCurve24);
					break;
				case 10:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement50Le, lsCurve24);
					break;
				case 15:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement55Le, lsCurve24);
					break;
				case 20:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement60Le, lsCurve24);
					break;
				case 25:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement65Le, lsCurve24);
					break;
				case 30:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement70Le, lsCurve24);
					break;
				case 35:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement75Le, lsCurve24);
					break;
				case 40:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement80Le, lsCurve24);
					break;
				case 45:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement85Le, lsCurve24);
					break;
				case 50:
					this.rule.SetCurve(CurveId.LoudnessScalingMeasurement90Le, lsCurve24);
					break;
			}
		}

		/// <summary>
		/// Copies the values of r24Values into a new array sized by Count(), in the dictionary's
		/// enumeration order.
		/// </summary>
		private static int[] AddFrequencyToArray()
		{
			int[] r24Frequencies = new int[CurveType.CurveTypes.r24Values.Count()];
			int i = 0;
			foreach (KeyValuePair<CurveType.CurveTypes.R24, int> pair in CurveType.CurveTypes.r24Values)
			{
				r24Frequencies[i] = pair.Value;
				i++;
			}
			return r24Frequencies;
		}

		/// <summary>
		/// Gets the bandwidth from given <see cref="RecordEntry"/> based on <c>signal type</c> property.
		/// </summary>
		/// <param name="record">The record.</param>
		/// <returns></returns>
		private CustomBandWidth GetBandwidth(RecordEntry record)
		{
			// Narrowband is the starting value, so the HAT cases and any unlisted signal type give
			// the same result. Only the listed CAT, NAT and RIOT types give Broadband.
			CustomBandWidth bandWidth = CustomBandWidth.Narrowband;
			switch (record.SignalType)
			{
				case SignalType.CAT1_10:
				case SignalType.CAT2_20:
				case SignalType.NAT1_10:
				case SignalType.NAT2_20:
				case SignalType.RIOT1_20:
				case SignalType.RIOT2_20:
				case SignalType.RIOT3_20:
				case SignalType.RIOT4_20:
					bandWidth = CustomBandWidth.Broadband;
					break;
				case SignalType.HAT1_20:
				case SignalType.HAT2_20:
				case SignalType.HAT3_20:
					bandWidth = CustomBandWidth.Narrowband;
					break;
				default:
					break;
			}
			return bandWidth;
		}

		/// <summary>
		/// Gets the signal levels from Curve.
		/// </summary>
		/// <param name="signalSpectrum">The signal spectrum.</param>
		/// <param name="record">The record.</param>
		/// <returns></returns>
		private int[] GetSignalLevels(Curve signalSpectrum, RecordEntry record)
		{
			// Returns 21 levels indexed by each R21 member's integer value, so those values must
			// lie in 0 to 20. Each level is read at the R161 point that FrequencytoR161 gives for
			// the R21 frequency.
			int[] signalLevels = new int[21];
			foreach (CurveType.CurveTypes.R21 i in Enum.GetValues(typeof(CurveType.CurveTypes.R21)))
			{
				CurveType.CurveTypes.R161 frr = CurveType.CurveTypes.FrequencytoR161(CurveType.CurveTypes.R21toFrequency(i));
				// Without a signal spectrum, the level is recovered from the record as stored Rear
				// minus stored PredictedTarget, and is undefined if either point is undefined.
				// This path needs a non-null record, and both curves are cloned again on every one
				// of the 21 iterations.
				if (signalSpectrum != null)
				{
					signalLevels[(int)i] = signalSpectrum.cB[frr];
				}
				else
				{
					Curve rearCurve = record.Measurement[StorageCurveType.Rear].Clone();
					Curve reagCurve = record.Measurement[StorageCurveType.PredictedTarget].Clone();
					signalLevels[(int)i] = rearCurve.cB[frr] != OdsConst.undefined
												&& reagCurve.cB[frr] != OdsConst.undefined
						? rearCurve.cB[frr] - reagCurve.cB[frr]
						: OdsConst.undefined;
				}
			}
			return signalLevels;
		}

		/// <summary>
		/// Writes the fitting details.
		/// </summary>
		/// <param name="rule">The rule.</param>
		/// <param name="fittingDetails">The fitting details.</param>
		private void WriteFittingDetails(IExternalTargetRule rule, FittingDetailsSettings fittingDetails)
		{
			//1: Write Custom RuleProperties (FittingDetails) to spreadsheet
			rule.AgeInMonths = DateTime.Now.Month - fittingDetails.CustomBirthDate.Month
								+ 12 * (DateTime.Now.Year - fittingDetails.CustomBirthDate.Year);
			rule.ClientType = Converter.Convert(fittingDetails.CustomClientType);
			rule.Gender = Converter.Convert(fittingDetails.ClientGender);
			rule.FittingMode = Converter.Convert(fittingDetails.FittingMode);
			rule.H_I_Type = Converter.Convert(fittingDetails.CustomHearingAidType);
			rule.Venting = Converter.Convert(fittingDetails.CustomVentingType);
			// BinauralAmplification is true only for Aurality.Binaural. NoOfChannels and
			// UseBoneConduction are passed through without conversion.
			rule.BinauralAmplification = (fittingDetails.CustomAmplification == Aurality.Binaural);
			rule.H_I_ProgramType = Converter.Convert(fittingDetails.CustomProgramType);
			rule.NoOfChannels = fittingDetails.CustomNumberOfChannels;
			rule.CompressionType = Converter.Convert(fittingDetails.CustomCompressionType);
			rule.Transducer = Converter.Convert(fittingDetails.CustomTransducer);
			rule.UseBoneConduction = fittingDetails.CustomUseBoneConduction;
			rule.EarPiece = Converter.Convert(fittingDetails.CustomEarpiece);
			rule.CouplerAdapter = Converter.Convert(fittingDetails.CustomCouplerAdapter);
			rule.ReugOrientation = Converter.Convert(fittingDetails.CustomReugOrientation);
		}

		/// <summary>
		/// Returns null. The adult-equivalent adjustment for this rule happens inside Apply through
		/// ConvertToAdultEquivalentAudiogram.
		/// </summary>
		public override int[] GetAdultEquivalentAudiogram(int[] audiogram, FittingDetailsSettings fittingDetails, Curve reug, Curve recd)
		{
			return null;
		}

		/// <summary>
		/// Stores the data in Record as Curve.
		/// </summary>
		/// <param name="storageCurveType">Type of the storage curve.</param>
		/// <param name="target21_cB">The target21 cB.</param>
		/// <param name="ear">The ear.</param>
		/// <param name="record">The record.</param>
		/// <param name="fittingDetails">The fitting details.</param>
		private void StoreCustomTargetCurves(StorageCurveType storageCurveType,
			Curve target21_cB,
			Ear ear,
			RecordEntry record,
			FittingDetailsSettings fittingDetails)
		{
			// Nothing is stored without a record or for a null or empty curve, so the stored curve
			// keeps its earlier values in those cases.
			if (record == null)
			{
				return;
			}
			if (target21_cB == null)
			{
				return;
			}
			if (target21_cB.cB.IsEmpty)
			{
				return;
			}
			// The stored curve is reset to OdsConst.undefined first. The R21 values are cast into
			// it only when its resolution is R161, so points the cast does not set stay undefined.
			ClearArray(record.Measurement[storageCurveType].cB.FftPoints);
			if (record.Measurement[storageCurveType].Resolution == CurveType.CurveTypes.Resolution.R161)
			{
				CurveHelpers.CastR21CurveToR161Curve(target21_cB.cB.FftPoints, record.Measurement[storageCurveType].cB.FftPoints);
			}
			// In open-fit mode the stored points are converted from the E_C_AC_01_Simulator
			// coupler to the fitting's coupler type. Only cB.Length points are copied back from
			// the returned array.
			if (fittingDetails.FittingMode == Types.FittingMode.OpenFit)
			{
				int[] convertedPoints =
					TccEarSimulatorConversion.ConvertBetweenCouplerTypes(
						record.Measurement[storageCurveType].cB.FftPoints,
						TCouplerType.E_C_AC_01_Simulator,
						fittingDetails.CouplerType);
				for (int i = 0; i < record.Measurement[storageCurveType].cB.Length; i++)
				{
					record.Measurement[storageCurveType].cB.FftPoints[i] = convertedPoints[i];
				}
			}
			// Public fitting details are filled only when the stored curve ended up non-empty. The
			// cast requires record.FittingDetails to be a FittingDetailsCustom, as Apply sets it
			// when a record is passed.
			if (!record.Measurement[storageCurveType].cB.IsEmpty)
			{
				record.FittingDetailsPublic.ManufCode = TManufCode.mfc_GNJaltatec;
				record.FittingDetailsPublic.DevTypeCode = 4;
				record.FittingDetailsPublic.CouplerType = fittingDetails.CouplerType;

				record.FittingDetailsPublic.RuleName = fittingDetails.TargetRule.Name;
				record.FittingDetailsPublic.FittingRule = TFittingRule.fr_Custom;

				record.FittingDetailsPublic.HIType = FromDslHearingAidTypeToTHIType(fittingDetails.CustomHearingAidType);
				record.FittingDetailsPublic.VentDiam = FromDslVentingTypeToVentDiam(fittingDetails.CustomVentingType);
				((FittingDetailsCustom)record.FittingDetails).CustomVersionNumber = (Libraries.GenericXmlSerializer.SerializableVersion)this.rule.RuleProperties.TargetRuleVersion;
			}
		}
		/// <summary>
		/// ITC shares hi_ITE with ITE. Any other unlisted hearing-aid type throws ArgumentException
		/// while storing a non-empty curve.
		/// </summary>
		private static THIType FromDslHearingAidTypeToTHIType(CustomHearingAidType hearingAidType)
		{
			switch (hearingAidType)
			{
				case CustomHearingAidType.CIC:
					return THIType.hi_CIC;
				case CustomHearingAidType.BTE:
					return THIType.hi_BTE;
				case CustomHearingAidType.ITE:
					return THIType.hi_ITE;
				case CustomHearingAidType.ITC:
					return THIType.hi_ITE;
				case CustomHearingAidType.ITR:
					return THIType.hi_RIE;
				case CustomHearingAidType.IDO:
					return THIType.hi_IDO;
				default:
					throw new ArgumentException("hearingAidType not supported. hearingAidType=" + hearingAidType);
			}
		}
		/// <summary>
		/// Maps venting to fixed diameters, and Undefined passes through as OdsConst.undefined.
		/// Unlisted values throw ArgumentException.
		/// </summary>
		private short FromDslVentingTypeToVentDiam(CustomVentingType ventingType)
		{
			switch (ventingType)
			{
				case CustomVentingType.Closed:
					return 10;
				case CustomVentingType.Medium:
					return 20;
				case CustomVentingType.Open:
					return 35;
				case CustomVentingType.NotApplicable:
					return 0;
				case CustomVentingType.Undefined:
					return OdsConst.undefined;
				default:
					throw new ArgumentException("DslVentingType is not supported. ventingType=" + ventingType);
			}
		}

		/// <summary>
		/// Marks every point undefined so values from an earlier store cannot remain in the curve.
		/// </summary>
		private static void ClearArray(int[] inputArray)
		{
			for (int i = 0; i < inputArray.Length; i++)
			{
				inputArray[i] = OdsConst.undefined;
			}
		}

		/// <summary>
		/// Same reset for double arrays.
		/// </summary>
		private static void ClearArray(double[] inputArray)
		{
			for (int i = 0; i < inputArray.Length; i++)
			{
				inputArray[i] = OdsConst.undefined;
			}
		}

		/// <summary>
		/// Uses whatever rule the most recent Apply selected. It writes the fitting details,
		/// recalculates and reads back the REUG curve, so this.rule must already be non-null.
		/// </summary>
		public override Curve GetPredictedReug(FittingDetailsSettings fittingDetails)
		{
			this.WriteFittingDetails(this.rule, fittingDetails);
			this.rule.Calculate();
			return Converter.Convert(this.rule.GetCurve(CurveId.Reug), this.rule.RuleProperties.UndefinedValue, true);
		}

		/// <summary>
		/// Converts to remtargetruletype.
		/// </summary>
		/// <param name="targetRuleType">Type of the target rule.</param>
		/// <returns></returns>
		internal static Plugin.Rem.DataTypes.TargetRuleType ConvertToRemTargetRuleType(ExternalTargetRule.TargetRuleType targetRuleType)
		{
			// Only Custom rules are translated, keeping their name. Any other rule gives null.
			if (targetRuleType.Rule == ExternalTargetRule.TargetRule.Custom)
			{
				return new Plugin.Rem.DataTypes.TargetRuleType(Plugin.Rem.DataTypes.TargetRule.Custom, targetRuleType.Name);
			}
			return null;
		}

		/// <summary>
		/// Same sequence as GetPredictedReug, but reads the RECD curve. recdPurpose does not affect
		/// the result.
		/// </summary>
		public override Curve GetPredictedRecd(FittingDetailsSettings fittingDetails, RecdPurpose recdPurpose)
		{
			this.WriteFittingDetails(this.rule, fittingDetails);
			this.rule.Calculate();
			return Converter.Convert(this.rule.GetCurve(CurveId.Recd), this.rule.RuleProperties.UndefinedValue, true);
		}

		/// <summary>
		/// Gets the selected MLE curve calculation from target rule
		/// </summary>
		/// <param name="fittingDetails">The fitting details</param>
		/// <returns>Calculated MLE curve</returns>
		public override Curve GetMle(FittingDetailsSettings fittingDetails)
		{
			// Returns null, consistent with CanPredictMle always reporting false.
			return null;
		}

		/// <summary>
		/// Indicates whether the actual rule is able to predict REUG. 
		/// <c>True</c> if actual rule is able to predict REUG; 
		/// <c>False</c> if actual rule is not able to predict REUG; 
		/// <c>null</c> if not available due to error that happens in capabilities plugin.
		/// </summary>
		public bool? CanPredictReug => currentCapabilities.HasValue ? (bool?)currentCapabilities.Value.CanPredictReug : null;
		/// <summary>
		/// Indicates whether the actual rule is able to predict RECD. 
		/// <c>True</c> if actual rule is able to predict RECD; 
		/// <c>False</c> if actual rule is not able to predict RECD; 
		/// <c>null</c> if not available due to error that happens in capabilities plugin.
		/// </summary>
		public bool? CanPredictRecdh => currentCapabilities.HasValue ? (bool?)currentCapabilities.Value.CanPredictRecdh : null;
		/// <summary>
		/// RECDT and MLE prediction are fixed to false regardless of the cached capabilities,
		/// matching what GetCapabilities writes.
		/// </summary>
		public bool? CanPredictRecdt => false;
		public bool? CanPredictMle => false;
		/// <summary>
		/// Indicates whether the actual rule is able to predict target with speech or noise as a stimulus. 
		/// <c>True</c> if actual rule is able to predict target with speech or noise as a stimulus; 
		/// <c>False</c> if actual rule is able to predict target only with puretone as a stimulus; 
		/// <c>null</c> if not available due to error that happens in capabilities plugin.
		/// </summary>
		public bool? SupportsVocalEffort => currentCapabilities.HasValue ? (bool?)currentCapabilities.Value.SupportsVocalEffort : null;
		/// <summary>
		/// Indicates whether the actual rule is available. 
		/// <c>True</c> if actual target rule plugin is available; 
		/// <c>False</c> if actual target rule plugin is not available; 
		/// <c>null</c> if not available due to error that happens in capabilities plugin.
		/// </summary>
		public bool? IsAvailable => currentCapabilities.HasValue ? (bool?)currentCapabilities.Value.IsAvailable : null;
		/// <summary>
		/// Like the other capability members, this reads the static cache filled by GetCapabilities
		/// and is null until that method has run.
		/// </summary>
		public Libraries.GenericXmlSerializer.SerializableVersion GetTargetVersionNumber => currentCapabilities.HasValue ? currentCapabilities.Value.TargetVersion : null;
		public override string GetName()
		{
			return currentCapabilities.HasValue ? currentCapabilities.Value.TargetName : null;
		}
		/// <summary>
		/// Refreshes the shared data through ReadDataFromCustomTargetRule. It reports capabilities
		/// only when the properties list is non-empty and this instance has ruleProperties;
		/// otherwise the default struct with IsAvailable false is returned. Either result
		/// overwrites the static cache used by all instances.
		/// </summary>
		public override TargetRulesCapability GetCapabilities()
		{
			TargetRulesCapability remTargetRuleCapability = default(TargetRulesCapability);
			CustomHelpers.ReadDataFromCustomTargetRule();
			if (CustomHelpers.GetPropertiesList() != null
				&& CustomHelpers.GetPropertiesList().Count > 0
				&& this.ruleProperties != null)
			{
				remTargetRuleCapability.IsAvailable = true;
				remTargetRuleCapability.TargetVersion = (Libraries.GenericXmlSerializer.SerializableVersion)this.ruleProperties.TargetRuleVersion;
				remTargetRuleCapability.TargetName = this.ruleProperties.Name;
				remTargetRuleCapability.CanPredictReug = this.ruleProperties.CanPredictReug;
				remTargetRuleCapability.CanPredictRecdh = this.ruleProperties.CanPredictRecdh;
				remTargetRuleCapability.CanPredictRecdt = false;
				remTargetRuleCapability.CanPredictMle = false;
				remTargetRuleCapability.SupportsVocalEffort = this.ruleProperties.SupportsSignalSpectrum;
			}
			currentCapabilities = remTargetRuleCapability;
			return remTargetRuleCapability;
		}
		/// <summary>
		/// Stores the properties and, when they are non-null, selects them on the rule. The rule
		/// must already be an ExcelTargetRule: another type makes the cast throw
		/// InvalidCastException, and a null rule makes the call throw NullReferenceException.
		/// Passing null clears ruleProperties, which makes Apply return early.
		/// </summary>
		public void SetRuleProperties(RuleProperties prop)
		{
			this.ruleProperties = prop;

			if (prop != null)
			{
				ExcelTargetRule.ExcelTargetRule excel = (ExcelTargetRule.ExcelTargetRule)this.rule;
				excel.SelectTargetRule((ExcelTargetRule.ExcelRuleProperties)prop);
			}
		}

		/// <summary>
		/// Only rules implementing ITestExternalTargetRule persist their state; for any other rule
		/// this does nothing.
		/// </summary>
		public override void DebugSaveState()
		{
			if (this.rule != null)
			{
				if (this.rule is ITestExternalTargetRule)
				{
					((ITestExternalTargetRule)this.rule).PersistRuleState(null);
				}
			}
		}

		/// <summary>
		/// Indexes the shared properties list by the selected rule without checks, so the list must
		/// already hold an entry at the selected index.
		/// </summary>
		public int GetRuleUndefValue()
		{
			return CustomHelpers.GetPropertiesList()[CustomHelpers.GetSelectedTargetRule()].UndefinedValue;
		}

		/// <summary>
		/// Same indexing as GetRuleUndefValue, returning the rule name instead.
		/// </summary>
		public string GetRuleName()
		{
			return CustomHelpers.GetPropertiesList()[CustomHelpers.GetSelectedTargetRule()].Name;
		}

		/// <summary>
		/// Disposes the rule only when it implements IDisposable. The field keeps the reference
		/// afterwards.
		/// </summary>
		public override void Dispose()
		{
			if (this.rule != null)
			{
				var disposableRule = this.rule as IDisposable;

				if (disposableRule != null)
				{
					disposableRule.Dispose();
				}
			}
		}
		#endregion
	}
}
