/*
 * Starts an automatic measurement sequence by sending one SEQUENCE command that carries
 * tympanometry, reflex screening, reflex threshold and reflex decay settings in a single fixed
 * token order, acknowledged through ACKSEQUENCE.
 */
using System;

using NorsaVel.Devices.ZodiacRaw.Commands;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region SEQUENCE_Command

	internal class SEQUENCE_Command : ArgsReplyCommand
	{
		/// <summary>
		/// The 45 parameters become 46 tokens with the name, and the token order follows the
		/// parameter order: tympanometry and screening first, then the threshold search with seven
		/// frequencies, then decay. Reordering the parameters therefore reorders the tokens. String
		/// flags are passed as given, so callers must supply firmware text. Doubles use the current
		/// culture, but thresholdScreeningCriterion and thresholdCriterion have commas replaced by
		/// dots, so 0,5 under a comma culture goes out as 0.5.
		/// </summary>
		public SEQUENCE_Command(
			int ptFrequency_Hz,
			int doTymp,
			double startPressure_daPa,
			double stopPressure_daPa,
			int pumpspeed,
			int stopCriterion,
			int doReflexScreening,
			int maxNumberOfPresentations,
			double thresholdScreeningCriterion,
			double startLevel500Hz,
			double startLevel1000Hz,
			double startLevel2000Hz,
			double startLevel4000Hz,
			double startLevelNoise,

			string doReflexThresholdIpsi,
			string doReflexThresholdContra,
			double thresholdCriterion,
			int thresholdVerification,
			int preTimeThreshold_ms,
			int stimTimeThreshold_ms,
			int postTimeThreshold_ms,
			double targetPressureOffsetThreshold,
			int pauseTimeThreshold_ms,
			int startLevel_dBHL,
			int maxLevel_dBHL,
			int thresholdStartLevel_dBHL,
			int thresholdMaxLevel_dBHL,
			int thresholdSearchFrequency_01,
			int thresholdSearchFrequency_02,
			int thresholdSearchFrequency_03,
			int thresholdSearchFrequency_04,
			int thresholdSearchFrequency_05,
			int thresholdSearchFrequency_06,
			int thresholdSearchFrequency_07,

			string doDecayIpsi,
			string doDecayContra,
			string doDecay500Hz,
			string doDecay1000Hz,
			int preTimeDecay_ms,
			int stimTimDecay_ms,
			int postTimeDecay_ms,
			double targetPressureOffsetDecay,
			int stimulusLevel_dBHL,
			int stimulusLevelOffset,
			int pauseTimeDecay_ms)
			:
				base(new System.Collections.Generic.List<string>
				{
					"SEQUENCE", ptFrequency_Hz.ToString(),doTymp.ToString(),startPressure_daPa.ToString(),stopPressure_daPa.ToString(),pumpspeed.ToString(),stopCriterion.ToString(),
						doReflexScreening.ToString(),maxNumberOfPresentations.ToString(),thresholdScreeningCriterion.ToString().Replace(',', '.'),startLevel500Hz.ToString(),
						startLevel1000Hz.ToString(),startLevel2000Hz.ToString(),startLevel4000Hz.ToString(),startLevelNoise.ToString(),
						doReflexThresholdIpsi,doReflexThresholdContra.ToString(),thresholdCriterion.ToString().Replace(',', '.'),thresholdVerification.ToString(),preTimeThreshold_ms.ToString(),
					stimTimeThreshold_ms.ToString(),postTimeThreshold_ms.ToString(),targetPressureOffsetThreshold.ToString(),pauseTimeThreshold_ms.ToString(),startLevel_dBHL.ToString(),
					maxLevel_dBHL.ToString(),thresholdStartLevel_dBHL.ToString(),thresholdMaxLevel_dBHL.ToString(),thresholdSearchFrequency_01.ToString(),
					thresholdSearchFrequency_02.ToString(),thresholdSearchFrequency_03.ToString(),thresholdSearchFrequency_04.ToString(),thresholdSearchFrequency_05.ToString(),
					thresholdSearchFrequency_06.ToString(),thresholdSearchFrequency_07.ToString(),
					doDecayIpsi.ToString(),doDecayContra.ToString(),doDecay500Hz.ToString(),doDecay1000Hz.ToString(),preTimeDecay_ms.ToString(),stimTimDecay_ms.ToString(),
					postTimeDecay_ms.ToString(),targetPressureOffsetDecay.ToString(),stimulusLevel_dBHL.ToString(),stimulusLevelOffset.ToString(),pauseTimeDecay_ms.ToString(),
				}, "ACKSEQUENCE", 1, 2000)
		{}

	}

	#endregion
}
