/*
 * Advances one tone decay result, chosen by the string in Tag, to the next value in a fixed cycle,
 * then submits all six results as one data change. The left and right results at 0.5, 1 and 2 kHz
 * are first copied from the audiogram into a new ToneDecay. One field of that copy is then
 * stepped, and the copy is passed to the service. Repeated runs with the same Tag walk through
 * every result and wrap around.
 */
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Plugin.Aud.Logic;

// ReSharper disable once CheckNamespace
namespace BriteMex.Plugin.Aud.UI {
    class ToneDecayCommand : ServiceCommandEx {
        public ToneDecayCommand(AudService service) : base(service) { }

        public override void Execute() {
            // A new object is built and filled in, so this method does not write to the
            // audiogram's own tone decay fields.
            var ToneDecay = new ToneDecay();
            // Without an audiogram, all six fields keep whatever ToneDecay's constructor sets, and
            // the chosen field is stepped from that value.
            if (service.Audiogram != null) {
                ToneDecay.Left05KHZ = service.Audiogram.ToneDecay.Left05KHZ;
                ToneDecay.Left1KHZ  = service.Audiogram.ToneDecay.Left1KHZ;
                ToneDecay.Left2KHZ  = service.Audiogram.ToneDecay.Left2KHZ;

                ToneDecay.Right05KHZ = service.Audiogram.ToneDecay.Right05KHZ;
                ToneDecay.Right1KHZ  = service.Audiogram.ToneDecay.Right1KHZ;
                ToneDecay.Right2KHZ  = service.Audiogram.ToneDecay.Right2KHZ;
            }

            // Tag is matched by its string form, so it must be non-null. Five keys each pick one
            // field, and any other string falls through to the right 2 kHz branch.
            if (Tag.ToString() == "ToneDecayCommandL05kHz") {
                // Cycle order: Undefined, NotTested, No, Steady, One5dB, Five10dB, Greater10dB,
                // then back to Undefined. For example, a field at Steady becomes One5dB, and a
                // field at Greater10dB wraps to Undefined.
                switch (ToneDecay.Left05KHZ) {
                case ToneDecayResult.Undefined:
                    ToneDecay.Left05KHZ = ToneDecayResult.NotTested;
                    break;
                // Starting from Undefined, six runs end at Greater10dB and a seventh returns to
                // Undefined.
                case ToneDecayResult.NotTested:
                    ToneDecay.Left05KHZ = ToneDecayResult.No;
                    break;
                case ToneDecayResult.No:
                    ToneDecay.Left05KHZ = ToneDecayResult.Steady;
                    break;
                case ToneDecayResult.Steady:
                    ToneDecay.Left05KHZ = ToneDecayResult.One5dB;
                    break;
                case ToneDecayResult.One5dB:
                    ToneDecay.Left05KHZ = ToneDecayResult.Five10dB;
                    break;
                case ToneDecayResult.Five10dB:
                    ToneDecay.Left05KHZ = ToneDecayResult.Greater10dB;
                    break;
                case ToneDecayResult.Greater10dB:
                    ToneDecay.Left05KHZ = ToneDecayResult.Undefined;
                    break;
                // Any value outside the seven listed resets to Undefined, which restarts the
                // cycle.
                default:
                    ToneDecay.Left05KHZ = ToneDecayResult.Undefined;
                    break;
                }
            }
            else if (Tag.ToString() == "ToneDecayCommandL1kHz") {
                // Same cycle as the left 0.5 kHz branch, applied to the left 1 kHz field.
                switch (ToneDecay.Left1KHZ) {
                case ToneDecayResult.Undefined:
                    ToneDecay.Left1KHZ = ToneDecayResult.NotTested;
                    break;
                case ToneDecayResult.NotTested:
                    ToneDecay.Left1KHZ = ToneDecayResult.No;
                    break;
                case ToneDecayResult.No:
                    ToneDecay.Left1KHZ = ToneDecayResult.Steady;
                    break;
                case ToneDecayResult.Steady:
                    ToneDecay.Left1KHZ = ToneDecayResult.One5dB;
                    break;
                case ToneDecayResult.One5dB:
                    ToneDecay.Left1KHZ = ToneDecayResult.Five10dB;
                    break;
                case ToneDecayResult.Five10dB:
                    ToneDecay.Left1KHZ = ToneDecayResult.Greater10dB;
                    break;
                case ToneDecayResult.Greater10dB:
                    ToneDecay.Left1KHZ = ToneDecayResult.Undefined;
                    break;
                default:
                    ToneDecay.Left1KHZ = ToneDecayResult.Undefined;
                    break;
                }
            }
            else if (Tag.ToString() == "ToneDecayCommandL2kHz") {
                // Same cycle, applied to the left 2 kHz field.
                switch (ToneDecay.Left2KHZ) {
                case ToneDecayResult.Undefined:
                    ToneDecay.Left2KHZ = ToneDecayResult.NotTested;
                    break;
                case ToneDecayResult.NotTested:
                    ToneDecay.Left2KHZ = ToneDecayResult.No;
                    break;
                case ToneDecayResult.No:
                    ToneDecay.Left2KHZ = ToneDecayResult.Steady;
                    break;
                case ToneDecayResult.Steady:
                    ToneDecay.Left2KHZ = ToneDecayResult.One5dB;
                    break;
                case ToneDecayResult.One5dB:
                    ToneDecay.Left2KHZ = ToneDecayResult.Five10dB;
                    break;
                case ToneDecayResult.Five10dB:
                    ToneDecay.Left2KHZ = ToneDecayResult.Greater10dB;
                    break;
                case ToneDecayResult.Greater10dB:
                    ToneDecay.Left2KHZ = ToneDecayResult.Undefined;
                    break;
                default:
                    ToneDecay.Left2KHZ = ToneDecayResult.Undefined;
                    break;
                }
            }
            else if (Tag.ToString() == "ToneDecayCommandR05kHz") {
                // Same cycle, applied to the right 0.5 kHz field.
                switch (ToneDecay.Right05KHZ) {
                case ToneDecayResult.Undefined:
                    ToneDecay.Right05KHZ = ToneDecayResult.NotTested;
                    break;
                case ToneDecayResult.NotTested:
                    ToneDecay.Right05KHZ = ToneDecayResult.No;
                    break;
                case ToneDecayResult.No:
                    ToneDecay.Right05KHZ = ToneDecayResult.Steady;
                    break;
                case ToneDecayResult.Steady:
                    ToneDecay.Right05KHZ = ToneDecayResult.One5dB;
                    break;
                case ToneDecayResult.One5dB:
                    ToneDecay.Right05KHZ = ToneDecayResult.Five10dB;
                    break;
                case ToneDecayResult.Five10dB:
                    ToneDecay.Right05KHZ = ToneDecayResult.Greater10dB;
                    break;
                case ToneDecayResult.Greater10dB:
                    ToneDecay.Right05KHZ = ToneDecayResult.Undefined;
                    break;
                default:
                    ToneDecay.Right05KHZ = ToneDecayResult.Undefined;
                    break;
                }
            }
            else if (Tag.ToString() == "ToneDecayCommandR1kHz") {
                // Same cycle, applied to the right 1 kHz field.
                switch (ToneDecay.Right1KHZ) {
                case ToneDecayResult.Undefined:
                    ToneDecay.Right1KHZ = ToneDecayResult.NotTested;
                    break;
                case ToneDecayResult.NotTested:
                    ToneDecay.Right1KHZ = ToneDecayResult.No;
                    break;
                case ToneDecayResult.No:
                    ToneDecay.Right1KHZ = ToneDecayResult.Steady;
                    break;
                case ToneDecayResult.Steady:
                    ToneDecay.Right1KHZ = ToneDecayResult.One5dB;
                    break;
                case ToneDecayResult.One5dB:
                    ToneDecay.Right1KHZ = ToneDecayResult.Five10dB;
                    break;
                case ToneDecayResult.Five10dB:
                    ToneDecay.Right1KHZ = ToneDecayResult.Greater10dB;
                    break;
                case ToneDecayResult.Greater10dB:
                    ToneDecay.Right1KHZ = ToneDecayResult.Undefined;
                    break;
                default:
                    ToneDecay.Right1KHZ = ToneDecayResult.Undefined;
                    break;
                }
            }
            else {
                // Reached both for the right 2 kHz key and for every Tag string not matched above;
                // it uses the same cycle.
                switch (ToneDecay.Right2KHZ) {
                case ToneDecayResult.Undefined:
                    ToneDecay.Right2KHZ = ToneDecayResult.NotTested;
                    break;
                case ToneDecayResult.NotTested:
                    ToneDecay.Right2KHZ = ToneDecayResult.No;
                    break;
                case ToneDecayResult.No:
                    ToneDecay.Right2KHZ = ToneDecayResult.Steady;
                    break;
                case ToneDecayResult.Steady:
                    ToneDecay.Right2KHZ = ToneDecayResult.One5dB;
                    break;
                case ToneDecayResult.One5dB:
                    ToneDecay.Right2KHZ = ToneDecayResult.Five10dB;
                    break;
                case ToneDecayResult.Five10dB:
                    ToneDecay.Right2KHZ = ToneDecayResult.Greater10dB;
                    break;
                case ToneDecayResult.Greater10dB:
                    ToneDecay.Right2KHZ = ToneDecayResult.Undefined;
                    break;
                default:
                    ToneDecay.Right2KHZ = ToneDecayResult.Undefined;
                    break;
                }
            }

            // All six fields are sent, not just the stepped one, so the five untouched fields
            // carry the values copied at the start.
            service.ModifyData(new ToneDecayChange(ToneDecay));
        }
    }
}
