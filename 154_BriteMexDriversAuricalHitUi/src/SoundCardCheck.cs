/*
 * Checks that the AURICAL HIT device is not the system's default playback or recording device.
 * HelpNotDefault loops: while the device is still a default, it shows a warning naming the
 * conflict, opens the Windows sound control panel, and asks the user to press OK to recheck or
 * Cancel to give up.
 */
using System;
using System.Diagnostics;
using System.Windows;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;

namespace BriteMex.Drivers.AuricalHit.Ui
{
	public static class SoundCardCheck
	{
		/// <summary>
		/// Returns true once the device is neither default, and false if the user cancels. Both
		/// defaults are queried again after each OK.
		/// </summary>
		public static bool HelpNotDefault()
		{
			do
			{
				bool auricalHitIsRender = DSDev.IsDeviceDefaultRender("AURICAL HIT");
				bool auricalHitIsCaptureDevice = DSDev.IsDeviceDefaultCaptureDevice("AURICAL HIT");

				if (auricalHitIsRender || auricalHitIsCaptureDevice)
				{
					ExceptionHandler.ShowWarningDialog(StringResource.Warning, GetSoundcardWarning(auricalHitIsRender, auricalHitIsCaptureDevice), false);

					Process p = new Process();

                    // On OS major version 5 or lower, the sound panel opens through control.exe
                    // with an extra tab argument. On newer versions it opens through rundll32.
                    if (Environment.OSVersion.Version.Major <= 5)
                    {
                        p.StartInfo.FileName = "control.exe";
                        p.StartInfo.Arguments = "mmsys.cpl,,2";
                        p.Start();
                    }
                    else
                    {
                        p.StartInfo.FileName = "rundll32.exe";
                        p.StartInfo.Arguments = "shell32.dll,Control_RunDLL mmsys.cpl";
                        p.Start();
                    }
				}
				else
				{
					return true;
				}
			}
			while (MessageBoxResult.Cancel != MessageBox.Show(StringResource.WaitForOKText, StringResource.WaitForOKTitle, MessageBoxButton.OKCancel));
			return false;
		}

		/// <summary>
		/// Picks the message for whichever defaults conflict. HelpNotDefault calls this only when
		/// at least one flag is true, so it never gets the empty result.
		/// </summary>
		private static string GetSoundcardWarning(bool auricalHitIsRender, bool auricalHitIsCaptureDevice)
		{
			if (auricalHitIsCaptureDevice && auricalHitIsRender)
				return StringResource.SoundcardAndMicrophoneConflict;
			if (auricalHitIsCaptureDevice)
				return StringResource.MicrophoneConflict;
			if (auricalHitIsRender)
				return StringResource.SoundcardConflict;
			else
				return string.Empty;
		}
	}
}
