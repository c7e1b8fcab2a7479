using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.OtoFlex
{
    /// <summary>
    /// Turns the signal type of a reflex record read from the device into the module's signal type.
    /// </summary>
    internal static class EnumConverter
    {
        /// <summary>
        /// The tone codes name their frequency; any other code is taken from the record's integer
        /// frequency field, and a frequency with no signal type of its own is Unknown.
        /// </summary>
        public static ReflexSignalType Convert(TSignalType signalType, int frequency)
        {
            switch (signalType)
            {
                case TSignalType.None:
                    return ReflexSignalType.None;
                case TSignalType.PureTone500Hz:
                    return ReflexSignalType.Freq500Hz;
                case TSignalType.PureTone1000Hz:
                    return ReflexSignalType.Freq1kHz;
                case TSignalType.PureTone2000Hz:
                    return ReflexSignalType.Freq2kHz;
                case TSignalType.PureTone4000Hz:
                    return ReflexSignalType.Freq4kHz;
            }

            switch (frequency)
            {
                case 250:
                    return ReflexSignalType.Freq250Hz;
                case 500:
                    return ReflexSignalType.Freq500Hz;
                case 1000:
                    return ReflexSignalType.Freq1kHz;
                case 2000:
                    return ReflexSignalType.Freq2kHz;
                case 3000:
                    return ReflexSignalType.Freq3kHz;
                case 4000:
                    return ReflexSignalType.Freq4kHz;
                case 6000:
                    return ReflexSignalType.Freq6kHz;
                default:
                    return ReflexSignalType.Unknown;
            }
        }
    }
}
