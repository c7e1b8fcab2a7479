/*
 * Control panel for the hearing-loss simulator. CreateSimulation puts a
 * HearingLossSimulatorControlPanel in simulationControlPanel and then defers to the base, and
 * CreateControlPanel runs that step before the base layout. ShowControlPanel lists the signal,
 * simulation and volume sections, then adds a horizontal scrollbar.
 */
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;

namespace BriteMex.Plugin.Vsm.UI.Components
{
	/// <summary>
	/// Summary description for HlsControlPanel.
	/// </summary>
	internal class HlsControlPanel : ControlPanel
	{
		public HlsControlPanel(ConnectionState connectionsState, bool isLicensed, IDeviceDisplayInfo deviceDisplayInfo)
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
			simulationControlPanel = new HearingLossSimulatorControlPanel();
			base.CreateSimulation();
		}
		
		protected override void ShowControlPanel()
		{
			// Removes the existing controls so each call starts from an empty list rather than
			// duplicating sections.
			Controls.Clear();
			Controls.Add(expandoSignal);
			Controls.Add(expandoSimulation);
			Controls.Add(expandoVolume);
			AddHorizScrollbar();
		}
	}
}
