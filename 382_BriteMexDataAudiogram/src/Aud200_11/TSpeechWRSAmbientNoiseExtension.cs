using System;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_11
{
	/// <summary>
	/// Array of 36 TToneTHRAmbientNoiseExtension.
	/// </summary>
	public class TSpeechWRSAmbientNoiseExtension : ArrayOf<TToneTHRAmbientNoiseExtension>
	{
        /// <summary>
        /// Gets the size of this array
        /// </summary>
        /// <returns>The size of this array</returns>
        protected override int GetSize()
        {
            // The fixed size of 36 entries is part of the stored layout, so it must not change for
            // existing data.
            return 36;
        }
    }
}
