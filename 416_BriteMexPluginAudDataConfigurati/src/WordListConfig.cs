namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// The word list scoring setup edited together in the word list setup dialog.
	/// </summary>
	public class WordListConfig
	{
		public ScoreCounterMode ScoreCounterMode { get; set; }

		public int Pause { get; set; }

		public WordCounterMode WordCounterMode { get; set; }

		public WordListMode WordListMode { get; set; }

		public AutoScoreMode AutoScoreMode { get; set; }

		public int FixedNumberOfPhonemes { get; set; }

		public int TotalWordCount { get; set; }

		public bool AlwaysScorePhonemesNumerically { get; set; }

		public bool CalculateWordScore { get; set; }	}
}
