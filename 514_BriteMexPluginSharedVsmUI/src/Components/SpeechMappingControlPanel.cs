/*
 * Builds the speech-mapping control panel on the shared ControlPanel: it adds connect widgets at
 * construction and a measurement section before the base sections, and shows the signal,
 * measurement and volume sections.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
    /// <summary>
    /// This is the control panel for the VSM Speech Mapping
    /// </summary>
    internal class SpeechMappingControlPanel : ControlPanel
    {
        public SpeechMappingControlPanel(ConnectionState connectionsState, bool isLicensed, IDeviceDisplayInfo deviceDisplayInfo)
            : base(connectionsState, isLicensed, deviceDisplayInfo)
        {
            CreateVSMConnect();
            CreateVSMConnecting();
            // Connected is set last, after both connect widgets exist.
            Connected = connectionsState;
        }

        protected override void CreateControlPanel()
        {
            CreateMeasurement();

            base.CreateControlPanel();
        }

        /// <summary>
        /// The empty override never calls the base, so this panel builds no simulation section.
        /// </summary>
        protected override void CreateSimulation()
        {

        }

        protected override void ShowControlPanel()
        {
            // Clearing first keeps repeated calls from adding the sections twice.
            Controls.Clear();

            Controls.Add(expandoSignal);
            Controls.Add(expandoMeasurement);
            Controls.Add(expandoVolume);

            AddHorizScrollbar();

            Focus();
        }
    }

}
