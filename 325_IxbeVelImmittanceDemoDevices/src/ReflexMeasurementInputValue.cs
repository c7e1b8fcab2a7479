/*
 * Immutable carrier for one reflex stimulus step: a level, a tri-state direction and whether this
 * level ends its combination, all set only through the constructor.
 */
namespace IxbeVel.Immittance.DemoDevices
{
    internal struct ReflexMeasurementInputValue
    {
        /// <summary>
        /// A default instance of the struct has null here, false and 0.
        /// </summary>
        private readonly bool? _turnItUp;
        private readonly bool _isLastLevelOfCombo;
        private readonly double _level;

        internal ReflexMeasurementInputValue(bool? turnItUp, double level, bool isLastLevelOfCombo)
        {
            _turnItUp = turnItUp;
            _level = level;
            _isLastLevelOfCombo = isLastLevelOfCombo;
        }

        internal bool? TurnItUp
        {
            get { return _turnItUp; }
        }

        internal bool IsLastLevelOfCombo
        {
            get { return _isLastLevelOfCombo; }
        }

        internal double Level
        {
            get { return _level; }
        }
    }
}
