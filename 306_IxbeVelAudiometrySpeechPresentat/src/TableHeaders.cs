/*
 * Table column kinds; with no explicit values, Index is 0 and each later member counts up to
 * StoreIndex at 13.
 */
namespace IxbeVel.Audiometry.SpeechPresentation
{
    public enum TableHeaders
    {
        Index,
        Curve,
        UnMasked,
        Masked,
        Ear,
        TestType,
        DB,
        Score,
        CorrectScore,
        SNR,
        Transducer,
        HearingAid,
        Stimulus,
        StoreIndex
    }
}
