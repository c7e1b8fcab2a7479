/*
 * Immutable result of scoring one speech-test item: the scored line of text, an optional item
 * within it, the score state and phoneme counts, all exposed through read-only properties.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// A default instance has every nullable field null and Score at the default value of
    /// ScoreState.
    /// </summary>
    public struct ScoreInfo
    {
        private readonly int? _scoredLineOfText;
        private readonly int? _scoredLotItem;
        private readonly ScoreState _score;
        private readonly int? _phonemeCount;
        private readonly int? _phonemesScored;
        /// <summary>
        /// Leaves ScoredLotItem null; the five-argument constructor sets it.
        /// </summary>
        public ScoreInfo(int? scoredLineOfText, ScoreState score, int? phonemeCount, int? phonemesScored)
        {
            _score = score;
            _scoredLineOfText = scoredLineOfText;
            _phonemeCount = phonemeCount;
            _phonemesScored = phonemesScored;
            _scoredLotItem = null;
        }

        public ScoreInfo(int? scoredLineOfText, int? scoredLotItem, ScoreState score, int? phonemeCount, int? phonemesScored)
        {
            _score = score;
            _scoredLineOfText = scoredLineOfText;
            _phonemeCount = phonemeCount;
            _phonemesScored = phonemesScored;
            _scoredLotItem = scoredLotItem;
        }

        public int? ScoredLineOfText
        {
            get { return _scoredLineOfText; }
        }

        public int? ScoredLotItem
        {
            get { return _scoredLotItem; }
        }

        public ScoreState Score
        {
            get { return _score; }
        }

        public int? PhonemeCount
        {
            get { return _phonemeCount; }
        }

        public int? PhonemesScored
        {
            get { return _phonemesScored; }
        }
    }
}
