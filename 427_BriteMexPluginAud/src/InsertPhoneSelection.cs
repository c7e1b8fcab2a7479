using System.ComponentModel;
using BriteMex.Utility.LocaleUtilities;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes insert phone selection.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum InsertPhoneSelection
    {
        /// <summary>Binaural.</summary>
        Binaural,
        /// <summary>Monaural.</summary>
        Monaural
    }
}
