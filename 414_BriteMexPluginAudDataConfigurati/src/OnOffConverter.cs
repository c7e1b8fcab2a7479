using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Type converter together with static dropdownlist for onoff concepts
    /// <para>adapts local property grid views and zipfiles.</para>
    /// </summary>
    public class OnOffConverter : BoolTypeConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnOffConverter"/> class.
        /// </summary>
        public OnOffConverter()
            : base(typeof(StringResource), "Off", "On")
        {
        }
    }
}
