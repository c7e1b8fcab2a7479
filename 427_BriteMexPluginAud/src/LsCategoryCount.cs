using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes loudness scaling category count.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum LsCategoryCount
    {
        /// <summary>
        /// Number of response categories offered on the loudness scale.
        /// </summary>
        Seven,
        Eleven,
        // names the configuration defaults use
        Ten = Eleven
    }
}
