using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Adds no behaviour of its own, so Execute is whatever ServiceCommandEx supplies.
    /// </summary>
    class SpeechCommonDescriptionCommand : ServiceCommandEx {
        public SpeechCommonDescriptionCommand(AudService service) : base(service) { }
    }
}
