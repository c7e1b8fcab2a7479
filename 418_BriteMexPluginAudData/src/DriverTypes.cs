/*
 * Enumerations for signal types, output routes, transducers, one driver error code and device
 * brands. Several members carry explicit values, so their numeric codes matter, and inserting or
 * reordering the implicit members would change theirs.
 */
namespace BriteMex.Plugin.Aud.Data
{
    enum SignalType
    {
        PureTone,
        WarbleTone,
        NarrowBandNoise,
        WhiteNoise,
        SpeechNoise,
        CD1,
        CD2,
        MIC1,
        MIC2,
        TalkOver,
        Mixed,
        /// <summary>
        /// Numbering restarts at 20 here, so the three members after it get 21, 22 and 23.
        /// </summary>
        Muted = 20,
        InternalSignalMuxIsMuxGnd,
        InternalSignalMuxIsMuxAtt,
        InternalSignalMuxIsMuxCodecOut,
    }

    enum SignalOutput
    {
        NotSelected = -1,
        ACLeft = 0,
        ACRight = 1,
        BC = 2,
        SPorFFLeft = 5,
        SPorFFRight = 6,
        ACBin = 7,
        BCBin = 8,
        Unknown = 9,
        NotSelectedRemapped = 10,
    }
    enum Transducer
    {
        NotSelected = 0,
        HDA200,
        TDH39,
        EarTone,
        B71,
        SPEAKERS = 7,
        AdditionalACorSP = 10,
        AdditionalBC = 11,
        MonoEarTone = 12,
        Unknown = -32767,
    }
    enum DriverErrors
    {
        OutOfRange = 200,
    }


    enum Brands
    {
        Da65,
        Sd28,
        Itera,
        IteraII,
        Xeta,
        Unknown = -1
    }
}
