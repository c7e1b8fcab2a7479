using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes manual entry mode.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ManualEntrySelection
    {
        /// <summary>
        /// Off turns manual entry off; the other values pick which kind of data is entered.
        /// </summary>
        Off,
        Standard,
        ABR,
        ASSR,
        // names the configuration uses
        Audiometry = Standard,
        // names the configuration uses
        ECochG = 4
    }
}
