/*
 * Speech measurement kinds: the first five are numbered 0 to 4, and the last two are given
 * explicit values.
 */
namespace BriteMex.Plugin.Aud.RequiredMeasurements.Interface {
    public enum SpeechMeasType {
        Srt,
        Sdt,
        Mcl,
        Ucl,
        Wrs,
        // Names 423 uses (other version)
        Srt_70 = 12288, Uc = 12289
    }
}
