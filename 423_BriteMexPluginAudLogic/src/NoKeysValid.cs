/*
 * This key validator rejects every key in every mode and on every channel.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	class NoKeysValid : KeyValidator
	{
		internal override bool Validate(AcpKeyId keyId, TM activeTM, Channel channel)
		{
			return false;
		}
	}
}
