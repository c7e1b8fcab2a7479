/*
 * Describes the QuickSIN test for the plugin host. Its measurement settings live in the shared
 * "Configuration" component, and it has no view options. It leaves the ear-state rule to the base
 * class.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.QuickSINTest), 
        nameof(ResourceStrings.QuickSINTestDescription), null, "")]
    [ToolboxBitmap(typeof(SpeechAudiogram), "res.navigator-quickSIN.png")]
    internal class QuickSINTest : TestModalityBase {
        [ExcludeFromCodeCoverage]
        public QuickSINTest(string processName) : base(processName) 
        {
        }

        [ExcludeFromCodeCoverage]
        public QuickSINTest() : base("QuickSINProcess") 
        { 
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
        /// Reads and writes go straight to the Configuration component through an
        /// IPersistConfiguration cast.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).QuickSINMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).QuickSINMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.QuickSIN; }
        }
    }
}
