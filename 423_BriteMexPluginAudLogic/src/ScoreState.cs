namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>How a presented word, phoneme or sentence item was scored.</summary>
    public enum ScoreState
    {
        Undefined, NotScored, Scored, Correct, CorrectAnswer, Wrong, Error, IncorrectAnswer, PartlyCorrect,
        Missing, Skipped, Unheard, Plus, Minus, Number, PhonemicallyAccepted, PhonemicallyRejected,
        ScoredToCorrect, ScoredToWrong, InWordMode, InPhonemeMode
    }
}
