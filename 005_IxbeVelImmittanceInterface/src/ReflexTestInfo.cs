/*
 * Groups the parameters of one reflex test into an immutable struct exposed through read-only
 * properties: the IsRed flag, probe tone frequency, stimulus type, ipsi or contra side, and reflex
 * type.
 */
namespace IxbeVel.Immittance.Interface
{
    public struct ReflexTestInfo
    {
        private readonly int _probeToneFrequency;
        private readonly ReflexSignalType _stimulusType;
        private readonly bool _isIpsi;
        private readonly ReflexType _reflexType;
        private readonly bool _isRed;

        /// <summary>
        /// The call to this() zero-initialises every field first, and the assignments below then
        /// overwrite all of them.
        /// </summary>
        public ReflexTestInfo(bool isRed, int probeToneFrequency, ReflexSignalType stimulusType, bool isIpsi, ReflexType reflexType)
            : this()
        {
            _isRed = isRed;
            _probeToneFrequency = probeToneFrequency;
            _stimulusType = stimulusType;
            _isIpsi = isIpsi;
            _reflexType = reflexType;
        }

        public int ProbeToneFrequency => _probeToneFrequency;

        public ReflexSignalType StimulusType => _stimulusType;

        public bool IsIpsi => _isIpsi;

        public ReflexType ReflexType => _reflexType;

        public bool IsRed => _isRed;
    }
}
