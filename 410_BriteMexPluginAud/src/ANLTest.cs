using System.Drawing;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Implements ANL modality.
    /// </summary>
    [PluginMeta(typeof (ResourceStrings), "ANLTest", "ANLTestDescription", null, "")]
    [ToolboxBitmap(typeof(ANLTest), "res.navigator-quickSIN.png")]
    internal class ANLTest : TestModalityBase
    {
        /// <summary>
        /// Custom constructor giving the ability to manage test processes with different names but providing the same functionality as defined in base class.
        /// </summary>
        public ANLTest(string processName) : base(processName) { }

        /// <summary>
        /// Default constructor binds this modality to the "ANLProcess" test process.
        /// </summary>
        public ANLTest() : base("ANLProcess") { }

        #region Overridden Members

        /// <summary>
        /// View options live in the shared configuration component, so changes persist with the
        /// rest of the configuration rather than in this instance.
        /// </summary>
        public override object ViewOptions
        {
            get
            {
                return ((IPersistConfiguration)Container.Components["Configuration"]).ANLViewOptions;
            }
            set
            {
                ((IPersistConfiguration)Container.Components["Configuration"]).ANLViewOptions = value;
            }
        }

        /// <summary>
        /// Measurement settings are read and written through the "Configuration" component; the
        /// cast fails if that component does not implement IPersistConfiguration.
        /// </summary>
        public override object MeasurementSettings
        {
            get
            {
                return ((IPersistConfiguration)Container.Components["Configuration"]).ANLMeasurementSettings;
            }
            set
            {
                ((IPersistConfiguration)Container.Components["Configuration"]).ANLMeasurementSettings = value;
            }
        }

        /// <summary>
        /// Identifies this modality as TM.ANL to the rest of the suite.
        /// </summary>
        public override TM TestModality
        {
            get { return TM.ANL; }
        }

        #endregion
    }
}
