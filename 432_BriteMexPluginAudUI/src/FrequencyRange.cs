/*
 * Three commands, each setting the frequency range of the tone view options given at construction
 * to one fixed value: normal, full or zoomed high.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Each command assigns a constant rather than toggling, so running it again has no further
    /// effect and the last command run wins.
    /// </summary>
    class FrequencyRangeSetNormalCommand : Command<IToneViewOptions> {
        public FrequencyRangeSetNormalCommand(IToneViewOptions options) : base(options) { }
        public override void Execute() {
            cmdObject.FrequencyRange = FrequencyRange.NORMAL;
        }
    }

    class FrequencyRangeSetFullCommand : Command<IToneViewOptions> {
        public FrequencyRangeSetFullCommand(IToneViewOptions options) : base(options) { }
        public override void Execute() {
            cmdObject.FrequencyRange = FrequencyRange.FULL;
        }
    }
    
    class FrequencyRangeSetZoomedHighCommand : Command<IToneViewOptions> {
        public FrequencyRangeSetZoomedHighCommand(IToneViewOptions options) : base(options) { }
        public override void Execute() {
            cmdObject.FrequencyRange = FrequencyRange.ZOOMED_HIGH;
        }
    }
}
