/*
 * Builds ordered arrays of Windows Forms wizard pages for three configuration flows: the main
 * device and soundcard setup, a single hit-box page, and a FreeFit connection flow. In the main
 * flow the device pages always come first. If soundcards are found, the soundcard pages follow,
 * then the optional TM configuration and recording-settings pages, then primary and trimmed
 * secondary speaker calibration pages. If no soundcard is found, an error page takes the place of
 * the soundcard and calibration pages. Pages are gathered in an ArrayList and cast to Control[].
 */
using System.Windows.Forms;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.Process;

namespace BriteMex.Plugin.Rem
{
	public class ConfigurationWizardHandler
	{
		public ConfigurationWizardHandler()
		{
		}

		public Control[] GetWizardPages(bool launchedExternal = false)
		{
			// Stays null when launchedExternal is true; the later null checks use this to leave
			// the recording-settings page out.
			UI.ConfigurationWizards.RecdSettingsForm rs = null;

			UI.ConfigurationWizards.TMConfiguration tmConfig = new UI.ConfigurationWizards.TMConfiguration(
				LogicSingleton.ServiceInterface,
				LogicSingleton.GetHelpNamespace(),
				HelpInfo.strHelpKeywordConfigurationWizard
			);

			Shared.Vsm.UI.ConfigurationSoundcards.ConfigurationSoundcards cs = new Shared.Vsm.UI.ConfigurationSoundcards.ConfigurationSoundcards(
				LogicSingleton.ServiceInterface.PlayerControl, 
				LogicSingleton.ServiceInterface.Configuration.ReadOnly.AudioPreferences,
				true
			);
			cs.HelpNameSpace = LogicSingleton.GetHelpNamespace();
			cs.HelpKeyword = HelpInfo.strHelpKeywordConfigurationWizard;

			UI.ConfigurationSoundcards.ConfigurationDevice hw = new UI.ConfigurationSoundcards.ConfigurationDevice(
				LogicSingleton.ServiceInterface
			);
			hw.HelpNameSpace = LogicSingleton.GetHelpNamespace();
			hw.HelpKeyword = HelpInfo.strHelpKeywordConfigurationWizard;

			// With launchedExternal true, neither the TM configuration page nor the
			// recording-settings page is added, in either branch below.
			if (!launchedExternal)
			{
				rs = new UI.ConfigurationWizards.RecdSettingsForm(
					LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration,
					LogicSingleton.ServiceInterface,
					LogicSingleton.GetHelpNamespace(),
					HelpInfo.strHelpKeywordConfigurationWizard
				);
			}

			System.Collections.ArrayList retVal = new System.Collections.ArrayList();
			retVal.AddRange(hw.GetWizardPages());
			// Only decides whether soundcard and calibration pages appear; the device pages from
			// hw are already in the list either way.
			if (cs.IsDevicesPresent)
			{
				retVal.AddRange(cs.GetWizardPages());
				if (!launchedExternal)
				{
					retVal.Add(tmConfig);
				}

				if (rs != null)
				{
					retVal.Add(rs);
				}

				// The delegate reads SecondarySpeakerEnabled from the persisted configuration each
				// time it runs, not once here, so it sees changes made on earlier pages.
				UI.ConfigurationCalibration.SpeakerCalibrationWizard sw1 = new UI.ConfigurationCalibration.SpeakerCalibrationWizard(
					LogicSingleton.ServiceInterface.Configuration,
					LogicSingleton.ServiceInterface.SpeakerRoomCalibration,
					LogicSingleton.ServiceInterface,
					() => LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SecondarySpeakerEnabled
				);
				sw1.HelpNameSpace = LogicSingleton.GetHelpNamespace();
				sw1.HelpKeyWord = HelpInfo.strHelpKeywordCalibrationRoom;
				retVal.AddRange(sw1.GetWizardPages(true, false));

				// Uses the secondary room calibration with a delegate that always answers false,
				// unlike the primary wizard above.
				UI.ConfigurationCalibration.SpeakerCalibrationWizard sw2 = new UI.ConfigurationCalibration.SpeakerCalibrationWizard(
					LogicSingleton.ServiceInterface.Configuration,
					LogicSingleton.ServiceInterface.SecondarySpeakerRoomCalibration,
					LogicSingleton.ServiceInterface,
					() => false
				);
				sw2.HelpNameSpace = LogicSingleton.GetHelpNamespace();
				sw2.HelpKeyWord = HelpInfo.strHelpKeywordCalibrationRoom;

				// Two RemoveAt(0) calls drop the first two pages, so this list needs at least two
				// entries or RemoveAt throws.
				var pages = sw2.GetWizardPages(true, true);
				pages.RemoveAt(0); // no setup for secondary speaker
				pages.RemoveAt(0); // no position wizard for secondary speaker
				retVal.AddRange(pages);
			}
			else
			{
				// Select at least one device
				var soundSelectionError = new Shared.Vsm.UI.ConfigurationSoundcards.SoundSelectionError(null,
					 cs.HelpNameSpace, cs.HelpKeyword);
				// Reuses the soundcard component's help namespace and keyword, so help opens the
				// same topic as on the soundcard pages.
				retVal.Add(soundSelectionError);

				if (!launchedExternal)
				{
					retVal.Add(tmConfig);
				}
				if (rs != null)
				{
					retVal.Add(rs);
				}
			}

			// ToArray with typeof(Control) yields a Control[] that the cast accepts; an element
			// that is not a Control would make ToArray throw.
			return (Control[])retVal.ToArray(typeof(System.Windows.Forms.Control));
		}

		/// <summary>
		/// Returns a one-element array holding only the hit-box form.
		/// </summary>
		public Control[] GetWizardPagesHitBox()
		{
			System.Collections.ArrayList retVal = new System.Collections.ArrayList();

			UI.ConfigurationWizards.HitBoxForm tmConfig = new UI.ConfigurationWizards.HitBoxForm(
				LogicSingleton.ServiceInterface,
				LogicSingleton.GetHelpNamespace(),
				HelpInfo.strHelpKeywordConfigurationWizard);

			retVal.Add(tmConfig);

			return (Control[])retVal.ToArray(typeof(System.Windows.Forms.Control));
		}

		/// <summary>
		/// For Replace: one FreeFitConnectionForm built with false; for any other action:
		/// SoundcardNotAvailableForm with owner, then FreeFitConnectionForm built with true, giving
		/// two pages.
		/// </summary>
		public Control[] GetWizardPagesFreeFit(int owner, ConfigurationAction configurationAction)
		{
			System.Collections.ArrayList retVal = new System.Collections.ArrayList();
			if (configurationAction == ConfigurationAction.Replace)
			{
				retVal.Add(new UI.ConfigurationWizards.FreeFitConnectionForm(
													LogicSingleton.ServiceInterface,
													false,
													LogicSingleton.GetHelpNamespace(),
													HelpInfo.strHelpKeywordConfigurationWizard));
			}
			else
			{
                retVal.Add(new UI.ConfigurationWizards.SoundcardNotAvailableForm(
                                                   LogicSingleton.ServiceInterface,
                                                    owner,
                                                    LogicSingleton.GetHelpNamespace(),
													HelpInfo.strHelpKeywordConfigurationWizard));

				retVal.Add(new UI.ConfigurationWizards.FreeFitConnectionForm(
													LogicSingleton.ServiceInterface,
													true,
													LogicSingleton.GetHelpNamespace(),
													HelpInfo.strHelpKeywordConfigurationWizard));

			}
			return (Control[])retVal.ToArray(typeof(System.Windows.Forms.Control));
		}
	}
}
