/*
 * This provider gives the shared default NoLEDMask for every test mode.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class DeviceNoLEDMask : DeviceLEDMask
	{
		internal override LEDMask ProvideLEDMask(TM activeTM)
		{
			return Logic.LEDMask.Default;
		}
	}
}
