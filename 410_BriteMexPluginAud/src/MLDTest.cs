/*
 * Describes the MLD test for the plugin host. Its measurement settings live in the shared
 * "Configuration" component, and it has no view options. Unlike the single-ear tests, it offers
 * only both ears at once, and only while the device can be controlled.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.MLDTest), 
        nameof(ResourceStrings.MLDTestDescription), null, "")]
    [ToolboxBitmap(typeof(ToneAudiogram), "res.MLD.png")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Serialization is done by the PluginHandler")]
    [CLSCompliant(false)]
    public class MLDTest : TestModalityBase {
        [ExcludeFromCodeCoverage]
        public MLDTest() : base("MLDProcess") {
        }

        [ExcludeFromCodeCoverage]
        public MLDTest(string derivedProcessName) : base(derivedProcessName) {
        }

        /// <summary>
        /// There are no view options, so reads give null and writes are discarded.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return null; }
            set { }
        }

        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).MLDMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).MLDMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.MLD; }
        }

        /// <summary>
        /// Returns BothEars alone, never RightOnly or LeftOnly. A null Config, null capabilities or
        /// an uncontrollable device gives Undefined.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override EarStates ValidEarStates {
            get {
                if (Config != null && Config.RuntimeState.DeviceCapabilities != null
                    && Config.RuntimeState.DeviceCapabilities.CanBeControlled)
                    return EarStates.BothEars;
                return EarStates.Undefined;
            }
        }
    }
}
