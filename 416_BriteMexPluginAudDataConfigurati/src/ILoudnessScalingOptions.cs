/*
 * Declares the settings contract for the loudness-scaling test: presentation options, per-ear
 * minimum and maximum level tables, transducer, routing and signal choices, and per-ear selection
 * flags for 11 frequencies from 125 Hz to 8000 Hz. GetSelectedFrequencies, UpdateTestFrequency and
 * GetSideToBeMeasured work on those per-ear flags.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;

using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Eleven get-only levels, one per frequency from 125 to 8000 Hz, plus AllLevels as a list.
	/// Four instances are held: minimum and maximum for each ear.
	/// </summary>
	public interface ILoudnessScalingMinMaxLevel
	{
		int Level125 { get; }
		int Level250 { get; }
		int Level500 { get; }
		int Level750 { get; }
		int Level1000 { get; }
		int Level1500 { get; }
		int Level2000 { get; }
		int Level3000 { get; }
		int Level4000 { get; }
		int Level6000 { get; }
		int Level8000 { get; }

		List<int> AllLevels { get; }
	}

	public interface ILoudnessScalingMeasurementSettings : IBaseMeasurementOptions, IBaseOptions, ICloneable
	{
		bool ShuffleFrequencies { get; set; }
		bool ApplyDoublePresentation { get; set; }
		int MeasurementsPerPoint { get; set; }
		int LevelInterval { get; set; }
		LoudnessScalingMethod Method { get; set; }

		bool Familiarization { get; set; }

		int FamiliarizationPresentationCount { get; set; }
		int DoublePresentationTime { get; set; }

		UclLimit MaxUclLimit { get; set; }
		ILoudnessScalingMinMaxLevel MinLevelLeft { get; }
		ILoudnessScalingMinMaxLevel MinLevelRight { get; }
		ILoudnessScalingMinMaxLevel MaxLevelLeft { get; }
		ILoudnessScalingMinMaxLevel MaxLevelRight { get; }

		TransducerSelection Transducer { get; set; }
		TransducerSelection TransducerAurical { get; set; }
		RoutingSelection Routing { get; set; }
		Signal Signal { get; set; }
		LsCategoryCount CategoryCount { get; set; }
		AidedConditionSimple AidedCondition { get; set; }
		LoudnessScalingDuration Duration { get; set; }

		void ToggleFamiliarization();
		void ToggleShuffleFrequencies();
		void ToggleApplyDoublePresentation();

		/// <summary>
		/// DisconnectedFrequency can be set directly or stepped through ChangeDisconnectedFrequency
		/// with an UpDown value.
		/// </summary>
		short DisconnectedFrequency { get; set; }
		void ChangeDisconnectedFrequency(UpDown upDown);

		bool Right125 { get; set; }
		bool Right250 { get; set; }
		bool Right500 { get; set; }
		bool Right750 { get; set; }
		bool Right1000 { get; set; }
		bool Right1500 { get; set; }
		bool Right2000 { get; set; }
		bool Right3000 { get; set; }
		bool Right4000 { get; set; }
		bool Right6000 { get; set; }
		bool Right8000 { get; set; }

		bool Left125 { get; set; }
		bool Left250 { get; set; }
		bool Left500 { get; set; }
		bool Left750 { get; set; }
		bool Left1000 { get; set; }
		bool Left1500 { get; set; }
		bool Left2000 { get; set; }
		bool Left3000 { get; set; }
		bool Left4000 { get; set; }
		bool Left6000 { get; set; }
		bool Left8000 { get; set; }

		/// <summary>
		/// The defaults, 125 and 8000, span all eleven flag frequencies. C# compiles default
		/// argument values into each call site, so a changed default only reaches callers once they
		/// are rebuilt.
		/// </summary>
		List<int> GetSelectedFrequencies(int minFreq = 125, int maxFreq = 8000);
		void UpdateTestFrequency(int frequency, RightLeft side);
		/// <summary>
		/// Nullable, so null is a possible answer besides right or left.
		/// </summary>
		RightLeft? GetSideToBeMeasured();
	}

}
