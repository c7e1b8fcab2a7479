using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Type converter together with static dropdownlist for yesno concepts 
    /// <para>adapts local property grid views and zipfiles.</para>
    /// </summary>
    public class YesNoConverter : BoolTypeConverterBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YesNoConverter"/> class.
        /// </summary>
        public YesNoConverter()
            : base(typeof(StringResource), "No", "Yes")
        {
        }
    }
}
