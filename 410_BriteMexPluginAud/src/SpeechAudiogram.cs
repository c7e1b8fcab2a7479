/*
 * Describes the speech audiogram test, storing view options and measurement settings in the shared
 * "Configuration" component. Static flags, shared by all instances, record whether any instance
 * has already written each kind of setting. Once one has, the first write on each new instance is
 * skipped so the stored value survives, and later writes go through. Dispose clears the static
 * flags.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), nameof(ResourceStrings.SpeechAudiogram),
        nameof(ResourceStrings.SpeechAudiogramDescription), null, "")]
    [ToolboxBitmap(typeof(SpeechAudiogram), "res.SpeechAudiogram.png")]
    [CLSCompliant(false)]
    public class SpeechAudiogram : TestModalityBase {

        /// <summary>
        /// These per-instance flags stay true until this instance's first write of that kind.
        /// </summary>
        private bool firstViewSetting = true;
        private bool firstMeasurementSettings = true;
        /// <summary>
        /// These flags are static, so one instance's write changes how the next instance handles
        /// its first write.
        /// </summary>
        protected internal static bool weHaveViewOptions = false;
        protected internal static bool weHaveMeasurementSettings = false;
        
        [ExcludeFromCodeCoverage]
        public SpeechAudiogram() : base("SpeechProcess") {
        }

        [ExcludeFromCodeCoverage]
        public SpeechAudiogram(string derivedProcessName) : base(derivedProcessName) {
        }

        [ExcludeFromCodeCoverage]
        public override object ViewOptions {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).SpeechViewOptions; }
            set { 
                // For example, instance A writes and sets weHaveViewOptions. Instance B's first
                // write is then skipped and only clears its firstViewSetting, and B's second write
                // reaches the configuration. MeasurementSettings follows the same rule.
                if (weHaveViewOptions && firstViewSetting) {
                    firstViewSetting = false;
                    return;
                }
                firstViewSetting = false;
                weHaveViewOptions = true;
                ((IPersistConfiguration)Container.Components["Configuration"]).SpeechViewOptions = value; 
            }
        }

        [ExcludeFromCodeCoverage]
        public override object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).SpeechMeasurementSettings; }
            set {
                if (weHaveMeasurementSettings && firstMeasurementSettings) {
                    firstMeasurementSettings = false;
                    return;
                }
                firstMeasurementSettings = false;
                weHaveMeasurementSettings = true;
                ((IPersistConfiguration)Container.Components["Configuration"]).SpeechMeasurementSettings = value; }
        }

        [ExcludeFromCodeCoverage]
        public override TM TestModality {
            get { return TM.Speech; }
        }

        [ExcludeFromCodeCoverage]
        protected override void Dispose(bool disposing) {
            // Resetting the shared flags lets the next instance's first writes reach the
            // configuration.
            weHaveMeasurementSettings = false;
            weHaveViewOptions = false;
            base.Dispose(disposing);
        }
    }
}
