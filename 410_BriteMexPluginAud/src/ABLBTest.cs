/*
 * Defines the ABLB test modality on TestModalityBase: measurement settings are read and written
 * through the container's "Configuration" component, no view options are offered, and both ears
 * become selectable only when the device can be controlled.
 */
using System;
using System.Drawing;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Implements ABLB modality.
    /// </summary>
    [CLSCompliant(false)]
    [ToolboxBitmap(typeof(SpeechAudiogram), "res.ABLB.png")]
    [PluginMeta(typeof (ResourceStrings), "ABLBTest", "ABLBTestDescription", null, "")]
    public class ABLBTest : TestModalityBase
    {
        /// <summary>
        /// The default constructor binds this modality to the process name "ABLBProcess".
        /// </summary>
        public ABLBTest() : base("ABLBProcess") { }

        /// <summary>
        /// Custom constructor giving the ability to manage test processes with different names but providing the same functionality as defined in base class.
        /// </summary>
        public ABLBTest(string derivedProcessName) : base(derivedProcessName) { }

        #region Overridden Members

        public override object MeasurementSettings
        {
            get
            {
                // The direct cast throws if the "Configuration" component does not implement
                // IPersistConfiguration.
                return ((IPersistConfiguration)Container.Components["Configuration"]).ABLBMeasurementSettings;
            }
            set
            {
                ((IPersistConfiguration)Container.Components["Configuration"]).ABLBMeasurementSettings = value;
            }
        }

        public override object ViewOptions
        {
            // ViewOptions always reads as null, and the setter discards any value.
            get { return null; }
            set { }
        }

        public override TM TestModality
        {
            get { return TM.ABLB; }
        }

        public override EarStates ValidEarStates
        {
            get
            {
                // Each link is null-checked, so missing configuration or capabilities yields None
                // instead of throwing; a device that cannot be controlled also gives None.
                if (Config != null && Config.RuntimeState.DeviceCapabilities != null && Config.RuntimeState.DeviceCapabilities.CanBeControlled)
                    return EarStates.Left | EarStates.Right;
                return EarStates.None;
            }
        }

        #endregion
    }
}
