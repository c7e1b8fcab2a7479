/*
 * This LED mask returns true for the same five keys SpeechControllableKeyValidator accepts in
 * Manual mode, and false for all others.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class SpeechControllableSpeechLEDMask : LEDMask
	{
		internal override bool Mask(AcpKeyId ledId, Channel channel)
		{
			switch (ledId)
			{
				case AcpKeyId.STANDARD_INTENSITY:
				case AcpKeyId.POLARITY:
				case AcpKeyId.NOISE:
				case AcpKeyId.STANDARD_INTENSITY_SELECT:
				case AcpKeyId.DEVICE_SPECIFIC_ACTIONS:
					return true;
			}
			return false;
		}
	}
}
