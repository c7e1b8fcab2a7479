/*
 * Base for LED masks: Mask answers per LED and channel, and Default lazily creates one shared
 * NoLEDMask on first access.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	abstract class LEDMask
	{
		private static LEDMask _default;

		internal static LEDMask Default
		{
			get
			{
				if (_default == null)
				{
					_default = new NoLEDMask();
				}
				return _default;
			}
		}

		internal abstract bool Mask(AcpKeyId ledId, Channel channel);
	}
}
