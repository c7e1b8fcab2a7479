/*
 * Holds no values; Reset, which the constructor also calls, does nothing.
 */
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
	public class CachedValues
	{
		public CachedValues()
		{
			Reset();
		}

		public void Reset()
		{
			
		}
	}
}
