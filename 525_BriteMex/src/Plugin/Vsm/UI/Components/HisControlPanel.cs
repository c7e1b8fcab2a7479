/*
 * Control panel for the hearing-instrument simulator. It installs a
 * HearingInstrumentSimulatorControlPanel as the simulation section before the base builds the
 * panel. It then shows the signal, simulation and volume sections in that order, followed by a
 * horizontal scrollbar.
 */
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;

namespace BriteMex.Plugin.Vsm.UI.Components
{
	/// <summary>
	/// Summary description for HisControlPanel.
	/// </summary>
	internal class HisControlPanel : ControlPanel
	{
		public HisControlPanel(ConnectionState connectionsState, bool isLicensed, IDeviceDisplayInfo deviceDisplayInfo)
			: base(connectionsState, isLicensed, deviceDisplayInfo)
		{
			Connected = connectionsState;
		}

		/// <summary>
		/// Create the Default View of the ControlPanel 
		/// </summary>
		protected override void CreateControlPanel()
		{
			CreateSimulation();
			base.CreateControlPanel();
		}

		protected override void CreateSimulation()
		{
			simulationControlPanel = new HearingInstrumentSimulatorControlPanel();
			base.CreateSimulation();
		}

		protected override void ShowControlPanel()
		{
			// Clearing first means repeated calls rebuild the list instead of adding the sections
			// twice.
			Controls.Clear();
			Controls.Add(expandoSignal);
			Controls.Add(expandoSimulation);
			Controls.Add(expandoVolume);
			AddHorizScrollbar();
		}
	}
}
