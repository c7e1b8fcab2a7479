/*
 * Holds the Sentence objects of one QuickSIN list as an observable collection. It is built either
 * from a list file or from a stored SentenceList, and ToInternalFormat turns it back into the
 * stored form. A negative SignedListId marks a practice list, which changes the display name, and
 * lists sort by SignedListId. Score totals and state changes are summed over, or passed to, every
 * sentence.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI
{
	class UISentenceList : ObservableCollection<Sentence>, IComparable<UISentenceList>
	{
		/// <summary>
		/// Plain list id from the file, used only to pick the letter in a practice list's name.
		/// </summary>
		private int listId;

		/// <summary>
		/// Reads only the first NumberOfSentencesInATest raw sentences, so the file must hold at
		/// least that many or indexing throws.
		/// </summary>
		internal static UISentenceList CreateFrom(SentenceListFile sentenceListFile, UI.QuickSin.CreateSentenceInfo additionalInfo)
		{
			var sentenceList = new UISentenceList
			{
				SignedListId = sentenceListFile.SignedListId,
				listId = sentenceListFile.ListId
			};
			
			var rawSentenceList = sentenceListFile.RawSentenceList.ToArray();

			for (int sentenceIndex = 0; sentenceIndex < QuickSINScoreControl.NumberOfSentencesInATest; sentenceIndex++)
			{
				var sentence = Sentence.CreateFrom(rawSentenceList[sentenceIndex], sentenceIndex, sentenceList.SignedListId, additionalInfo);
				sentenceList.Items.Add(sentence);
			}

			return sentenceList;
		}

		/// <summary>
		/// Both ids come from the one stored ListId, and TestNumber is set only on this path.
		/// </summary>
		internal static UISentenceList CreateFrom(SentenceList sentenceList, int testNumber)
		{
			var uiSentenceList = new UISentenceList
			{
				SignedListId = sentenceList.ListId,
				listId = sentenceList.ListId,
				TestNumber = testNumber
			};

			var rawSentenceList = sentenceList.RawSentenceList.ToArray();

			for (int sentenceIndex = 0; sentenceIndex < QuickSINScoreControl.NumberOfSentencesInATest; sentenceIndex++)
			{
				var sentence = Sentence.CreateFrom(rawSentenceList[sentenceIndex], sentenceIndex, uiSentenceList.SignedListId);
				uiSentenceList.Items.Add(sentence);
			}

			return uiSentenceList;
		}
	
		public int SignedListId { get; set; }
		internal int? TestNumber { get; set; }
		
		internal bool IsPracticeList {  get { return SignedListId < 0; } }
		
		/// <summary>
		/// Practice lists are named by a letter from listId, others by their signed number; for
		/// example SignedListId 3 gives List, a space, then 3.
		/// </summary>
		public string ListName
		{
			get
			{
				if (IsPracticeList)
				{
					return AudStringResources.Practice + AudStringResources.Space + StringUtil.Int2UpperCaseLetter(listId);
				}
				else
				{
					return AudStringResources.List + AudStringResources.Space + SignedListId;
				}
			}
		}

		/// <summary>
		/// All is true on an empty collection, so a list with no sentences counts as well defined.
		/// </summary>
		internal bool IsWellDefined { get { return Items.All(sentence => sentence.IsWellDefined); } }

		internal int NumberOfScoredWords
		{
			get
			{
				// Sums the per-sentence counts, starting from 0 when the list is empty.
				return Items.Aggregate(0, (sum, sentence) => sum + sentence.NumberOfScoredWords);
			}
		}
		internal int NumberOfScorableWords
		{
			get
			{
				return Items.Aggregate(0, (sum, sentence) => sum + sentence.NumberOfScorableWords);
			}
		}

		internal void HideScoreStates()
		{
			foreach (var sentence in Items)
			{
				sentence.HideScoreStates();
			}
		}

		internal void ShowScoreStates()
		{
			foreach (var sentence in Items)
			{
				sentence.ShowScoreStates();
			}
		}

		internal void MakeUndefined()
		{
			foreach (var sentence in Items)
			{
				sentence.MakeUndefined();
			}
		}

		internal SentenceList ToInternalFormat()
		{
			// ListId takes the signed id, so the practice sign is kept when the list is stored.
			var aud200SentenceList = new SentenceList
				{
					ListId = SignedListId,
					RawSentenceList = (NorsaVel.BinarySerializer.VarList<SentenceData>)Items.Select(sentence => sentence.ToInternalFormat()).ToArray()
				};
			
			return aud200SentenceList;
		}

		/// <summary>
		/// Orders ascending by SignedListId, which puts practice lists with negative ids before
		/// numbered lists.
		/// </summary>
		public int CompareTo(UISentenceList other)
		{
			if (SignedListId == other.SignedListId) return 0;
			return SignedListId > other.SignedListId ? 1 : -1;
		}
	}
}
