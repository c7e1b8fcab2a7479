/*
 * Configures a simulation control panel for the hearing-instrument case. It registers three ear
 * buttons in LeftRightList, tags each with its EarStates value, hides panelMode, loads button
 * images and starts with binaural selection and simulation off. The SimulationMode property is
 * backed directly by the Checked state of radioButtonSimulatedHIS.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	public class HearingInstrumentSimulatorControlPanel : SimulationControlPanel
	{
		#region Constructor
		public HearingInstrumentSimulatorControlPanel()
		{
			LeftRightList.Add(radioButtonLeft);
			LeftRightList.Add(radioButtonBoth);
			LeftRightList.Add(radioButtonRight);

			panelMode.Visible = false;

			SetupClickEventHandlers(true);

			// Each ear button carries its EarStates value in Tag.
			radioButtonLeft.Tag = EarStates.LeftOnly;
			radioButtonBoth.Tag = EarStates.Binaural;
			radioButtonRight.Tag = EarStates.RightOnly;

			EarSelection = EarStates.Binaural;

			LoadButtonImage(radioButtonLeft, "res.platform_left_24x24.png");
			LoadButtonImage(radioButtonBoth, "res.platform_both_24x24.png");
			LoadButtonImage(radioButtonRight, "res.platform_right_24x24.png");
			LoadButtonImage(radioButtonSimulatedHIS, "res.cp_simulated_off_32x32.png");
			LoadButtonImage(chkTalkOver, "res.cp_talk-over_button_32x32.png");

			SimulationMode = false;

			// Runs a layout pass once visibility and images are set, before first display.
			OnLayout(new LayoutEventArgs(this, string.Empty));
		}
		#endregion

		#region SimulationMode
		public override bool SimulationMode
		{
			get { return radioButtonSimulatedHIS.Checked; }
			set
			{
				radioButtonSimulatedHIS.Checked = value;
				// Tab order is recomputed on every set, including the initial false.
				SetRadioButtonTabOrder();
			}
		}
		#endregion
	}
}
