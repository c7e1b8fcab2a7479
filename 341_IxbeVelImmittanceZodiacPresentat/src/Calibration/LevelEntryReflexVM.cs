/*
 * Level entry for a reflex stimulus that records its signal type and the Contra flag.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation;
using EnumUtil = IxbeVel.Immittance.Presentation.EnumUtil;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    internal class LevelEntryReflexVM : LevelEntryVM
    {
        public LevelEntryReflexVM (ReflexSignalType signalType, bool contra)
        {
            SignalType = signalType;
            // The label comes from the shared reflex-signal-type text conversion, so it matches
            // other reflex displays.
            Signal = EnumUtil.ReflexSignalTypeToString(SignalType);
            Contra = contra;
        }

        public bool Contra { get; private set; }
        public ReflexSignalType SignalType { get; private set; }
    }
}
