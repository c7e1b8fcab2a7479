using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// The QuickSIN lists of the score control: those of the test being played (built from the
	/// configuration and the selected lists, in playing order) or those of a stored test. Keeps
	/// the current sentence (a list id and an index in that list; -1 is before the list's first
	/// sentence) and the previous one, which the top row shows for scoring once the next sentence
	/// is reached. Practice lists are played but are not "real": they are neither counted nor
	/// stored.
	/// </summary>
	internal class QuickSINSentenceLists : ObservableCollection<UISentenceList>
	{
		private bool speechAndNoiseAreSeparated;

		internal QuickSINSentenceLists()
		{
			CurrentSentenceIndex = -1;
		}

		internal int CurrentListId { get; private set; }

		internal int CurrentSentenceIndex { get; private set; }

		internal Sentence CurrentSentence { get; private set; }

		/// <summary>
		/// The sentence played before the current one. At the end of the last list MoveForward
		/// keeps the last sentence current, and it is then its own previous sentence.
		/// </summary>
		internal Sentence PreviousSentence { get; private set; }

		/// <summary>
		/// The sentence after the current one, across lists; the current list's first one before
		/// it has started; null after the last sentence of the last list.
		/// </summary>
		internal Sentence NextSentence
		{
			get
			{
				var list = CurrentList;
				if (list == null)
					return null;
				if (CurrentSentenceIndex + 1 < list.Count)
					return list[CurrentSentenceIndex + 1];
				var nextList = ListAfter(list);
				return nextList == null || nextList.Count == 0 ? null : nextList[0];
			}
		}

		internal bool Is_Playing_The_Last_Sentence_Of_The_Current_List
		{
			get { return CurrentSentence != null && CurrentSentence.IsLastSentence(); }
		}

		internal bool IsPlayingLastList
		{
			get { return CurrentList != null && ListAfter(CurrentList) == null; }
		}

		internal bool IsPlayingLastSentence
		{
			get { return IsPlayingLastList && Is_Playing_The_Last_Sentence_Of_The_Current_List; }
		}

		internal int NumberOfRealLists
		{
			get { return RealLists.Count(); }
		}

		internal int NumberOfScoredRealWords
		{
			get { return RealLists.Sum(list => list.NumberOfScoredWords); }
		}

		internal int NumberOfScorableRealWords
		{
			get { return RealLists.Sum(list => list.NumberOfScorableWords); }
		}

		/// <summary>
		/// Real lists whose every sentence has been played (or read from stored data).
		/// </summary>
		internal int GetNumberOfStorableLists()
		{
			return StorableLists.Count();
		}

		internal bool Can_Anything_Be_Stored
		{
			get { return GetNumberOfStorableLists() > 0; }
		}

		internal bool Can_Everything_Be_Stored
		{
			get { return Can_Anything_Be_Stored && GetNumberOfStorableLists() == NumberOfRealLists; }
		}

		/// <summary>
		/// Builds the lists of a new test: the configured list files that the sentence settings
		/// select for the test type, in the order the file selector plays them (the same
		/// GetNextSentenceList walk, on settings of its own so the selector's cursor is not moved).
		/// Returns false when no list is selected.
		/// </summary>
		internal bool InitializeFrom(IQuickSinConfiguration quickSinConfiguration, VarList<QuickSinLists> allQuickSinLists, bool speechAndNoiseAreSeparated, QuickSinTestType testType)
		{
			Clear();
			ResetCurrentSentence(0);
			this.speechAndNoiseAreSeparated = speechAndNoiseAreSeparated;

			var settings = new QuickSinSentenceSettings { AllQuickSINLists = allQuickSinLists };
			var additionalInfo = new QuickSin.CreateSentenceInfo(speechAndNoiseAreSeparated, testType);
			SentenceListFile sentenceListFile;
			while ((sentenceListFile = settings.GetNextSentenceList(quickSinConfiguration, testType)) != null)
			{
				Add(UISentenceList.CreateFrom(sentenceListFile, additionalInfo));
			}

			if (Count == 0)
				return false;
			ResetCurrentSentence(this[0].SignedListId);
			return true;
		}

		/// <summary>
		/// Shows the lists of the stored test with this number (no lists when there is none); the
		/// scores are set by UpdateMarkingsFrom.
		/// </summary>
		internal void InitializeFrom(List<QuickSINTestData> quickSinData, int? testNumber)
		{
			Clear();
			ResetCurrentSentence(0);
			if (quickSinData == null || !testNumber.HasValue)
				return;

			var testData = quickSinData.FirstOrDefault(data => data.TestNumber == testNumber.Value);
			if (testData == null || testData.SentencesListList == null)
				return;

			foreach (var sentenceList in testData.SentencesListList.ToArray())
			{
				Add(UISentenceList.CreateFrom(sentenceList, testNumber.Value));
			}
			if (Count > 0)
				ResetCurrentSentence(this[0].SignedListId);
		}

		/// <summary>
		/// Sets the stored scores on the lists with the stored lists' ids.
		/// </summary>
		internal void UpdateMarkingsFrom(VarList<SentenceList> sentencesListList)
		{
			if (sentencesListList == null)
				return;
			foreach (var storedList in sentencesListList.ToArray())
			{
				var list = this.FirstOrDefault(uiList => uiList.SignedListId == storedList.ListId);
				if (list == null)
					continue;
				var storedSentences = storedList.RawSentenceList.ToArray();
				for (int index = 0; index < list.Count && index < storedSentences.Length; index++)
				{
					list[index].UpdateMarkingsFrom(storedSentences[index]);
				}
			}
		}

		internal void ShowAllMarkings()
		{
			foreach (var list in this)
			{
				list.ShowScoreStates();
			}
		}

		internal void MakeUndefined()
		{
			foreach (var list in this)
			{
				list.MakeUndefined();
			}
		}

		/// <summary>
		/// Moves to the sentence with this index in the list with this signed id; the sentence
		/// before it (across lists) becomes the previous one. Unless onlySetIndexes, the selection
		/// marks follow: only the new current sentence stays selected.
		/// </summary>
		internal void SetCurrentSentence(int newListId, int newSentenceIndex, bool onlySetIndexes)
		{
			CurrentListId = newListId;
			CurrentSentenceIndex = newSentenceIndex;
			var list = CurrentList;
			CurrentSentence = list != null && newSentenceIndex >= 0 && newSentenceIndex < list.Count ? list[newSentenceIndex] : null;
			PreviousSentence = CurrentSentence == null ? null : SentenceBefore(list, newSentenceIndex);

			if (onlySetIndexes)
				return;
			foreach (var sentence in this.SelectMany(uiList => uiList))
			{
				sentence.IsSelected = sentence == CurrentSentence;
			}
		}

		/// <summary>
		/// The current sentence becomes the previous one and the next one becomes current. After
		/// the last sentence of the last list there is no next one: the last sentence stays
		/// current (and is also the previous one), so it can still be scored and replayed.
		/// </summary>
		internal void MoveForward()
		{
			var list = CurrentList;
			if (list == null)
				return;
			if (CurrentSentence == null)
			{
				// Before the list's first sentence.
				SetCurrentSentence(CurrentListId, CurrentSentenceIndex + 1, true);
				return;
			}
			var next = NextSentence;
			PreviousSentence = CurrentSentence;
			if (next == null)
				return;
			CurrentListId = next.SignedListID;
			CurrentSentenceIndex = next.IndexInList;
			CurrentSentence = next;
		}

		/// <summary>
		/// Shows the play state on the current sentence's icons.
		/// </summary>
		internal void SetPlayState(PauseStopPlay playState)
		{
			if (CurrentSentence == null)
				return;
			CurrentSentence.PlayState = playState;
			CurrentSentence.Should_Icons_Be_Hidden = false;
		}

		/// <summary>
		/// The storable lists as a test to store under this number, or null when there is none
		/// (a test of practice lists only, or no list played to its end).
		/// </summary>
		internal QuickSINTestData PartlyToInternalFormat(int testNumber, QuickSinTestType testType)
		{
			var storableLists = StorableLists.ToArray();
			if (storableLists.Length == 0)
				return null;
			return new QuickSINTestData
			{
				TestNumber = testNumber,
				TestType = testType,
				UsingSeparatedLists = speechAndNoiseAreSeparated,
				SentencesListList = (VarList<SentenceList>)storableLists.Select(list => list.ToInternalFormat()).ToArray()
			};
		}

		private IEnumerable<UISentenceList> RealLists
		{
			get { return this.Where(list => !list.IsPracticeList); }
		}

		private IEnumerable<UISentenceList> StorableLists
		{
			get { return RealLists.Where(list => list.IsWellDefined); }
		}

		private UISentenceList CurrentList
		{
			get { return this.FirstOrDefault(list => list.SignedListId == CurrentListId); }
		}

		private UISentenceList ListAfter(UISentenceList list)
		{
			var index = IndexOf(list);
			return index + 1 < Count ? this[index + 1] : null;
		}

		private Sentence SentenceBefore(UISentenceList list, int sentenceIndex)
		{
			if (sentenceIndex > 0)
				return list[sentenceIndex - 1];
			var index = IndexOf(list);
			if (index <= 0)
				return null;
			var listBefore = this[index - 1];
			return listBefore.Count == 0 ? null : listBefore[listBefore.Count - 1];
		}

		private void ResetCurrentSentence(int listId)
		{
			CurrentListId = listId;
			CurrentSentenceIndex = -1;
			CurrentSentence = null;
			PreviousSentence = null;
		}
	}
}
