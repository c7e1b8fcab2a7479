/*
 * Describes the lip reading test for the plugin host. Both its view options and its measurement
 * settings live in the shared "Configuration" component. It overrides no ear-state rule, so the
 * base class decides which ears are valid.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.LipReadTest),
        nameof(ResourceStrings.LipReadTestDescription), null, "")]
    [ToolboxBitmap(typeof(LipReadTest), "res.navigator-lipRead.png")]
    internal class LipReadTest : TestModalityBase {

        [ExcludeFromCodeCoverage]
        public LipReadTest(string processName) : base(processName) {
        }

        [ExcludeFromCodeCoverage]
        public LipReadTest() : base("LipReadProcess") {
        }

        /// <summary>
        /// Each get and set goes straight to the Configuration component through an
        /// IPersistConfiguration cast, and nothing is cached on this instance.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).LipReadViewOptions; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).LipReadViewOptions = value; }
        }

        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).LipReadMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).LipReadMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.LipRead; }
        }
    }
}
