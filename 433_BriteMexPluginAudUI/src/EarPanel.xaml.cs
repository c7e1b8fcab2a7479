/*
 * Three toggle buttons let the user route the stimulus to the left ear, the right ear or both, and
 * each button's Tag holds the EarStates value it stands for. Routing and configuration updates
 * both map an ear state to a button through GetButtonFrom, which compares against these tags.
 * UpdateControl reads the checked ear before PlaceButtons re-assigns the side tags, then checks
 * whichever button now carries that ear.
 */
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Data.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

	/// <summary>
	/// Interaction logic for earpanel.xaml
	/// </summary>
	public partial class EarPanel : BriteMex.MeasureControl.MeasureControl
	{
		public EarPanel()
		{
			InitializeComponent();
			// Only the middle button's tag is fixed; PlaceButtons assigns the side buttons' tags
			// from configuration.
			buttonBoth.Tag = EarStates.BinauralSpeech;
		}

		public void UpdateStimulusRouting(EarStates stimulusRouting, bool cycleRouting, bool selectableBinaural)
		{
			buttonLeft.IsChecked = buttonBoth.IsChecked = buttonRight.IsChecked = false;
			// In cycle mode all buttons are collapsed and only the one matching the current
			// routing is shown, left unchecked by the reset above.
			if (cycleRouting)
			{
				buttonRight.Visibility = buttonBoth.Visibility = buttonLeft.Visibility = Visibility.Collapsed;
				buttonLeft.Width = buttonBoth.Width = buttonRight.Width = (double)this.Resources["MediumButtonSize"];
				ShowStimulusButton(stimulusRouting);
			}
			else
			{
				// With binaural selectable, three small buttons share the row; otherwise the two
				// side buttons are medium.
				buttonLeft.Width = buttonBoth.Width = buttonRight.Width = (double)this.Resources[selectableBinaural ? "SmallButtonSize" : "MediumButtonSize"];
				buttonLeft.Visibility = buttonRight.Visibility = Visibility.Visible;
				buttonBoth.Visibility = ToVisible(selectableBinaural);
				CheckStimulusButton(stimulusRouting);
			}
		}

		private Visibility ToVisible(bool visible)
		{
			if (!visible)
				return System.Windows.Visibility.Collapsed;
			return System.Windows.Visibility.Visible;
		}

		private void CheckStimulusButton(EarStates stimulusRouting)
		{
			GetButtonFrom(stimulusRouting).IsChecked = true;
		}

		private void ShowStimulusButton(EarStates stimulusRouting)
		{
			GetButtonFrom(stimulusRouting).Visibility = Visibility.Visible;
		}

		private ToggleButton GetButtonFrom(EarStates ear)
		{
			var leftEarVal = (EarStates)buttonLeft.Tag;
			var rightEarVal = (EarStates)buttonRight.Tag;
			if (ear == leftEarVal) return this.buttonLeft;
			if (ear == rightEarVal) return this.buttonRight;
			if (ear == EarStates.BinauralSpeech) return this.buttonBoth;
			// Any other state, such as NoSound, has no button and throws.
			throw new ArgumentOutOfRangeException("GetButtonFrom says: I cannot handle this ear state: " + ear);
		}

		public void UpdateControl(IConfiguration configParam)
		{
			// Read before re-tagging: if LookPatientInTheEye flips, a checked RightEar stays
			// RightEar and the check moves to the other physical button.
			var stimulusRouting = GetStimulusRouting();

			PlaceButtons(configParam);

			// NoSound means no button was checked, and GetButtonFrom would throw on it.
			if (stimulusRouting != EarStates.NoSound)
			{
				buttonLeft.IsChecked = buttonBoth.IsChecked = buttonRight.IsChecked = false;
				CheckStimulusButton(stimulusRouting);
			}
		}

		private EarStates GetStimulusRouting()
		{
			List<ToggleButton> checkedButtons = new[] { buttonLeft, buttonBoth, buttonRight }.Where(but => but.IsChecked.HasValue && but.IsChecked.Value).ToList();
			int nrOfCheckedButtons = checkedButtons.Count();
			if (nrOfCheckedButtons == 0) return EarStates.NoSound;
			if (nrOfCheckedButtons > 1) throw new Exception("GetStimulusRouting says: I expected at most 1 checked button. I found " + nrOfCheckedButtons + " checked buttons.");
			return (EarStates)checkedButtons.Single().Tag;
		}

		private void PlaceButtons(IConfiguration configParam)
		{
			// Side tags are swapped when LookPatientInTheEye is true, mirroring the layout.
			buttonLeft.Tag = configParam.PluginConfiguration.LookPatientInTheEye ? EarStates.RightEar : EarStates.LeftEar;
			buttonRight.Tag = configParam.PluginConfiguration.LookPatientInTheEye ? EarStates.LeftEar : EarStates.RightEar;
		}

	}
}
