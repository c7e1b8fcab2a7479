/*
 * Carries the outcome of one reflex measurement step: the new state, the level used, an optional
 * TurnItUp flag, and flags to repeat the level or verify the next one. GetNextLevel turns this
 * into the next stimulus level according to the device's reflex type. GetFindingState advances the
 * threshold-search finding from its previous value. The automatic-reflex flag is read only by
 * GetFindingState.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;

namespace IxbeVel.Immittance.DemoDevices
{
    internal struct ReflexMeasurementReturnValue
    {
        private readonly MeasurementState _newState;
        private readonly double _level;
        private readonly bool? _turnItUp;
        private readonly bool _repeatLevel;
        private readonly bool _verifyNextLevel;
        private readonly bool _reflexFoundAutomatically;

        public ReflexMeasurementReturnValue(MeasurementState newState, bool reflexFoundAutomatically, double level, bool? turnItUp = null, bool repeatLevel = false, bool verifyNextLevel = false)
        {
            _newState = newState;
            _level = level;
            _turnItUp = turnItUp;
            _repeatLevel = repeatLevel;
            _verifyNextLevel = verifyNextLevel;
            _reflexFoundAutomatically = reflexFoundAutomatically;
        }

        internal MeasurementState NewState { get { return _newState; } }
        internal double Level { get { return _level; } }
        internal bool? TurnItUp { get { return _turnItUp; } }
        internal bool RepeatLevel { get { return _repeatLevel; } }
        internal bool VerifyNextLevel { get { return _verifyNextLevel; } }

        /// <summary>
        /// The checks run in this order: tone decay keeps the level, threshold-by-presence adds 10,
        /// and no TurnItUp or RepeatLevel keeps the level; otherwise the level moves by
        /// StimulusIncrementLevel. Example: with level 80 and increment 5, TurnItUp false gives 75
        /// and true gives 85.
        /// </summary>
        internal double GetNextLevel(IReflexDeviceSettings reflexDeviceSettings)
        {
            if (reflexDeviceSettings.ReflexType == ReflexType.ToneDecay)
                return Level;
            if (reflexDeviceSettings.ReflexType == ReflexType.ThresholdByPresence)
                return Level + 10;
            if (!TurnItUp.HasValue)
                return Level;
            if (RepeatLevel)
                return Level;
            return !TurnItUp.Value ? Level - reflexDeviceSettings.StimulusIncrementLevel : Level + reflexDeviceSettings.StimulusIncrementLevel;
        }

        /// <summary>
        /// Non-threshold types report NotThreshold. An automatic reflex after AbsenceFound
        /// completes the search, even on a repeated level. Otherwise a repeat, a completed search
        /// or a missing TurnItUp keeps oldState. TurnItUp false maps to OnlyPresenceFound and true
        /// maps to AbsenceFound.
        /// </summary>
        internal ReflexThresholdFinding GetFindingState(IReflexDeviceSettings reflexDeviceSettings, ReflexThresholdFinding oldState)
        {
            if (reflexDeviceSettings.ReflexType != ReflexType.Threshold)
                return ReflexThresholdFinding.NotThreshold;
            if (oldState == ReflexThresholdFinding.AbsenceFound && _reflexFoundAutomatically)
                return ReflexThresholdFinding.AbsenceAndPresenceFound;
            if (RepeatLevel)
                return oldState;
            if (oldState == ReflexThresholdFinding.AbsenceAndPresenceFound)
                return oldState;
            if (!TurnItUp.HasValue)
                return oldState;
            return !TurnItUp.Value ? ReflexThresholdFinding.OnlyPresenceFound : ReflexThresholdFinding.AbsenceFound;
        }
    }
}
