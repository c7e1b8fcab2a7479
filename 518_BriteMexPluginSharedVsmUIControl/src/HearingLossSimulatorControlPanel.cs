/*
 * Configures the hearing-loss variant. It hides panelLeftRight, registers its own three HLS ear
 * buttons, loads images, tags each with its EarStates value, then branches on Binaural. When
 * Binaural is true, only the both button shows and the selection is Binaural. Otherwise all three
 * show, the both button gets the platform image and the selection starts at None.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	public class HearingLossSimulatorControlPanel : SimulationControlPanel
	{
		#region Constructor
		public HearingLossSimulatorControlPanel()
		{
			panelLeftRight.Visible = false;

			HLSLeftRightList.Add(HlsLeftRadioButton);
			HLSLeftRightList.Add(HlsRightRadioButton);
			HLSLeftRightList.Add(HlsBothRadioButton);

			SetupClickEventHandlers(false);

			LoadButtonImage(HlsBothRadioButton, "res.cp_normal_off_32x32.png");
			LoadButtonImage(radioButtonNormal, "res.cp_normal_on_32x32.png");
			LoadButtonImage(chkTalkOver, "res.cp_talk-over_button_32x32.png");
			LoadButtonImage(HlsLeftRadioButton, "res.platform_left_24x24.png");
			LoadButtonImage(HlsRightRadioButton, "res.platform_right_24x24.png");

			SimulationMode = false;

			HlsLeftRadioButton.Tag = EarStates.LeftOnly;
			HlsRightRadioButton.Tag = EarStates.RightOnly;
			HlsBothRadioButton.Tag = EarStates.Binaural;

			if (Binaural)
			{
				HlsBothRadioButton.Visible = true;
				HlsLeftRadioButton.Visible = false;
				HlsRightRadioButton.Visible = false;

				EarSelection = EarStates.Binaural;

				// Aligns the both button to the right of panelMode, offset by the right button's
				// width; e.g. Right 200 and width 24 give Left 176.
				HlsBothRadioButton.Left = panelMode.Right - HlsRightRadioButton.Width;
			}
			else
			{
				// Replaces the image loaded for this button above.
				LoadButtonImage(HlsBothRadioButton, "res.platform_both_24x24.png");
				HlsBothRadioButton.Visible = true;
				HlsLeftRadioButton.Visible = true;
				HlsRightRadioButton.Visible = true;

				EarSelection = EarStates.None;

				SetHLSButtonsLeftRightState();
			}

			OnLayout(new LayoutEventArgs(this, string.Empty));
		}
		#endregion
	}
}
