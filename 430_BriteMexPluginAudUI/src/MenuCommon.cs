using System.Windows.Forms;

using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The menu and toolbar part that all audiometry test modalities share. CommonMenuHandler creates
    /// one per test modality menu, merges the modality's own context menu into Menu and moves the
    /// items of ToolBar into the modality's toolbar, and passes Command on.
    /// The current audiometer and the flipping-of-controls settings are kept statically, as the last
    /// configuration gave them, because ToolAndMenuHelper opens the flipping-of-controls dialog with
    /// them whichever menu asked for it.
    /// </summary>
    public class MenuCommon : ToolAndMenuHelper, IUpdateControl
    {
        private readonly ContextMenu menu = new ContextMenu();
        private readonly ToolStrip toolBar = new ToolStrip();

        public MenuCommon()
        {
            Name = "MenuCommon";
        }

        /// <summary>
        /// The audiometer of the last configuration.
        /// </summary>
        public static Audiometers CurrentAudiometer { get; private set; }

        /// <summary>
        /// Whether the controls face the tester as if looking the patient in the eye (last
        /// configuration).
        /// </summary>
        public static bool CurrentLookPatientInTheEye { get; private set; }

        /// <summary>
        /// The bone conductor position of the last configuration.
        /// </summary>
        public static StimulusPosition CurrentStimulusPosition { get; private set; }

        public Menu Menu
        {
            get { return menu; }
        }

        public ToolStrip ToolBar
        {
            get { return toolBar; }
        }

        public void UpdateControl(IConfiguration config)
        {
            if (config.RuntimeState.DeviceCapabilities != null)
            {
                CurrentAudiometer = config.RuntimeState.DeviceCapabilities.Audiometer;
            }
            CurrentLookPatientInTheEye = config.PluginConfiguration.LookPatientInTheEye;
            CurrentStimulusPosition = config.PluginConfiguration.StimulusPosition;
        }

        /// <summary>
        /// The common part shows nothing that depends on the measurement settings.
        /// </summary>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                menu.Dispose();
                toolBar.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
