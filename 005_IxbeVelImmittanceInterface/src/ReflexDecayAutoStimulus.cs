/*
 * Turns two settable frequency flags into the list of reflex signal types they select.
 */
using System.Collections.Generic;

namespace IxbeVel.Immittance.Interface
{
    public sealed class ReflexDecayAutoStimulus
    {
        public bool AutoStimulus500Hz { get; set; }

        public bool AutoStimulus1000Hz { get; set; }

        /// <summary>
        /// Builds a new list on every read, 500 Hz before 1 kHz, and empty when both flags are
        /// false. Changing the returned list does not change the flags.
        /// </summary>
        public List<ReflexSignalType> SignalTypes
        {
            get
            {
                var signalTypes = new List<ReflexSignalType>();
                if (AutoStimulus500Hz)
                {
                    signalTypes.Add(ReflexSignalType.Freq500Hz);
                }
                if (AutoStimulus1000Hz)
                {
                    signalTypes.Add(ReflexSignalType.Freq1kHz);
                }
                return signalTypes;
            }
        }
    }
}
