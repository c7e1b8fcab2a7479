namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// The measurement part of the speech-mapping control panel (ear selection, reset peak hold,
	/// clear all curves), as the player configuration (526) drives it. Setting a value from code
	/// raises none of the panel's change events.
	/// </summary>
	public interface IMeasurement
	{
		bool PanelEnabled { get; set; }

		EarStates EarSelection { get; set; }

		/// <summary>True shows the left ear button before the right one.</summary>
		bool LeftRightOrder { get; set; }

		bool LeftRightEnabled { get; set; }

		bool ResetPeakHoldEnabled { get; set; }

		bool ClearAllCurvesEnabled { get; set; }
	}
}
