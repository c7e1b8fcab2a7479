using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud
{
    /// <summary>Source of a played sound</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    [XmlType(Namespace = "BriteMex.Plugin.Aud")]
    public enum SoundSource
    {
        /// <summary>Sound file</summary>
        File,

        /// <summary>Audio CD</summary>
        AudioCD,

        /// <summary>Line in</summary>
        LineIn,

        /// <summary>No source</summary>
        None,

        // name the signal type conversion uses for AudioCD
        CD_Reader = AudioCD,
        // names the configuration defaults use
        SoundFile = File,
        // names the demo and manual devices use
        Cd_Track1 = AudioCD, Cd_Track2 = AudioCD, File_OneChannel = File,
        // names of the version 424 uses: the audio CD (433's speech player's track choice)
        Cd = AudioCD,
        // names 423 uses (other version)
        Extern = 12289, Signal = 12290,
        // names the audiometer driver (413) uses
        AudioCd = AudioCD,
        // names 432 uses for members this enum has
        CD = AudioCD, FILE = File, LINEIN = LineIn,
        // names 432 uses (other version), no counterpart
        Internal = 28672,
        // names 433's speech player uses (other version): no counterpart
        HeadPhone = 22730, LiveSpeech = 22731,
        // names 430's monitor form uses for the CD, sound file and line-in sources
        CDIMPORTSFS = AudioCD, WAV = File, LINEINSFS = LineIn
    }
}
