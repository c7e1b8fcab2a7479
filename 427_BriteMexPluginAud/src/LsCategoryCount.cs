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
        Ten = Eleven,
        // names the loudness-scaling responder (433) uses. LS50 and Eleven7x1 are the
        // 11-button layout, Seven9x1 the 7-button one; Three (the responder's first count, before a
        // test sets its own) has no counterpart.
        LS50 = Eleven,
        Eleven7x1 = Eleven,
        Seven9x1 = Seven,
        Three = 22600
    }
}
