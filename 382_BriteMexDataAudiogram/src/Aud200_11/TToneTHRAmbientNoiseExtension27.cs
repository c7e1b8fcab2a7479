using System;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_11
{
	/// <summary>
	/// Array of 27 TToneTHRAmbientNoiseExtension.
	/// </summary>
	public class TToneTHRAmbientNoiseExtension27 : ArrayOf<TToneTHRAmbientNoiseExtension>
	{
        /// <summary>
        /// Gets the size of this array
        /// </summary>
        /// <returns>The size of this array</returns>
        protected override int GetSize()
        {
            // The fixed size of 27 entries is part of the stored layout. Changing it changes how
            // sessions are saved and read.
            return 27;
        }
    }
}
