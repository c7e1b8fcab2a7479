/*
 * Turns stored speech measurement values into the test type, ear, transducer column and aiding
 * mode that a speech result row shows. Each converter is a small stateless class with one Convert
 * method. One shared instance of each is kept in a static field. Three of the converters pass
 * their value to WpfEnumUtil.Convert. Only the transducer mapping is worked out here.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// The conversions from stored values to what the speech result rows show: test type, ear,
    /// the AC/SF transducer column and aiding (the enum mappings of WpfEnumUtil).
    /// </summary>
    internal static class SpeechTypeConverters
    {
        /// <summary>
        /// A single shared instance, created once when the class is first used. This is fine
        /// because the converter keeps no state between calls.
        /// </summary>
        internal static readonly TestTypeConverter CnvTestTypes = new TestTypeConverter();

        internal static readonly SideConverter CnvSide = new SideConverter();

        internal static readonly TransducerConverter CnvTransducer = new TransducerConverter();

        internal static readonly AidingConverter CnvAiding = new AidingConverter();

        internal sealed class TestTypeConverter
        {
            public SpeechTestType Convert(SpeechMeasurementType speechMeasurementType)
            {
                return WpfEnumUtil.Convert(speechMeasurementType);
            }
        }

        internal sealed class SideConverter
        {
            public Side Convert(EarStates ear)
            {
                return WpfEnumUtil.Convert(ear);
            }
        }

        /// <summary>Sound field for the sound-field speakers, air conduction for every other transducer.</summary>
        internal sealed class TransducerConverter
        {
            /// <summary>
            /// Any value not named in the switch, including every earphone-type selection, falls to
            /// the default branch and shows as AC. For example, SoundFieldLeft gives SF, and a
            /// selection not listed here gives AC.
            /// </summary>
            public Transducer Convert(TransducerSelection transducer)
            {
                switch (transducer)
                {
                    // Every speaker and free-field selection, including the left and right
                    // sound-field variants and the multi-speaker setup, collapses into the single
                    // SF column.
                    case TransducerSelection.SoundField:
                    case TransducerSelection.NoiseSpeaker:
                    case TransducerSelection.Freefield:
                    case TransducerSelection.SoundFieldLeft:
                    case TransducerSelection.SoundFieldRight:
                    case TransducerSelection.Speaker1:
                    case TransducerSelection.Speaker2:
                    case TransducerSelection.Speaker3:
                    case TransducerSelection.MultiSpeaker:
                        return Transducer.SF;
                    default:
                        return Transducer.AC;
                }
            }
        }

        internal sealed class AidingConverter
        {
            public AidedMode Convert(AidedCondition aidedCondition)
            {
                return WpfEnumUtil.Convert(aidedCondition);
            }
        }
    }
}
