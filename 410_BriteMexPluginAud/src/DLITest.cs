/*
 * Describes the DLI test for the plugin host. Its measurement settings live in the shared
 * "Configuration" component, and it has no view options. It offers single-ear testing only while
 * the device can be controlled. Both constructors pass a process name to the base class, and the
 * parameterless one uses "DLIProcess".
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.DLITest),
                nameof(ResourceStrings.DLITestDescription), null, "")]
    [ToolboxBitmap(typeof(ToneAudiogram), "res.DLI.PNG")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Serialization is done by the PluginHandler")]
    [CLSCompliant(false)]
    public class DLITest : TestModalityBase {

        [ExcludeFromCodeCoverage]
        public DLITest() : base("DLIProcess") {
        }

        [ExcludeFromCodeCoverage]
        public DLITest(string derivedProcessName) : base(derivedProcessName) {
        }

        /// <summary>
        /// There are no view options, so reads give null and writes are dropped.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Nothing is cached on this instance: each get and set goes to the Configuration
        /// component, so the IPersistConfiguration cast must succeed.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).DLIMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).DLIMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.DLI; }
        }

        [ExcludeFromCodeCoverage]
        public override EarStates ValidEarStates {
            get {
                // The short-circuit checks mean a null Config or null device capabilities yields
                // Undefined instead of being dereferenced.
                if (Config != null && Config.RuntimeState.DeviceCapabilities != null
                    && Config.RuntimeState.DeviceCapabilities.CanBeControlled)
                    return EarStates.RightOnly | EarStates.LeftOnly;
                return EarStates.Undefined;
            }
        }

    }
}
