/*
 * Base for per-device LED mask providers. LEDMask calls ProvideLEDMask only the first time a mode
 * is requested and caches the result in this instance.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
	abstract class DeviceLEDMask
	{
		internal LEDMask LEDMask(TM activeTM)
		{
			LEDMask ret;
			if(ledMasks.TryGetValue(activeTM, out ret))
			{
				return ret;
			}
			ret = ProvideLEDMask(activeTM);
			ledMasks.Add(activeTM, ret);
			return ret;
		}

		internal abstract LEDMask ProvideLEDMask(TM activeTM);

		readonly Dictionary<TM, LEDMask> ledMasks = new Dictionary<TM, LEDMask>();
	}
}
