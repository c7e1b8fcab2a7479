using BriteMex.Plugin;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// The simulation part of a VSM control panel, as the player configuration (526) drives it.
	/// </summary>
	public interface ISimulation
	{
		bool PanelEnabled { get; set; }

		EarStates EarSelection { get; set; }

		/// <summary>True shows the left ear button before the right one.</summary>
		bool LeftRightOrder { get; set; }

		bool HisButtonPanelEnable { get; set; }

		bool HlsButtonPanelEnable { get; set; }

		bool SimulationMode { get; set; }

		bool TalkOver { get; set; }

		bool TalkoverEnabled { get; set; }

		// What the vsm process (526 PlayerConfiguration*) sets: the ear buttons each
		// enabled as the valid ears allow, all ear buttons at once, and binaural playing
		bool Binaural { get; set; }

		bool LeftRightBothEnabled { get; set; }

		bool SimulationHisLeftButtonEnabled { get; set; }
		bool SimulationHisBothButtonEnabled { get; set; }
		bool SimulationHisRightButtonEnabled { get; set; }

		bool SimulationHlsLeftButtonEnabled { get; set; }
		bool SimulationHlsBothButtonEnabled { get; set; }
		bool SimulationHlsRightButtonEnabled { get; set; }
	}
}
