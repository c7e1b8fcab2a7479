using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Stores the description of a speech row that the speech table sends as the Tag.
    /// </summary>
    class SpeechCommonDescriptionCommand : ServiceCommandEx {
        public SpeechCommonDescriptionCommand(AudService service) : base(service) { }

        public override void Execute() {
            service.ModifyData((ISpeechDescriptionChange) Tag);
        }
    }
}
