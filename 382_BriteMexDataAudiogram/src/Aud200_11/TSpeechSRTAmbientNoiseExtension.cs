using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_11
{
	/// <summary>
	/// Array of 18 TToneTHRAmbientNoiseExtension.
	/// </summary>
	public class TSpeechSRTAmbientNoiseExtension : ArrayOf<TToneTHRAmbientNoiseExtension>
	{
        /// <summary>
        /// Gets the size of this array
        /// </summary>
        /// <returns>The size of this array</returns>
        protected override int GetSize()
        {
            // The fixed size of 18 entries is part of the stored layout, so it must not change for
            // existing data.
            return 18;
        }
    }
}
