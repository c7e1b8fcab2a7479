/*
 * Accepts a key only in Manual mode, only for five listed keys, and only if KeyValidator's default
 * rules accept it too.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class SpeechControllableKeyValidator : KeyValidator
	{
		internal override bool Validate(AcpKeyId keyId, TM activeTM, Channel channel)
		{
			// The && operator short-circuits, so the base rules are consulted only after the local
			// check passes.
			return LocalValidate(keyId, activeTM, channel)
				&& base.Validate(keyId, activeTM, channel);
		}

		bool LocalValidate(AcpKeyId keyId, TM activeTM, Channel channel)
		{
			if (activeTM != TM.Manual)
			{
				return false;
			}
			switch (keyId)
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
