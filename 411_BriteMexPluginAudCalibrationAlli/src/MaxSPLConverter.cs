/*
 * Converts between a level in dB re 1 V and the maximum SPL for Alligator audiometers, by choosing
 * a per-audiometer voltage table and applying a fixed 1 dB offset. ASTERA2 uses
 * MaxSPLVoltage_Astera, both Cyrotia models use MaxSPLVoltage_Aurical, and any other audiometer
 * throws ArgumentException. Each pair of methods is an exact inverse: MaxSPL = splre1V − 1 + V and
 * splre1V = MaxSPL + 1 − V. Here V is the table's maximum voltage for the signal, transducer
 * category and, for tone and NBN signals, the frequency.
 */
using System;
using BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal;

namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer
{
    // the calibration data's signal, not the plug-in's
    using Signal = BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal.Signal;

    public static class MaxSPLConverter
    {
        /// <summary>
        /// True only for Bone_B71; every other selection counts as non-bone.
        /// </summary>
        public static bool IsBone(this TransducerSelection transducer) => transducer == TransducerSelection.Bone_B71;

        /// <summary>
        /// Specific to Alligator.
        /// </summary>
        public static double MaxSPL_To_SPLre1V(Audiometers audiometer,
            TransducerCategory transducer,
            Signal signal,
            int frequency,
            double maxspl)
        {
            // Worked example (Cyrotia, non-bone tone at 1000 Hz, V = 13.12): a maxspl of 102.12
            // gives 102.12 + 1 − 13.12 = 90 dB re 1 V. SPLre1V_To_MaxSPL turns 90 back into
            // 102.12.
            switch (audiometer)
            {
                case Audiometers.ASTERA2:
                    return maxspl + 1 - MaxSPLVoltage_Astera.MaxVoltage_dBre1V(signal, frequency, transducer);
                case Audiometers.CYROTIA_GO_X:
                case Audiometers.CYROTIA_PI_X:
                    // Both Cyrotia models share the Aurical voltage tables.
                    return maxspl + 1 - MaxSPLVoltage_Aurical.MaxVoltage_dBre1V(signal, frequency, transducer);
                default:
                    throw new ArgumentException($"MaxSPL_To_SPLre1V({audiometer})");
            }
        }

        /// <summary>
        /// Specific to Alligator.
        /// </summary>
        public static double SPLre1V_To_MaxSPL(Audiometers audiometer,
            TransducerCategory transducer,
            Signal signal,
            int frequency,
            double splre1V)
        {
            // Adds back what MaxSPL_To_SPLre1V subtracts, so the two calls round-trip for the same
            // audiometer, transducer, signal and frequency.
            switch (audiometer)
            {
                case Audiometers.ASTERA2:
                    // Audiometers other than ASTERA2 and the two Cyrotia models throw
                    // ArgumentException.
                    return splre1V - 1 + MaxSPLVoltage_Astera.MaxVoltage_dBre1V(signal, frequency, transducer);
                case Audiometers.CYROTIA_GO_X:
                case Audiometers.CYROTIA_PI_X:
                    return splre1V - 1 + MaxSPLVoltage_Aurical.MaxVoltage_dBre1V(signal, frequency, transducer);
                default:
                    throw new ArgumentException($"SPLre1V_To_MaxSPL({audiometer})");
            }
        }
        /// <summary>
        /// Specific to Alligator.
        /// </summary>
        public static double MaxSPL_To_SPLre1V(Audiometers audiometer,
            TransducerCategory transducer,
            BroadbandSignal signal,
            double maxspl)
        {
            // The broadband overloads take no frequency: V depends only on the signal and the
            // transducer category.
            switch (audiometer)
            {
                case Audiometers.ASTERA2:
                    return maxspl + 1 - MaxSPLVoltage_Astera.MaxVoltage_dBre1V(signal, transducer);
                case Audiometers.CYROTIA_GO_X:
                case Audiometers.CYROTIA_PI_X:
                    return maxspl + 1 - MaxSPLVoltage_Aurical.MaxVoltage_dBre1V(signal, transducer);
                default:
                    throw new ArgumentException($"MaxSPL_To_SPLre1V({audiometer})");
            }
        }

        /// <summary>
        /// Specific to Alligator.
        /// </summary>
        public static double SPLre1V_To_MaxSPL(Audiometers audiometer,
            TransducerCategory transducer,
            BroadbandSignal signal,
            double splre1V)
        {
            switch (audiometer)
            {
                case Audiometers.ASTERA2:
                    return splre1V - 1 + MaxSPLVoltage_Astera.MaxVoltage_dBre1V(signal, transducer);
                case Audiometers.CYROTIA_GO_X:
                case Audiometers.CYROTIA_PI_X:
                    return splre1V - 1 + MaxSPLVoltage_Aurical.MaxVoltage_dBre1V(signal, transducer);
                default:
                    throw new ArgumentException($"SPLre1V_To_MaxSPL({audiometer})");
            }
        }
    }
}
