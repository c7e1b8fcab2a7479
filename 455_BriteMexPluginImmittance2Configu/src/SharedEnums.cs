using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Member order follows ascending frequency; converters hide members by name, so renaming one
    /// breaks license filtering.
    /// </summary>
    public enum ProbeToneFrequency
    {

        Freq226,
        Freq678,
        Freq800,
        Freq1000,
        // Members of the version the callers use.
        Hz226 = Freq226,
        Hz678 = Freq678,
        Hz800 = Freq800,
        Hz1000 = Freq1000,
    }


    /// <summary>
    /// Freq250Hz, Freq3kHz and Freq6kHz are hidden when choosing presentation order.
    /// </summary>
    public enum ReflexSignalType
    {
        Freq250Hz,
        Freq500Hz,
        Freq1kHz,
        Freq2kHz,
        Freq3kHz,
        Freq4kHz,
        Freq6kHz,
        BBN,
        LBN,
        HBN,
        // Members of the version the callers use (imm458): the settings adapters' names; tones and
        // noises they name as aliases, the device signal codes and the other stimuli with codes of their own
        // (those not offered in the option grid, which offers this version's tones and noises).
        Frequency500 = Freq500Hz,
        Frequency1000 = Freq1kHz,
        Frequency2000 = Freq2kHz,
        Frequency4000 = Freq4kHz,
        Broadband = BBN,
        HighPassNoise = HBN,
        [System.ComponentModel.Browsable(false)] EI_RST_INS = 36864,
        [System.ComponentModel.Browsable(false)] EI_RST_PUL = 36865,
        [System.ComponentModel.Browsable(false)] EI_RST_NW1 = 36866,
        [System.ComponentModel.Browsable(false)] EI_RST_NW2 = 36867,
        [System.ComponentModel.Browsable(false)] EI_RST_SW1 = 36868,
        [System.ComponentModel.Browsable(false)] EI_RST_SW2 = 36869,
        [System.ComponentModel.Browsable(false)] EI_RST_PW1 = 36870,
        [System.ComponentModel.Browsable(false)] EI_RST_PW2 = 36871,
        [System.ComponentModel.Browsable(false)] EI_RST_SN = 36872,
        [System.ComponentModel.Browsable(false)] EI_RST_SINXSINX = 36873,
        [System.ComponentModel.Browsable(false)] SweptTone500To1500 = 36874,
        [System.ComponentModel.Browsable(false)] SweptTone1250To2500 = 36875,
        [System.ComponentModel.Browsable(false)] NarrowBandNoise = 36876,
        [System.ComponentModel.Browsable(false)] Patterned = 36877,
        [System.ComponentModel.Browsable(false)] OlivoCochlear = 36878,
        [System.ComponentModel.Browsable(false)] Vibration = 36879,
        [System.ComponentModel.Browsable(false)] Middle_Latency = 36880,
        [System.ComponentModel.Browsable(false)] Inherent = 36881,
        [System.ComponentModel.Browsable(false)] Long_Latency = 36882,
        [System.ComponentModel.Browsable(false)] LowReflex = 36883,
        [System.ComponentModel.Browsable(false)] Stapes = 36884,
    }

    /// <summary>
    /// Ordered from most to least negative; the limited converter hides Minus450 through Minus600,
    /// leaving Minus400 to Minus100.
    /// </summary>
    public enum MinimumPressure
    {
        Minus600,
        Minus550,
        Minus500,
        Minus450,
        Minus400,
        Minus350,
        Minus300,
        Minus250,
        Minus200,
        Minus150,
        Minus100,
        // Members of the version the callers use.
        n600 = Minus600,
        n550 = Minus550,
        n500 = Minus500,
        n450 = Minus450,
        n400 = Minus400,
        n350 = Minus350,
        n300 = Minus300,
        n250 = Minus250,
        n200 = Minus200,
        n150 = Minus150,
        n100 = Minus100,
    }

    /// <summary>
    /// Ordered ascending; the limited converter hides Plus250 through Plus400, leaving Plus100 to
    /// Plus200.
    /// </summary>
    public enum MaximumPressure
    {
        Plus100,
        Plus150,
        Plus200,
        Plus250,
        Plus300,
        Plus350,
        Plus400,
        // Members of the version the callers use.
        p100 = Plus100,
        p150 = Plus150,
        p200 = Plus200,
        p250 = Plus250,
        p300 = Plus300,
        p350 = Plus350,
        p400 = Plus400,
    }
}
