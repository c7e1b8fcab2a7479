/*
 * Describes the pediatric test for the plugin host, keeping view options and measurement settings
 * in the shared "Configuration" component. While the device can be controlled, every ear state is
 * offered: both ears, right only or left only.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.PediatricTest),
        nameof(ResourceStrings.PediatricTestDescription), null, "")]
    [ToolboxBitmap(typeof(PediatricTest), "res.navigator-pediatric.png")]
    internal class PediatricTest : TestModalityBase {

        [ExcludeFromCodeCoverage]
        public PediatricTest(string processName) : base(processName) {
        }

        [ExcludeFromCodeCoverage]
        public PediatricTest() : base("PediatricProcess") {
        }

        /// <summary>
        /// Every access goes to the Configuration component through an IPersistConfiguration cast,
        /// and nothing is cached here.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).PediatricViewOptions; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).PediatricViewOptions = value; }
        }

        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).PediatricMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).PediatricMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.Pediatric; }
        }

        /// <summary>
        /// A null Config, null device capabilities or an uncontrollable device short-circuits to
        /// Undefined, so no ear state is offered.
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
