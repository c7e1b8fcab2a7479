using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Command for changing the tester.
    /// </summary>
    class TesterCommand : ServiceCommandEx {
        /// <summary>
        /// Initializes a new instance of the <see cref="TesterCommand"/> class. 
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        public TesterCommand(AudService service)
            : base(service) {
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        public override void Execute() {
            // Tag must be non-null because ToString() is called on it; whatever text that produces
            // becomes the tester.
            IAudiometricPropertiesTesterChange dataChange = new AudiometricPropertiesTesterChange();
            dataChange.Tester = Tag.ToString();
            service.ModifyData(dataChange);
        }
    }
}
