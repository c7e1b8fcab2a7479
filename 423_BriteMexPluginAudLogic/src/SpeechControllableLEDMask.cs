/*
 * Gives the speech LED mask in Manual mode and the shared default NoLEDMask in every other mode.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class SpeechControllableLEDMask : DeviceLEDMask
	{
		internal override LEDMask ProvideLEDMask(TM activeTM)
		{
			if (activeTM == TM.Manual)
			{
				return new SpeechControllableSpeechLEDMask();
			}
			return Logic.LEDMask.Default;
		}
	}
}
