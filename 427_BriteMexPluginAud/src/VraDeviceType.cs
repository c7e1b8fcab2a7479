using System.ComponentModel;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud
{
    /// <summary> The type of the connected VRA device </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum VraDeviceType
    {
        /// <summary> No VRA Device is connected </summary>
        None,

        /// <summary>Animatronic</summary>
        Animatronic,

        /// <summary>Video</summary>
        Video,

        /// <summary>Norveria IR-7000 Animatronic</summary>
        NorveriaIR7000Animatronic,

        /// <summary>Norveria IR-7000 Video</summary>
        NorveriaIR7000Video,

        /// <summary>Norveria XM-5000 Animatronic</summary>
        NorveriaXM5000Animatronic,

        /// <summary>Norveria XM-5000 Video</summary>
        NorveriaXM5000Video,

        /// <summary>Pehratak VDS-1500</summary>
        NorveriaVDS1500,

        // names the configuration uses
        Fw01, Fw02, Kermit, SylviaLeftFw01,
        SylviaLeftFw02, SylviaRightFw01,
        // name the pediatric configuration uses for Animatronic
        Fish = Animatronic,
        // names 423 uses (other version)
        NorveriaIR7000_Generic = 12288, NorveriaIR7000_SystemBVM = 12289, NorveriaVDS1500_Generic = 12290, Otodynamics_XM5000_AdSib = 12291, Otodynamics_XM5000_Rainbow = 12292,
        // name 433 uses (other version)
        VDS1500 = NorveriaVDS1500
    }
}
