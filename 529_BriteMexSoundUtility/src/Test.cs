/*
 * Explicit NUnit tests, run only by hand, that switch the default multimedia soundcard from an
 * audiometer to the silent card and back.
 */
using BriteMex.Diagnostics;
using NUnit.Framework;

namespace BriteMex.SoundUtility
{
	[TestFixture]
	public class Test
	{
		readonly MMDeviceEnumerator deviceEnumerator = new MMDeviceEnumerator();

		[Test, Explicit]
		public void ChangeDefaultSound()
		{
		}


		/// <summary>
		/// change default sound card
		/// </summary>
		[Test, Explicit]
		public void ChangeDefaultSoundcard()
		{
			// Both calls return with no change unless SoundcardHandler already holds a
			// synchronization context and the OS major version is above 5.
			SoundcardHandler.SwitchDefaultSoundcardFromAudiometerToSilent();
			SoundcardHandler.RestoreDefaultSoundcardFromSilent();
		}
	}
}
