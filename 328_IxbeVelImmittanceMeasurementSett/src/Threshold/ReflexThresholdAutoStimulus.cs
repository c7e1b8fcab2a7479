/*
 * Holds one on/off flag for each automatic reflex stimulus and turns the flags that are set into
 * an array of signal types. The flags are plain settable properties with no checks, and
 * SignalTypes is worked out from them again on every read.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Threshold
{
    public sealed class ReflexThresholdAutoStimulus : IReflexAutoStimulus
    {
        public bool AutoStimulus500Hz { get; set; }

        public bool AutoStimulus1000Hz { get; set; }

        public bool AutoStimulus2000Hz { get; set; }

        public bool AutoStimulus4000Hz { get; set; }

        public bool AutoStimulusBbn { get; set; }

        public bool AutoStimulusLpn { get; set; }

        public bool AutoStimulusHpn { get; set; }

        /// <summary>
        /// Builds a new array on each read, always in the order 500 Hz, 1 kHz, 2 kHz, 4 kHz, BBN,
        /// LBN, HBN. For example, with AutoStimulus500Hz and AutoStimulus2000Hz set it yields
        /// [Freq500Hz, Freq2kHz], and with no flag set it yields an empty array.
        /// </summary>
        public ReflexSignalType[] SignalTypes
        {
            get
            {
                var signalTypes = new List<ReflexSignalType>();
                if(AutoStimulus500Hz)
                    signalTypes.Add(ReflexSignalType.Freq500Hz);
                if(AutoStimulus1000Hz)
                    signalTypes.Add(ReflexSignalType.Freq1kHz);
                if(AutoStimulus2000Hz)
                    signalTypes.Add(ReflexSignalType.Freq2kHz);
                if(AutoStimulus4000Hz)
                    signalTypes.Add(ReflexSignalType.Freq4kHz);
                if(AutoStimulusBbn)
                    signalTypes.Add(ReflexSignalType.BBN);
                if(AutoStimulusLpn)
                    signalTypes.Add(ReflexSignalType.LBN);
                if(AutoStimulusHpn)
                    signalTypes.Add(ReflexSignalType.HBN);

                return signalTypes.ToArray();
            }
        }
    }
}
