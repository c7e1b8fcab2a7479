using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// One sentence of a QuickSIN list as the score control shows it: its words (split on single
	/// spaces like SentenceData.GetWords), where it is (signed list id, index in the list), its SNR
	/// and, for a configured list, its start and end in the list's wave file in msec. A sentence
	/// rebuilt from stored data has no times. A blank sentence (new Sentence()) has no words.
	/// </summary>
	public class Sentence : ObservableCollection<SentenceWord>
	{
		private string text;
		private bool isSelected;
		private bool shouldIconsBeHidden;
		private PauseStopPlay playState = PauseStopPlay.Stop;

		public Sentence()
		{
			IndexInList = -1;
		}

		/// <summary>
		/// A sentence of a configured list; the start and end are the times of the recording that
		/// additionalInfo selects.
		/// </summary>
		internal static Sentence CreateFrom(SentenceDataTime sentenceDataTime, int indexInList, int signedListId, QuickSin.CreateSentenceInfo additionalInfo)
		{
			var sentence = CreateFrom((SentenceData)sentenceDataTime, indexInList, signedListId);
			sentence.Start = additionalInfo.GetStart(sentenceDataTime);
			sentence.End = additionalInfo.GetEnd(sentenceDataTime);
			return sentence;
		}

		/// <summary>
		/// The scorable words are those whose indexes are in ScoreAbleWords; all words start
		/// Undefined (UpdateMarkingsFrom sets the stored scores).
		/// </summary>
		internal static Sentence CreateFrom(SentenceData sentenceData, int indexInList, int signedListId)
		{
			var sentence = new Sentence
			{
				text = sentenceData.Sentence,
				SNRNumber = sentenceData.Snr,
				IndexInList = indexInList,
				SignedListID = signedListId
			};
			if (sentenceData.Sentence != null)
			{
				var words = sentenceData.GetWords();
				for (int index = 0; index < words.Length; index++)
				{
					var isScorable = sentenceData.ScoreAbleWords != null && sentenceData.ScoreAbleWords.GenericContains((byte)index);
					sentence.Items.Add(new SentenceWord(sentence, words[index], index, isScorable));
				}
			}
			return sentence;
		}

		public int SignedListID { get; private set; }

		public int IndexInList { get; private set; }

		/// <summary>
		/// Start in the list's wave file in msec; null for a sentence from stored data.
		/// </summary>
		public int? Start { get; private set; }

		public int? End { get; private set; }

		/// <summary>
		/// The signal-to-noise ratio the sentence is recorded at, in the units of the stored Snr
		/// (channel 2 is set to channel 1 minus it when speech and noise are separated).
		/// </summary>
		public int SNRNumber { get; private set; }

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (isSelected == value)
					return;
				isSelected = value;
				OnPropertyChanged(new PropertyChangedEventArgs("IsSelected"));
			}
		}

		/// <summary>
		/// The play state shown by the sentence's icons (Play while it plays, Pause or Stop when
		/// paused at or rewound to its start).
		/// </summary>
		public PauseStopPlay PlayState
		{
			get { return playState; }
			set
			{
				if (playState == value)
					return;
				playState = value;
				OnPropertyChanged(new PropertyChangedEventArgs("PlayState"));
			}
		}

		public bool Should_Icons_Be_Hidden
		{
			get { return shouldIconsBeHidden; }
			set
			{
				if (shouldIconsBeHidden == value)
					return;
				shouldIconsBeHidden = value;
				OnPropertyChanged(new PropertyChangedEventArgs("Should_Icons_Be_Hidden"));
			}
		}

		public int NumberOfScoredWords
		{
			get { return Items.Count(word => word.IsScorable && word.ScoreState == ScoreState.Scored); }
		}

		public int NumberOfScorableWords
		{
			get { return Items.Count(word => word.IsScorable); }
		}

		/// <summary>
		/// Every scorable word has a score (the sentence has been played or read from stored data).
		/// </summary>
		internal bool IsWellDefined
		{
			get { return Items.All(word => !word.IsScorable || word.ScoreState != ScoreState.Undefined); }
		}

		internal bool IsLastSentence()
		{
			return IndexInList == QuickSINScoreControl.NumberOfSentencesInATest - 1;
		}

		/// <summary>
		/// The sentence is being played: its Undefined scorable words become NotScored, so they can
		/// be scored and the sentence counts as played. Scores already given are kept.
		/// </summary>
		internal void MakeWellDefined()
		{
			foreach (var word in Items.Where(word => word.IsScorable && word.ScoreState == ScoreState.Undefined))
			{
				word.ScoreState = ScoreState.NotScored;
			}
		}

		internal void MakeUndefined()
		{
			foreach (var word in Items.Where(word => word.IsScorable))
			{
				word.ScoreState = ScoreState.Undefined;
			}
		}

		internal void HideScoreStates()
		{
			foreach (var word in Items)
			{
				word.IsScoreStateHidden = true;
			}
		}

		internal void ShowScoreStates()
		{
			foreach (var word in Items)
			{
				word.IsScoreStateHidden = false;
			}
		}

		/// <summary>
		/// Scorable words in the stored ScoredWords become Scored, the other scorable words
		/// NotScored.
		/// </summary>
		internal void UpdateMarkingsFrom(SentenceData sentenceData)
		{
			foreach (var word in Items.Where(word => word.IsScorable))
			{
				var isScored = sentenceData.ScoredWords != null && sentenceData.ScoredWords.GenericContains((byte)word.IndexInSentence);
				word.ScoreState = isScored ? ScoreState.Scored : ScoreState.NotScored;
			}
		}

		/// <summary>
		/// The stored form: text, SNR and the indexes of the scorable and of the scored words.
		/// </summary>
		internal SentenceData ToInternalFormat()
		{
			var scoreAbleWords = new ByteList();
			var scoredWords = new ByteList();
			foreach (var word in Items.Where(word => word.IsScorable))
			{
				scoreAbleWords.Add((byte)word.IndexInSentence);
				if (word.ScoreState == ScoreState.Scored)
					scoredWords.Add((byte)word.IndexInSentence);
			}
			return new SentenceData
			{
				Sentence = text,
				Snr = SNRNumber,
				ScoreAbleWords = scoreAbleWords,
				ScoredWords = scoredWords
			};
		}
	}
}
