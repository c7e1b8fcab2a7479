using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes level in four steps.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum LevelIn4Step
    {
        /// <summary>Off.</summary>
        Off,
        /// <summary>Soft.</summary>
        Soft,
        /// <summary>Medium.</summary>
        Medium,
        /// <summary>Loud.</summary>
        Loud,
        // names of the version 424 uses
        TooLoud = 12288
    }
}
