using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Weber states - Off, Abbreviated or Extended</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum WeberSelection
    {
        /// <summary>Off</summary>
        Off,

        /// <summary>Abbreviated</summary>
        Abbreviated,

        /// <summary>Extended</summary>
        Extended,
    };
}
