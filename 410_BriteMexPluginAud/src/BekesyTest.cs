/*
 * Defines the Bekesy test modality as a plugin entry with its own navigator icon. By default it is
 * bound to the process component named "BekesyProcess". Its view options and measurement settings
 * are not held here. Each read and write goes to the Bekesy fields of the container's
 * "Configuration" component. The ear choices it offers depend on whether the current device
 * reports that it can be controlled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;

using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;

namespace BriteMex.Plugin.Aud {
    [PluginMeta(typeof(ResourceStrings), "BekesyTest", "BekesyTestDescription", null, "")]
    [ToolboxBitmap(typeof(BekesyTest), "res.navigator-bekesy.png")]
    class BekesyTest : TestModalityBase {
        #region Public Methods

        public BekesyTest(String processName) : base(processName) {}
        /// <summary>
        /// The default name must match the key under which Configurator registers the Bekesy
        /// process component.
        /// </summary>
        public BekesyTest() : this("BekesyProcess") {}

        /// <summary>
        /// Both properties look up and cast the "Configuration" component on every access, so
        /// nothing is cached and changes land directly in the shared configuration object.
        /// </summary>
        public override Object ViewOptions {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).BekesyViewOptions; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).BekesyViewOptions = value; }
        }
        public override Object MeasurementSettings {
            get { return ((IPersistConfiguration)Container.Components["Configuration"]).BekesyMeasurementSettings; }
            set { ((IPersistConfiguration)Container.Components["Configuration"]).BekesyMeasurementSettings = value; }
        }

        #endregion

        public override TM TestModality {
            get { return TM.Bekesy; }
        }

        #region Public Properties

        /// <summary>
        /// All three ear choices are offered only when the configuration, its runtime device
        /// capabilities and the CanBeControlled flag are all present and true. Otherwise, for
        /// example while capabilities are still null, no ear choice is valid.
        /// </summary>
        public override EarStates ValidEarStates {
            get {
                if(Config != null && Config.RuntimeState.DeviceCapabilities != null && Config.RuntimeState.DeviceCapabilities.CanBeControlled) {
                    return EarStates.BothEars | EarStates.RightOnly | EarStates.LeftOnly;
                } else {
                    return EarStates.None;
                }
            }
        }

        #endregion
    }
}
