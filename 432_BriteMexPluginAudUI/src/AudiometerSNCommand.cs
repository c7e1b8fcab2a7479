using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Command for changing the audiometer serial number.
    /// </summary>
    class AudiometerSNCommand : ServiceCommandEx {
        /// <summary>
        /// Initializes a new instance of the <see cref="AudiometerSNCommand"/> class. 
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        public AudiometerSNCommand(AudService service)
            : base(service) {
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        public override void Execute() {
            IAudiometerSNChange dataChange = new AudiometerSNChange();
            // Tag must be non-null because ToString() is called on it, and its text becomes the
            // serial number.
            dataChange.SerialNumber = Tag.ToString();
            service.ModifyData(dataChange);
        }
    }
}
