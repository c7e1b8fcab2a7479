/*
 * Describes the SISI test for the plugin host. Its measurement settings live in the shared
 * "Configuration" component, and it has no view options. It offers right-only or left-only testing
 * while the device can be controlled. The parameterless constructor passes "SISIProcess" to the
 * base class.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.SISITest),
        nameof(ResourceStrings.SISITestDescription), null, "")]
    [ToolboxBitmap(typeof(SpeechAudiogram), "res.SISI.png")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Serialization is done by the PluginHandler")]
    [CLSCompliant(false)]
    public class SISITest : TestModalityBase {

        [ExcludeFromCodeCoverage]
        public SISITest() : base("SISIProcess"){
        }

        [ExcludeFromCodeCoverage]
        public SISITest(string derivedProcessName) : base(derivedProcessName){
        }

        /// <summary>
        /// There is nothing to store, so reads give null and writes are discarded.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return null; }
            set { }
        }

        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).SISIMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).SISIMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.SISI; }
        }

        /// <summary>
        /// Offers one ear at a time only. A null Config, null capabilities or an uncontrollable
        /// device gives Undefined.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override EarStates ValidEarStates {
            get {
                if (Config != null && Config.RuntimeState.DeviceCapabilities != null
                    && Config.RuntimeState.DeviceCapabilities.CanBeControlled)
                    return EarStates.RightOnly | EarStates.LeftOnly;
                return EarStates.Undefined;
            }
        }
    }
}
