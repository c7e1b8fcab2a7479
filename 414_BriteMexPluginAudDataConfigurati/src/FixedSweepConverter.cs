using System;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Type converter together with static dropdownlist for measurementtypeconcepts 
    /// <para>adapts local property grid views and zipfiles.</para>
    /// </summary>
    public class FixedSweepConverter : BoolTypeConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedSweepConverter"/> class.
        /// </summary>
        public FixedSweepConverter()
            : base(typeof(StringResource), "SweepFrequencyTest", "FixedFrequencyTest")
        {
        }
    }
}
