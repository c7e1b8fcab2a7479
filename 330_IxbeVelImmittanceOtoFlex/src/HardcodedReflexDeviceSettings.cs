/*
 * Supplies fixed reflex measurement settings for the screening, threshold and decay reflex types
 * through IReflexDeviceSettings. CreateNew picks one of three factories by type; each factory
 * fills the private fields through an object initializer, and the read-only properties expose
 * them. The manual-measurement flag is static, so it belongs to the class rather than to an
 * instance: the latest CreateNew call sets it for every existing instance, and TypedClone,
 * GetNumberOfStimulusLevels and UseManualSettings all read that shared value. ToReflexMeasCond
 * copies the settings into a ReflexMeasCond for a single measurement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.OtoFlex
{
	[ExcludeFromCodeCoverage]
	internal sealed class HardcodedReflexDeviceSettings : IReflexDeviceSettings
	{
		private Ear _ear;
		private int _probeToneFrequency;
		private ReflexType _reflexType;
		private double _preTime;
		private double _stimTime;
		private double _postTime;
		private double _pauseTime;
		private ReflexSignalType[] _signalTypes;

		private StimulusOutput _deviceStimulusOutputs;
		private double _thresholdStimulusStartLevel;
		private double _thresholdStimulusStartLevelNoise;
		private double _thresholdStimulusMaxLevel;
		private double _manualDecayStimulusLevel;
		private double _stimulusIncrementLevel;
		private double _reflexCriterion;
		private ThresholdVerification _deviceThresholdVerification;
		private bool _useThresholdContraPulsing;
		private static bool _isManualMeasurement;

		internal static HardcodedReflexDeviceSettings CreateNew(ReflexType reflexType, bool isManualMeasurement)
		{
			// Assigned before the switch, so even a call that throws for an unsupported type has
			// already changed the shared flag.
			_isManualMeasurement = isManualMeasurement;
			switch (reflexType)
			{
				case ReflexType.Screening:
					return CreateNewScreening();
				case ReflexType.Threshold:
					return CreateNewThreshold();
				case ReflexType.Decay:
					return CreateNewDecay();
				// Any other ReflexType, such as Monitoring, has no hardcoded settings and throws.
				default:
					throw new ArgumentOutOfRangeException("Unknown ReflexType: " + reflexType);
			}
		}

		/// <summary>
		/// Screening leaves the three threshold levels and the decay level at their default of 0,
		/// which ToReflexMeasCond then passes on as the start and max levels.
		/// </summary>
		private static HardcodedReflexDeviceSettings CreateNewScreening()
		{
			return new HardcodedReflexDeviceSettings
			{
				_ear = Ear.RightEar,
				_preTime = 0.4,
				_stimTime = 1.3,
				_postTime = 0.5,
				_pauseTime = 0.3,
				_probeToneFrequency = 226,
				_signalTypes = new[] { ReflexSignalType.Ipsilateral },
				_deviceStimulusOutputs = StimulusOutput.Prim1,
				_stimulusIncrementLevel = 10,
				_reflexCriterion = 0.02,
				_reflexType = ReflexType.Screening,
				_deviceThresholdVerification = ThresholdVerification.PulsedFullOnWhenNoReflex,
				_useThresholdContraPulsing = false
			};
		}

		/// <summary>
		/// Only this factory sets the threshold start, noise start and maximum levels, which
		/// ToReflexMeasCond and GetNumberOfStimulusLevels read.
		/// </summary>
		private static HardcodedReflexDeviceSettings CreateNewThreshold()
		{
			return new HardcodedReflexDeviceSettings
			{
				_ear = Ear.RightEar,
				_preTime = 0.2,
				_stimTime = 1.3,
				_postTime = 0.5,
				_pauseTime = 0.3,
				_probeToneFrequency = 226,
				_signalTypes = new[] { ReflexSignalType.Ipsilateral },
				_deviceStimulusOutputs = StimulusOutput.Prim1,
				_thresholdStimulusStartLevel = 95,
				_thresholdStimulusStartLevelNoise = 65,
				_thresholdStimulusMaxLevel = 95,
				_stimulusIncrementLevel = 10,
				_reflexCriterion = 0.02,
				_reflexType = ReflexType.Threshold,
				_deviceThresholdVerification = ThresholdVerification.PulsedFullOnWhenNoReflex,
				_useThresholdContraPulsing = false
			};
		}

		/// <summary>
		/// Decay uses a much longer stimulus and pause than the other two types and is the only one
		/// that sets the manual decay level; its threshold levels stay at 0.
		/// </summary>
		private static HardcodedReflexDeviceSettings CreateNewDecay()
		{
			return new HardcodedReflexDeviceSettings
			{
				_ear = Ear.RightEar,
				_preTime = 0.3,
				_stimTime = 10,
				_postTime = 1.7,
				_pauseTime = 5,
				_probeToneFrequency = 226,
				_signalTypes = new[] { ReflexSignalType.Ipsilateral },
				_deviceStimulusOutputs = StimulusOutput.Prim1,
				_stimulusIncrementLevel = 10,
				_reflexCriterion = 0.02,
				_reflexType = ReflexType.Decay,
				_manualDecayStimulusLevel = 95, // This stimulus level is always used in decay (ignored)
				_deviceThresholdVerification = ThresholdVerification.PulsedFullOnWhenNoReflex,
				_useThresholdContraPulsing = false
			};
		}

		/// <summary>
		/// Private so that instances are only created through CreateNew and its factories.
		/// </summary>
		private HardcodedReflexDeviceSettings()
		{
		}

		public Ear Ear
		{
			get { return _ear; }
		}

		public int ProbeToneFrequency
		{
			get { return _probeToneFrequency; }
		}

		public ReflexType ReflexType
		{
			get { return _reflexType; }
		}

		public double PreTime
		{
			get { return _preTime; }
		}

		public double StimTime
		{
			get { return _stimTime; }
		}

		public double PostTime
		{
			get { return _postTime; }
		}

		public double PauseTime
		{
			get { return _pauseTime; }
		}

		public ReflexSignalType[] SignalTypes
		{
			get { return _signalTypes; }
		}

		/// <summary>
		/// A new one-element array is built on each read, so changing it does not alter the single
		/// stored output.
		/// </summary>
		public StimulusOutput[] DeviceStimulusOutputs
		{
			get { return new[] { _deviceStimulusOutputs }; }
		}

		public double ThresholdStimulusStartLevel
		{
			get { return _thresholdStimulusStartLevel; }
		}

		public double ThresholdStimulusStartLevelNoise
		{
			get { return _thresholdStimulusStartLevelNoise; }
		}

		public double ThresholdStimulusMaxLevel
		{
			get { return _thresholdStimulusMaxLevel; }
		}

		public double ManualDecayStimulusLevel
		{
			get { return _manualDecayStimulusLevel; }
		}

		public double StimulusIncrementLevel
		{
			get { return _stimulusIncrementLevel; }
		}

		public double ReflexCriterion
		{
			get { return _reflexCriterion; }
		}

		public ThresholdVerification DeviceThresholdVerification
		{
			get { return _deviceThresholdVerification; }
		}

		public bool UseThresholdContraPulsing
		{
			get { return _useThresholdContraPulsing; }
		}

		/// <summary>
		/// Rebuilds from the hardcoded factory for this ReflexType instead of copying fields, so a
		/// TargetPressure set on this instance is not carried over.
		/// </summary>
		public IReflexDeviceSettings TypedClone()
		{
			return CreateNew(ReflexType, _isManualMeasurement);
		}

		public int GetNumberOfStimulusLevels(double thresholdStimulusStartLevel)
		{
			// Screening and decay always present one stimulus level; only threshold asks
			// NumberUtil for a step count from the given start up to ThresholdStimulusMaxLevel in
			// StimulusIncrementLevel steps.
			if (ReflexType == ReflexType.Screening) { return 1; }
			if (ReflexType == ReflexType.Decay) { return 1; }

			return NumberUtil.GetNumberOfSteps(
				thresholdStimulusStartLevel,
				ThresholdStimulusMaxLevel,
				StimulusIncrementLevel,
				_isManualMeasurement);
		}

		public double GetStimulusLevelForDecay(int numberOfPreviousMeasurements)
		{
			throw new NotImplementedException();
		}

		public Dictionary<ReflexSignalType, double> ReflexScreeningStartLevels
		{
			// A new dictionary is built on each read, so callers can change the returned one
			// without affecting later reads.
			get { return GetReflexScreeningStartLevels(); }
		}

		public int MaxNumberOfScreeningPresentations
		{
			get { return 3; }
		}

		private Dictionary<ReflexSignalType, double> GetReflexScreeningStartLevels()
		{
			var toRet = new Dictionary<ReflexSignalType, double>
			{
				{ ReflexSignalType.Contra, 80 }, // Contra is used for OtoKey
				{ ReflexSignalType.Ipsilateral, 85 }, // Ipsi is used for diagnostic
				{ ReflexSignalType.ContraToneStim, 85 }, // Only Diagnostic 
				{ ReflexSignalType.IpsilateralToneStim, 80 }, // Only Diagnostic
				{ ReflexSignalType.Ipsi1kHz, 60 }
			};

			return toRet;
		}

		public bool UseManualSettings
		{
			get { return _isManualMeasurement; }
		}

		/// <summary>
		/// index selects from DeviceStimulusOutputs, which has one element, so only 0 is valid and
		/// any other value throws IndexOutOfRangeException. For screening and decay, the max and
		/// start levels come through as 0.
		/// </summary>
		public ReflexMeasCond ToReflexMeasCond(int index, double stimulusLevel, ReflexSignalType reflexSignalType)
		{
			var rm = new ReflexMeasCond
			{
				ReflexType = ReflexType,
				ProbeToneFrequency = ProbeToneFrequency,
				PreTime = PreTime,
				StimTime = StimTime,
				PostTime = PostTime,
				StimulusLevel = stimulusLevel,
				StimulusIncrementLevel = StimulusIncrementLevel,
				StimulusType = reflexSignalType,
				StimulusOutput = DeviceStimulusOutputs[index],
				StimulusMaxLevel = ThresholdStimulusMaxLevel,
				StimulusStartLevel = ThresholdStimulusStartLevel
			};
			return rm;
		}

		/// <summary>
		/// Not set by any factory, so it stays at 0 until a caller assigns it.
		/// </summary>
		public double TargetPressure { get; set; }
	}
}
