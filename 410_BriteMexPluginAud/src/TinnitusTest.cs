/*
 * Describes the tinnitus test for the plugin host, keeping view options and measurement settings
 * in the shared "Configuration" component. While the device can be controlled, it offers testing
 * on both ears, right only or left only.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.TinnitusTest),
        nameof(ResourceStrings.TinnitusTestDescription), null, "")]
    [ToolboxBitmap(typeof(TinnitusTest), "res.navigator-tinnitus.png")]
    internal class TinnitusTest : TestModalityBase {

        [ExcludeFromCodeCoverage]
        public TinnitusTest(string processName) : base(processName) {
        }

        [ExcludeFromCodeCoverage]
        public TinnitusTest() : base("TinnitusProcess") {
        }

        /// <summary>
        /// Each get and set goes straight to the Configuration component through an
        /// IPersistConfiguration cast, and no copy is kept here.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).TinnitusViewOptions; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).TinnitusViewOptions = value; }
        }

        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).TinnitusMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).TinnitusMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.Tinnitus; }
        }

        /// <summary>
        /// Returns Undefined when Config or device capabilities are null or the device cannot be
        /// controlled. The short-circuit checks avoid dereferencing the nulls.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override EarStates ValidEarStates {
            get {
                if (Config != null && Config.RuntimeState.DeviceCapabilities != null
                    && Config.RuntimeState.DeviceCapabilities.CanBeControlled)
                    return EarStates.BothEars | EarStates.RightOnly | EarStates.LeftOnly;
                return EarStates.Undefined;
            }
        }

    }
}
