/*
 * Chooses, for each test mode, whether an arrow-key level change runs in the mirrored direction.
 * It does this by overriding Inverse from ChangeLevel with the arrow-key setting that belongs to
 * the test mode given at construction.
 */
namespace BriteMex.Plugin.Aud.UI {
    using System;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    internal class ChangeLevelOnArrowKey : ChangeLevel {
        /// <summary>
        /// The test mode is fixed when the command is built. Inverse reads the configuration on
        /// every access, so later configuration edits apply, but a later mode switch does not.
        /// </summary>
        private readonly TM activeTM;

        internal ChangeLevelOnArrowKey(IAudioDevice audiometer, bool up, VirtualChannel? channel, TM activeTM, IConfiguration config)
            : base(audiometer, up, channel, config) {
                this.activeTM = activeTM;
        }

        //ArrowKeys.Same = 0, ArrowKeys.Mirror = 1;
        protected internal override bool Inverse {
            get {
                // Speech, QuickSIN and LipRead each have their own setting, and the ten other
                // listed modes share the general settings. The result is true only when the chosen
                // setting is Mirror. For example, Tone with the general StimulusLevelArrowKeys set
                // to Mirror gives true.
                switch (this.activeTM) {
                    case TM.Speech:
                        return this.Config.SpeechMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Mirror;
                    case TM.AMTF:
                    case TM.DDSI:
                    case TM.DisF:
                    case TM.DisI1:
                    case TM.DisI2:
                    case TM.DisIMulti:
                    case TM.HL:
                    case TM.MLD:
                    case TM.PPM:
                    case TM.Tone:
                        return this.Config.GeneralMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Mirror;
                    case TM.QuickSIN:
                        return this.Config.QuickSINMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Mirror;
                    case TM.LipRead:
                        return this.Config.LipReadMeasurementSettings.StimulusLevelArrowKeys == ArrowKeys.Mirror;
                    // With no active mode, there is never inversion.
                    case TM.None:
                    case TM.Undefined:
                        return false;
                    default:
                        // A TM value not listed above throws instead of falling back to false.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
