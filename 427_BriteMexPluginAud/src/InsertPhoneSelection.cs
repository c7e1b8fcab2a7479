using System.ComponentModel;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes insert phone selection.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum InsertPhoneSelection
    {
        /// <summary>Binaural.</summary>
        Binaural,
        /// <summary>Monaural.</summary>
        Monaural,
        /// <summary>Left.</summary>
        Left,
        // names the configuration defaults use
        UpperArmStandard = Binaural,
        // names of the version 424 uses
        TDH = 12288, Tubal_IP30 = 12289,
        // names 423 uses (other version)
        Stereo = 12290,
        // names the audiometer driver (413) uses
        Mono = Monaural,
        // names the Itera/Xeta driver (418) uses
        Insert = 20480,
        MonoInsert = 20481,
    }
}
