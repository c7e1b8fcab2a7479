using System;

using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Command for changing the test date.
    /// </summary>
    class TestDateCommand : ServiceCommandEx {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestDateCommand"/> class. 
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        public TestDateCommand(AudService service)
            : base(service) {
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        public override void Execute() {
            IAudiometricPropertiesTestDateChange dataChange = new AudiometricPropertiesTestDateChange();
            // Tag must be a boxed DateTime, otherwise the cast throws.
            dataChange.TestDate = (DateTime)Tag;
            service.ModifyData(dataChange);
        }
    }
}
