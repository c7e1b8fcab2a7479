/*
 * Simulates a single reflex curve for a demo immittance device and decides what the caller should
 * do next. MakeReflexMeasurement announces the curve to the data sink, sleeps between synthetic
 * samples that it pushes to the demo device, then compares the peak deflection for the stimulus
 * level against a criterion. The static helpers combine that result, the device settings and the
 * threshold state held in the state machine into the returned state, turn-it-up flag and
 * repeat/verify flags. The state machine is checked for stop and pause requests before each sample
 * and again after the pause between curves, so a stop can end a curve early.
 */
using System;
using System.Numerics;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
	internal sealed class BasicReflexMeasurementMaker
	{
		/// <summary>
		/// All collaborators are injected by the constructor; the state machine is both read here
		/// (stop, pause, threshold checks) and written (CurrentCombo, remaining checks).
		/// </summary>
		private readonly ILogger							_logger;
		private readonly DevMeasurementStateMachine			_stateMachine;
		private readonly IReflexDeviceSettings				_reflexDeviceSettings;
		private readonly UnitTestLog						_testLog;
		private readonly IReflexDataSink					_reflexDataSink;
		private readonly DemoDeviceSleeper					_sleeper;
		private readonly DemoDeviceBase						_demoDevice;

		public BasicReflexMeasurementMaker(DemoDeviceBase demoDevice, DevMeasurementStateMachine stateMachine, IReflexDeviceSettings reflexDeviceSettings, IReflexDataSink reflexDataSink, DemoDeviceSleeper sleeper, ILogger logger, UnitTestLog testLog)
		{
			_logger					= logger;
			_stateMachine			= stateMachine;
			_reflexDeviceSettings	= reflexDeviceSettings;
			_testLog				= testLog;
			_reflexDataSink			= reflexDataSink;
			_sleeper				= sleeper;
			_demoDevice				= demoDevice;
		}

		/// <summary>
		/// Runs the whole curve synchronously, so the call blocks for about the curve duration plus
		/// PauseTime. A Stopped result from inside the sample loop always reports no reflex, while
		/// a stop after the pause keeps the evaluated reflexFound.
		/// </summary>
		internal ReflexMeasurementReturnValue MakeReflexMeasurement(Ear ear, ReflexSignalType signalType, StimulusOutput stimulusOutput, ReflexType reflexType, bool isLastCombo, ReflexMeasurementInputValue additionalInfo, bool isSequence)
		{
			string text = string.Format("Basic MakeReflexMeasurement says hello. SignalType = {0}. StimulusOutput = {1}. Level = {2}", (object)signalType, (object)stimulusOutput, (object)additionalInfo.Level);
			_logger.WriteVerbose(text);
			// The combo is recorded before the pause check, so it is set even when the call
			// returns Paused.
			_stateMachine.CurrentCombo = new Tuple<StimulusOutput, ReflexSignalType>(stimulusOutput, signalType);
			if (ShouldWePauseMeasurement(additionalInfo))
			{
				_testLog.AddPausedEntry(additionalInfo.Level);
				// Nothing is sent to the data sink for a paused level, and TurnItUp is handed back
				// unchanged.
				return new ReflexMeasurementReturnValue(MeasurementState.MeasurementPaused, false, additionalInfo.Level, additionalInfo.TurnItUp);
			}
			IReflexMeasCond measCond = GetMeasCond(signalType, stimulusOutput, additionalInfo);
			_reflexDataSink.ReflexCurveStarted(ear, ProbeType.Active, measCond);
			_demoDevice.MeasurementType = ToMeasurementType(reflexType, isSequence);
			double maxDeflection = GetMaxDeflection(additionalInfo.Level);
			// Timing: the PreTime+StimTime+PostTime window is split into 128 samples and the
			// interval is truncated to an integer, e.g. a duration of 4.0 gives (int)(4000/128) =
			// 31. Locator replaces both with 301 samples at interval 100, giving times 0 to 30.
			// Both branches read the settings' ReflexType, not the reflexType argument.
			int sampleCount = 128;
			double duration = (_reflexDeviceSettings.ReflexType != ReflexType.Locator) ? (_reflexDeviceSettings.PreTime + _reflexDeviceSettings.StimTime + _reflexDeviceSettings.PostTime) : 30.0;
			int sampleInterval = (int)(1000.0 * duration / (double)sampleCount);
			if (_reflexDeviceSettings.ReflexType == ReflexType.Locator)
			{
				sampleCount = 301;
				sampleInterval = 100;
			}
			// The value carries over between samples: each generator call receives the previous
			// sample with that sample's noise removed.
			double admittance = 0.0;
			Random random = new Random();
			for (int i = 0; i < sampleCount; i++)
			{
				double time = (double)i * (double)sampleInterval / 1000.0;
				// Noise is uniform in [-0.001, 0.001).
				double noise = 0.002 * (random.NextDouble() - 0.5);
				_sleeper.Sleep(sampleInterval);
				// PossiblyStopReflexMeasurement is evaluated first and, when it returns true, has
				// already notified the device and reset its measurement type; the paused check
				// runs only when no stop was signalled.
				if (PossiblyStopReflexMeasurement(signalType, reflexType) || _stateMachine.ReflexMeasurementState == MeasurementState.MeasurementPaused)
				{
					_demoDevice.ClearReflexValues();
					return new ReflexMeasurementReturnValue(MeasurementState.MeasurementStopped, false, additionalInfo.Level);
				}
				GenerateReflexCurves generateReflexCurves = new GenerateReflexCurves();
				admittance = generateReflexCurves.GetAdmittanceRealPart(reflexType, maxDeflection, admittance, _reflexDeviceSettings.PreTime, _reflexDeviceSettings.StimTime, time, noise);
				// The stored sample is the raw generated value, while the online update gets it
				// with this sample's noise subtracted.
				_demoDevice.AddReflexValue(time, admittance);
				admittance -= noise;
				_demoDevice.UpdateOnlineValues(admittance, signalType);
			}
			_demoDevice.SendRemainingReflexValues(signalType);
			bool reflexFound = WeHaveFoundAReflex(_reflexDeviceSettings, maxDeflection);
			// The remaining-check count is updated before both ThresholdHelper calls so they read
			// the count for this curve.
			_stateMachine.UpdateNumberOfRemainingThresholdChecks(_reflexDeviceSettings);
			bool repeatLevel = ThresholdHelper.ShouldWeRepeatLevel(_reflexDeviceSettings, reflexFound, _stateMachine.NumberOfRemainingThresholdChecks);
			bool verifyNextLevel = ThresholdHelper.ShouldWeVerifyNextLevel(_reflexDeviceSettings, reflexFound, _stateMachine.NumberOfRemainingThresholdChecks);
			bool foundTheInfoWeNeed = WeHaveFoundTheInfoWeNeed(_reflexDeviceSettings, repeatLevel, verifyNextLevel, reflexFound, _stateMachine.MyThresholdFinding);
			bool lastCurveInSequence = IsLastCurveInSequence(_reflexDeviceSettings, isLastCombo, additionalInfo.IsLastLevelOfCombo, foundTheInfoWeNeed, _stateMachine.MyThresholdFinding, reflexFound);
			bool newTurnItUp = GetNewTurnItUp(additionalInfo.TurnItUp, reflexFound);
			// In manual mode the test log never records an automatic find, whatever the
			// deflection.
			bool reflexFoundAutomatically = !_reflexDeviceSettings.UseManualSettings && reflexFound;
			ThresholdStatus thresholdStatus = _reflexDeviceSettings.UseManualSettings ? ThresholdStatus.ManualMode : (reflexFound ? ThresholdStatus.Found : ThresholdStatus.NoValidThreshold);
			// This override uses the reflexType argument and applies in manual mode too, replacing
			// ManualMode.
			if (reflexType == ReflexType.Screening && signalType == ReflexSignalType.Ipsi)
			{
				thresholdStatus = ThresholdStatus.NoIpsiPossibleForDiagnostic;
			}
			_reflexDataSink.ReflexCurveCompleted(maxDeflection, lastCurveInSequence, additionalInfo.IsLastLevelOfCombo, thresholdStatus, Complex.Zero, 8.0);
			_demoDevice.MeasurementType = MeasurementType.Reflex;
			_testLog.AddEntry(additionalInfo.Level, reflexFoundAutomatically);
			if (!lastCurveInSequence)
			{
				// The pause between curves is skipped after the last curve.
				_sleeper.Sleep((int)(_reflexDeviceSettings.PauseTime * 1000.0));
			}
			// This second stop check covers a stop requested during that pause.
			if (PossiblyStopReflexMeasurement(signalType, reflexType))
			{
				return new ReflexMeasurementReturnValue(MeasurementState.MeasurementStopped, reflexFound, additionalInfo.Level);
			}
			// foundTheInfoWeNeed is passed as GetNewState's fast-forward flag.
			MeasurementState newState = GetNewState(_reflexDeviceSettings, lastCurveInSequence, foundTheInfoWeNeed);
			if (newState == MeasurementState.SequenceStepCompleted)
			{
				_demoDevice.SequenceStepCompleted();
			}
			return new ReflexMeasurementReturnValue(newState, reflexFound, additionalInfo.Level, newTurnItUp, repeatLevel, verifyNextLevel);
		}

		/// <summary>
		/// Builds the conditions reported with ReflexCurveStarted by copying the settings and
		/// adding the current level, signal type, output and the computed start and maximum levels.
		/// </summary>
		private IReflexMeasCond GetMeasCond(ReflexSignalType signalType, StimulusOutput stimulusOutput, ReflexMeasurementInputValue additionalInfo)
		{
			double startLevel	= GetStartLevel(signalType);
			double maxLevel		= GetMaxLevel(startLevel);
			return new ReflexMeasCond
			{
				ReflexType				= _reflexDeviceSettings.ReflexType,
				ProbeToneFrequency		= _reflexDeviceSettings.ProbeToneFrequency,
				PreTime					= _reflexDeviceSettings.PreTime,
				StimTime				= _reflexDeviceSettings.StimTime,
				PostTime				= _reflexDeviceSettings.PostTime,
				StimulusLevel			= additionalInfo.Level,
				StimulusIncrementLevel	= _reflexDeviceSettings.StimulusIncrementLevel,
				StimulusType			= signalType,
				StimulusOutput			= stimulusOutput,
				Pressure				= _reflexDeviceSettings.TargetPressure,
				ReflexCriterion			= _reflexDeviceSettings.ReflexCriterion,
				StimulusStartLevel		= startLevel,
				StimulusMaxLevel		= maxLevel
			};
		}

		private double GetStartLevel(ReflexSignalType signalType)
		{
			ReflexType reflexType = _reflexDeviceSettings.ReflexType;
			if (reflexType != ReflexType.Screening)
			{
				return _reflexDeviceSettings.ThresholdStimulusStartLevel;
			}
			// For Screening the start level comes from a per-signal-type table; a signal type
			// missing from it yields 0 because TryGetValue leaves the out value at its default.
			_reflexDeviceSettings.ReflexScreeningStartLevels.TryGetValue(signalType, out double result);
			return result;
		}

		private double GetMaxLevel(double startLevel)
		{
			ReflexType reflexType = _reflexDeviceSettings.ReflexType;
			if (reflexType != ReflexType.Screening)
			{
				return _reflexDeviceSettings.ThresholdStimulusMaxLevel;
			}
			// Screening max is the level of the last allowed presentation, e.g. start 80, 4
			// presentations and increment 5 give 80 + 3*5 = 95.
			return startLevel + (double)(_reflexDeviceSettings.MaxNumberOfScreeningPresentations - 1) * _reflexDeviceSettings.StimulusIncrementLevel;
		}

		private bool ShouldWePauseMeasurement(ReflexMeasurementInputValue additionalInfo)
		{
			// Pauses only automatic Diagnostic runs, only when the level reaches 100 or exceeds
			// the configured maximum, and not once the state machine is in MeasurementResumed, so
			// a resumed run can go past the limit.
			return (additionalInfo.Level >= 100.0 || additionalInfo.Level > _reflexDeviceSettings.ThresholdStimulusMaxLevel) && _stateMachine.ReflexMeasurementState != MeasurementState.MeasurementResumed && _reflexDeviceSettings.ReflexType == ReflexType.Diagnostic && !_reflexDeviceSettings.UseManualSettings;
		}

		private bool PossiblyStopReflexMeasurement(ReflexSignalType signalType, ReflexType reflexType)
		{
			if (!_stateMachine.PossiblyStopReflexMeasurement())
			{
				return false;
			}
			_demoDevice.NotifyAboutReflexStop(signalType);
			_demoDevice.MeasurementType = MeasurementType.Reflex;
            return true;
		}

		/// <summary>
		/// Threshold and Diagnostic share one mapping, split by isSequence; Active and any other
		/// value throw.
		/// </summary>
		private static MeasurementType ToMeasurementType(ReflexType reflexType, bool isSequence)
		{
			switch (reflexType)
			{
				case ReflexType.Screening:
					return MeasurementType.ReflexScreening;
				case ReflexType.Threshold:
				case ReflexType.Diagnostic:
					if (!isSequence)
					{
						return MeasurementType.ReflexDiagnostic;
					}
					return MeasurementType.ReflexSequence;
				case ReflexType.Decay:
					return MeasurementType.Decay;
				case ReflexType.Locator:
					return MeasurementType.ReflexLocator;
				default:
					throw new ArgumentOutOfRangeException($"Type not implemented: {reflexType}");
			}
		}

		private static bool WeHaveFoundAReflex(IReflexDeviceSettings reflexDeviceSettings, double maxDeflection)
		{
			// Only Diagnostic uses the configured criterion; other types use a fixed 0.02.
			// Magnitudes are compared, so the sign does not matter: level 85 gives -0.025, found;
			// level 83 gives -0.015, not found against 0.02.
			double reflexCriterion = (reflexDeviceSettings.ReflexType != ReflexType.Diagnostic) ? (-0.02) : reflexDeviceSettings.ReflexCriterion;
			return Math.Abs(maxDeflection) >= Math.Abs(reflexCriterion);
		}

		internal static bool WeHaveFoundTheInfoWeNeed(IReflexDeviceSettings reflexDeviceSettings, bool repeatLevel, bool verifyNextLevel, bool weHaveFoundAReflex, ReflexThresholdFinding thresholdFinding)
		{
			switch (reflexDeviceSettings.ReflexType)
			{
				case ReflexType.Threshold:
				case ReflexType.Diagnostic:
					// A pending repeat or verification keeps a threshold search going; otherwise
					// it ends once both absence and presence are known, or once absence is known
					// and this curve found a reflex. Screening ends on the first reflex, and the
					// remaining types after every curve.
					if (repeatLevel | verifyNextLevel)
					{
						return false;
					}
					if (thresholdFinding == ReflexThresholdFinding.AbsenceAndPresenceFound)
					{
						return true;
					}
					return thresholdFinding == ReflexThresholdFinding.AbsenceFound && weHaveFoundAReflex;
				case ReflexType.Screening:
					return weHaveFoundAReflex;
				case ReflexType.Decay:
				case ReflexType.Locator:
				case ReflexType.Active:
					return true;
				default:
					throw new ArgumentOutOfRangeException("Unknown Reflex Type: " + reflexDeviceSettings.ReflexType);
			}
		}

		private static bool GetNewTurnItUp(bool? oldTurnItUp, bool weHaveFoundAReflex)
		{
			// Only false can flip: false becomes true when no reflex is found, true stays true,
			// and with no previous value the flag is true exactly when no reflex was found.
			if (oldTurnItUp.HasValue && !oldTurnItUp.Value && !weHaveFoundAReflex)
			{
				return true;
			}
			if (oldTurnItUp.HasValue)
			{
				return oldTurnItUp.Value;
			}
			return !weHaveFoundAReflex;
		}

		internal static bool IsLastCurveInSequence(IReflexDeviceSettings deviceSettings, bool isLastCombo, bool isLastLevelOfCombo, bool weHaveFoundTheInfoWeNeed, ReflexThresholdFinding thresholdFinding, bool reflexFoundAutomatically)
		{
			// Manual mode always ends the sequence after one curve.
			if (deviceSettings.UseManualSettings)
			{
				return true;
			}
			switch (deviceSettings.ReflexType)
			{
				case ReflexType.Screening:
					// Screening without a reflex runs until the last level of the last combo;
					// after a reflex it ends only if this combo is the last.
					if (!weHaveFoundTheInfoWeNeed)
					{
						return isLastCombo & isLastLevelOfCombo;
					}
					return isLastCombo;
				case ReflexType.Threshold:
				case ReflexType.Diagnostic:
					// The last parameter receives reflexFound, which equals the automatic result
					// here because manual mode has already returned. A threshold search also stops
					// at the last level of a combo when absence is known and no reflex appeared.
					if (isLastLevelOfCombo && thresholdFinding == ReflexThresholdFinding.AbsenceFound && !reflexFoundAutomatically)
					{
						return true;
					}
					return weHaveFoundTheInfoWeNeed & isLastCombo;
				case ReflexType.Decay:
					return isLastCombo & isLastLevelOfCombo;
				case ReflexType.Locator:
				case ReflexType.Active:
					return true;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		internal static MeasurementState GetNewState(IReflexDeviceSettings deviceSettings, bool lastCurveInSequence, bool possiblyDoAFastForward)
		{
			ReflexType reflexType = deviceSettings.ReflexType;
			if (reflexType == ReflexType.Screening || reflexType == ReflexType.Diagnostic || reflexType == ReflexType.Threshold)
			{
				// For the search types the last curve completes the step; otherwise a found result
				// waits for the next measurement and anything else continues. The other types
				// ignore the fast-forward flag.
				if (lastCurveInSequence)
				{
					return MeasurementState.SequenceStepCompleted;
				}
				if (!possiblyDoAFastForward)
				{
					return MeasurementState.ContinueMeasurement;
				}
				return MeasurementState.WaitForNextMeasurement;
			}
			if (reflexType == ReflexType.Decay || reflexType == ReflexType.Locator || reflexType == ReflexType.Active)
			{
                if (!lastCurveInSequence)
                {
                    return MeasurementState.ContinueMeasurement;
                }
				return MeasurementState.SequenceStepCompleted;
			}
			throw new ArgumentOutOfRangeException("Uknown ReflexType: " + deviceSettings.ReflexType);
		}

		internal static double GetMaxDeflection(double level)
		{
			// Synthetic peak deflection: 0 up to level 80, then -0.005 per unit above 80, capped
			// at -0.075 from 95 on, e.g. level 90 gives -0.05.
			if (level <= 80.0)
			{
				return 0.0;
			}
			if (level >= 95.0)
			{
				return -0.075;
			}
			return (level - 80.0) * -0.005;
		}
	}
}
