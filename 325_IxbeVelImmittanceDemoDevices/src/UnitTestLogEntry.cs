/*
 * Immutable value recording one stimulus level with either a reflex result or a paused mark; the
 * debugger display shows the level and the result.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.DemoDevices
{
    [DebuggerDisplay("Level: {StimulusLevel}, ReflexFound: {ReflexFound}")]
    [ExcludeFromCodeCoverage]
    internal struct UnitTestLogEntry
    {
        private readonly bool _reflexFound;
        private readonly bool _paused;
        private readonly double _stimulusLevel;

        /// <summary>
        /// Result entry; Paused is false.
        /// </summary>
        public UnitTestLogEntry(double stimulusLevel, bool reflexFound)
            : this()
        {
            _reflexFound = reflexFound;
            _stimulusLevel = stimulusLevel;
            _paused = false;
        }

        /// <summary>
        /// Paused entry: ReflexFound is always false here, so check Paused before reading
        /// ReflexFound.
        /// </summary>
        public UnitTestLogEntry(double stimulusLevel)
            : this()
        {
            _reflexFound = false;
            _stimulusLevel = stimulusLevel;
            _paused = true;
        }

        public bool ReflexFound { get { return _reflexFound; } }
        public bool Paused { get { return _paused; } }
        public double StimulusLevel { get { return _stimulusLevel; } }
    }
}
