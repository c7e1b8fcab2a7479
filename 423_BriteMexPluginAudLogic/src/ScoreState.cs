namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>How a presented word, phoneme or sentence item was scored.</summary>
    public enum ScoreState
    {
        Undefined, NotScored, Scored, Correct, CorrectAnswer, Wrong, Error, IncorrectAnswer, PartlyCorrect,
        Missing, Skipped, Unheard, Plus, Minus, Number, PhonemicallyAccepted, PhonemicallyRejected,
        ScoredToCorrect, ScoredToWrong, InWordMode, InPhonemeMode,

        // 433's score control names (other version). A line not yet scored that a
        // toggle makes Plus (its comment: Minus -> Plus -> Undefined -> Plus);
        Undefined_Plus = Undefined,
        // the undefined start of a line scored by number of phonemes (neither live speech nor word counting);
        Error_Undefined = 22902,
        // a line with identified items whose items are still to be scored.
        Undefined_Unsettled = 22903
    }
}
