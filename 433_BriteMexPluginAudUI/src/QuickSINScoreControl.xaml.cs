/*
 * Drives scoring of QuickSIN sentence lists in a WPF control. Navigation calls such as
 * SetCurrentSentence, MoveForward and MakeUndefined are passed to a QuickSINSentenceLists held in
 * a dependency property. Playback start, end and duration in milliseconds are worked out from the
 * current and next sentence. A second dependency property, TopSentence, is filled from the
 * previous sentence by UpdateActiveSentences and scored word by word through the mouse and menu
 * handlers. Scoring changes raise NumberOfScoredWordsHasChanged, some handlers only after
 * comparing the count before and after. IsATestUnderway is read from static view state and pushed
 * to bindings only when UpdateIsATestUnderway is called.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.QuickSin;
using BriteMex.Utility;
using WpfInput = System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
	public partial class QuickSINScoreControl : INotifyPropertyChanged
	{
		/// <summary>
		/// Registered without metadata, so the property defaults to null until
		/// UpdateActiveSentences, SetBlankTopSentence or NullifyActiveSentences assigns it.
		/// </summary>
		private static readonly DependencyProperty TopSentenceProperty = DependencyProperty.Register("TopSentence", typeof(Sentence), typeof(QuickSINScoreControl));
		private static readonly DependencyProperty QuickSinSentenceListsProperty = DependencyProperty.Register("QuickSinSentenceLists", typeof(QuickSINSentenceLists), typeof(QuickSINScoreControl));

		/// <summary>
		/// Each event starts with an empty handler, so it can be raised without a null check even
		/// when nobody has subscribed.
		/// </summary>
		internal event EventHandler CurrentSentenceIndexHasChanged = (_, __) => { };
		internal event EventHandler NumberOfScoredWordsHasChanged = (_, __) => { };
		public event PropertyChangedEventHandler PropertyChanged = (_, __) => { };
		
		/// <summary>
		/// Used as the end of play when there is no next sentence, or when continuous playback is
		/// past the last sentence of a test; in the same milliseconds as sentence Start and End
		/// this is two minutes.
		/// </summary>
		internal const int No_List_Takes_Longer_Than_This_To_Play = 120000;

		/// <summary>
		/// Caps how many raw sentences UISentenceList reads per list, and decides in
		/// CurrentEndOfPlay whether a next sentence still belongs to the test.
		/// </summary>
		internal static readonly int NumberOfSentencesInATest = 6;

		public QuickSINScoreControl()
		{
			// The lists are created before InitializeComponent, so bindings set up by the XAML
			// find an object rather than null.
			this.SentenceLists = new QuickSINSentenceLists();
			this.InitializeComponent();
		}

		internal void SetCurrentSentence(int newListId, int newSentenceIndex, bool onlySetIndexes)
		{
			SentenceLists.SetCurrentSentence(newListId, newSentenceIndex, onlySetIndexes);
		}

		/// <summary>
		/// Jumps with onlySetIndexes false and then tells listeners the index moved; reached from
		/// the "play from here" menu.
		/// </summary>
		private void ChangeCurrentSentence(Sentence sentence)
		{
			SetCurrentSentence(sentence.SignedListID, sentence.IndexInList, false);
			CurrentSentenceIndexHasChanged(this, null);
		}

		internal int CurrentListId { get { return this.SentenceLists.CurrentListId; } }
		internal int CurrentSentenceIndex { get { return this.SentenceLists.CurrentSentenceIndex; } }
		internal bool IsContinuousPlaybackEnabled { get; set; }
		internal bool Is_Playing_The_Last_Sentence_Of_The_Current_List { get { return SentenceLists.Is_Playing_The_Last_Sentence_Of_The_Current_List; } }
		internal bool IsPlayingLastList { get { return this.SentenceLists.IsPlayingLastList; } }
		internal bool IsPlayingLastSentence { get { return this.SentenceLists.IsPlayingLastSentence; } }

		/// <summary>
		/// A missing lists object or current sentence counts as already read, so callers move on
		/// instead of waiting. Otherwise the position must be strictly past End: with End 4000,
		/// position 4000 gives false and 4001 gives true.
		/// </summary>
		internal bool HasCurrentSentenceBeenRead(int positionmSec)
		{
			if (SentenceLists == null)
			{
				return true;
			}
			if (SentenceLists.CurrentSentence == null)
			{
				return true;
			}
			return positionmSec > SentenceLists.CurrentSentence.End;
		}
		/// <summary>
		/// True only when the current sentence is the last of its list and its end has been passed.
		/// </summary>
		internal bool HasLastSentenceBeenRead(int positionmSec)
		{
			if (SentenceLists == null)
			{
				return true;
			}

			return SentenceLists.Is_Playing_The_Last_Sentence_Of_The_Current_List && HasCurrentSentenceBeenRead(positionmSec);
		}

		internal int? CurrentStartOfPlay { get { return this.SentenceLists.CurrentSentence.Start; } }
		/// <summary>
		/// Picks the end of the play window: the cap without a next sentence, the current End when
		/// continuous playback is off, otherwise the next sentence's Start for indexes 0 to 4 so
		/// the gap is played too. The last sentence (index 5) runs to the cap. Example: index 2,
		/// continuous on, next Start 9500 gives 9500.
		/// </summary>
		internal int? CurrentEndOfPlay
		{
			get
			{
				if (this.SentenceLists.NextSentence == null) return No_List_Takes_Longer_Than_This_To_Play;
				if (!IsContinuousPlaybackEnabled) return SentenceLists.CurrentSentence.End;
				if (CurrentSentenceIndex < NumberOfSentencesInATest - 1) return SentenceLists.NextSentence.Start;
				return No_List_Takes_Longer_Than_This_To_Play;
			}
		}
		/// <summary>
		/// Duration is end minus start; for example start 3000 and end 7200 give 4200. A missing
		/// value is logged through OdsTrace together with the current list and sentence indexes.
		/// </summary>
		internal int CurrentPlayDuration
		{
			get
			{
				if (!CurrentStartOfPlay.HasValue)
				{
					OdsTrace.Instance.WriteErrorAndFail("QuickSINScoreControl.CurrentPlayDuration getter says: No current start of play! " + CurrentIndexes2LogString());
				}
				if (!CurrentEndOfPlay.HasValue)
				{
					OdsTrace.Instance.WriteErrorAndFail("QuickSINScoreControl.CurrentPlayDuration getter says: No current end of play! " + CurrentIndexes2LogString());
				}
				return
					CurrentEndOfPlay.Value -
					CurrentStartOfPlay.Value;
			}
		}

		/// <summary>
		/// False when there are no lists or no previous sentence, so the first sentence of a run
		/// never counts as following a list end.
		/// </summary>
		internal bool WasPreviousSentenceLastInList()
		{
			if (SentenceLists == null) return false;
			if (SentenceLists.PreviousSentence == null) return false;

			return SentenceLists.PreviousSentence.IsLastSentence();
		}

		internal bool DoesNextSentenceExist()
		{
			return SentenceLists != null && SentenceLists.NextSentence != null;
		}

		/// <summary>
		/// Static, so the value is shared by every instance of the control.
		/// </summary>
		internal static bool AreWeJumping { get; set; }
		internal bool Can_Anything_Be_Stored { get { return SentenceLists.Can_Anything_Be_Stored; } }
		internal bool Can_Everything_Be_Stored { get { return SentenceLists.Can_Everything_Be_Stored; } }

		internal Sentence TopSentence
		{
			get { return (Sentence)GetValue(TopSentenceProperty); }
			private set { SetValue(TopSentenceProperty, value); }
		}

		/// <summary>
		/// Replaces the top row with an empty Sentence. The event is raised only if the replaced
		/// sentence had at least one scored word; a null or zero old count raises nothing.
		/// </summary>
		internal void SetBlankTopSentence()
		{
			int? oldCount = TopSentence != null ? TopSentence.NumberOfScoredWords : null as int?;
			TopSentence = new Sentence();
			if (oldCount != null && oldCount > 0)
			{
				NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
			}
		}

		internal QuickSINSentenceLists SentenceLists
		{
			get { return (QuickSINSentenceLists)GetValue(QuickSinSentenceListsProperty); }
			set { SetValue(QuickSinSentenceListsProperty, value); }
		}

		/// <summary>
		/// The getter raises nothing itself; bindings see a new value only after
		/// UpdateIsATestUnderway fires PropertyChanged.
		/// </summary>
		public bool IsATestUnderway {  get { return WPFQuickSINView.IsATestUnderway; } }
		internal void UpdateIsATestUnderway()
		{
			PropertyChanged(this, new PropertyChangedEventArgs("IsATestUnderway"));
		}

		/// <summary>
		/// Clears the top row and sets the sentence index to -1 in the current list. The event
		/// fires when the before and after counts differ, for example 3 scored words before and
		/// null after.
		/// </summary>
		internal void NullifyActiveSentences()
		{
			int? oldCount = TopSentence != null ? TopSentence.NumberOfScoredWords : null as int?;
			TopSentence = null;
			SetCurrentSentence(this.CurrentListId, -1, false);
			int? newCount = TopSentence != null ? TopSentence.NumberOfScoredWords : null as int?;
			if (oldCount != newCount)
			{
				NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Shows the sentence before the current one in the top row and moves the selection from it
		/// to the current sentence. CurrentSentence must not be null here. The event fires only
		/// when the top row's scored count differs from before.
		/// </summary>
		internal void UpdateActiveSentences()
		{
			int? oldCount = TopSentence != null ? TopSentence.NumberOfScoredWords : null as int?;

			TopSentence = SentenceLists.PreviousSentence;

			if (SentenceLists.PreviousSentence != null)
			{
				SentenceLists.PreviousSentence.IsSelected = false;
			}
			SentenceLists.CurrentSentence.IsSelected = true;

			SentenceLists.CurrentSentence.MakeWellDefined();

			int? newCount = TopSentence != null ? TopSentence.NumberOfScoredWords : null as int?;
			if (oldCount != newCount)
			{
				NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Does nothing without a current sentence; rewind chooses PauseRewind, otherwise
		/// PausePlay.
		/// </summary>
		internal void DisplayPause(bool rewind)
		{
			if (SentenceLists.CurrentSentence == null)
			{
				return;
			}
			SentenceLists.SetPlayState(rewind ? PauseStopPlay.PauseRewind : PauseStopPlay.PausePlay);
		}

		internal void DisplayPlay()
		{
			if (SentenceLists.CurrentSentence == null)
			{
				return;
			}
			SentenceLists.SetPlayState(PauseStopPlay.PlayPlay);
		}

		internal void HideIcons()
		{
			if (SentenceLists.CurrentSentence != null)
			{
				SentenceLists.CurrentSentence.Should_Icons_Be_Hidden = true;
			}
		}

		/// <summary>
		/// Advances first, then refreshes TopSentence and the selection so they follow the new
		/// position.
		/// </summary>
		internal void MoveForward()
		{
			SentenceLists.MoveForward();
			UpdateActiveSentences();
		}

		internal void MakeUndefined()
		{
			SentenceLists.MakeUndefined();
		}

		/// <summary>
		/// Top-row click toggles a scorable word. Unlike the bottom row and the menu, Undefined
		/// becomes Scored here. The event is raised on every toggle without comparing counts.
		/// </summary>
		private void TopSentenceWord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var senderAsLabel = sender as System.Windows.Controls.Label;
			if (senderAsLabel == null || !(senderAsLabel.Tag is SentenceWord)) return;

			var sentenceWord = senderAsLabel.Tag as SentenceWord;
			if (!sentenceWord.IsScorable) return;

			switch (sentenceWord.ScoreState)
			{
				case ScoreState.Scored:
					sentenceWord.ScoreState = ScoreState.NotScored;
					break;
				case ScoreState.Undefined:
				case ScoreState.NotScored:
					sentenceWord.ScoreState = ScoreState.Scored;
					break;
				default:
					throw new InvalidOperationException("Unknown ScoreState!");
			}
			NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Bottom-row click toggles only defined words; an Undefined word returns early and raises
		/// no event.
		/// </summary>
		private void BottomSentenceWord_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var label = sender as System.Windows.Controls.Label;
			if (label == null) return;

			var sentenceWord = label.Tag as SentenceWord;

			if (sentenceWord == null || !sentenceWord.IsScorable) return;

			switch (sentenceWord.ScoreState)
			{
				case ScoreState.Scored:
					sentenceWord.ScoreState = ScoreState.NotScored;
					break;
				case ScoreState.Undefined:
					return;
				case ScoreState.NotScored:
					sentenceWord.ScoreState = ScoreState.Scored;
					break;
				default:
					throw new InvalidOperationException("Unknown ScoreState!");
			}
			NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Marks every scorable word of the top row as Scored. The event fires only if the count
		/// moved, so a row that is already fully scored raises nothing.
		/// </summary>
		private void TopSentence_AllCorrectClick(object sender, RoutedEventArgs e)
		{
			int? oldCount = TopSentence != null ? TopSentence.NumberOfScoredWords : null as int?;

			if (TopSentence != null)
			{
				foreach (var sentenceWord in TopSentence.Where(sentenceWord => sentenceWord.IsScorable))
				{
					sentenceWord.ScoreState = ScoreState.Scored;
				}
			}
			int? newCount = TopSentence != null ? TopSentence.NumberOfScoredWords : null as int?;
			if (oldCount != newCount)
			{
				NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Context-menu version of the toggle with the same rules as the bottom row: Undefined
		/// words are left unchanged.
		/// </summary>
		private void SentenceWord_ChangeScore(object sender, RoutedEventArgs e)
		{
			var senderAsMenuItem = sender as MenuItem;
			if (senderAsMenuItem == null || !(senderAsMenuItem.Tag is SentenceWord)) return;

			var sentenceWord = senderAsMenuItem.Tag as SentenceWord;
			if (!sentenceWord.IsScorable) return;

			switch (sentenceWord.ScoreState)
			{
				case ScoreState.Scored:
					sentenceWord.ScoreState = ScoreState.NotScored;
					break;
				case ScoreState.Undefined:
					return;
				case ScoreState.NotScored:
					sentenceWord.ScoreState = ScoreState.Scored;
					break;
				default:
					throw new InvalidOperationException("Unknown ScoreState!");
			}
			NumberOfScoredWordsHasChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Jumps playback to the sentence that owns the clicked word; a word without a parent
		/// sentence is ignored.
		/// </summary>
		private void Sentence_PlayFromHere(object sender, RoutedEventArgs e)
		{
			var senderAsMenuItem = sender as MenuItem;
			if (senderAsMenuItem == null) return;

			var sentenceWord = senderAsMenuItem.Tag as SentenceWord;
			if (sentenceWord == null) return;

			var sentence = sentenceWord.Parent;
			if (sentence != null)
			{
				this.ChangeCurrentSentence(sentence);
			}
		}
		
		internal void UpdateMarkingsFrom(VarList<SentenceList> sentencesListList)
		{
			this.SentenceLists.UpdateMarkingsFrom(sentencesListList);
		}

		internal void ShowAllMarkings()
		{
			this.SentenceLists.ShowAllMarkings();
		}

		/// <summary>
		/// Used only in the error text written by CurrentPlayDuration.
		/// </summary>
		private string CurrentIndexes2LogString()
		{
			return string.Format("CurrentListId = {0}, CurrentSentenceIndex = {1}", CurrentListId, CurrentSentenceIndex);
		}
	}
}
