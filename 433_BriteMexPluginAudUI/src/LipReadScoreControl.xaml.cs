/*
 * A WPF measure control that shows lip-reading sentence lists with a separate top sentence, and
 * lets the user score individual words by clicking or through context menus. Assigning
 * SentenceLists resets the playing sentence and rebuilds TopSentence. The PlayingSentence tuple
 * (list index, line index, state) drives the PlayState of the matching line. Every word score
 * change raises ScoreChangedEvent, and a play-from-here choice raises PlayFromHere with the
 * sentence's list and line index. ProcessKeyPreviewMsgArgs carries a window message's handle,
 * message and parameters together with a settable Handled flag.
 */
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.GeneralScoreControlNs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
	public partial class LipReadScoreControl : BriteMex.MeasureControl.MeasureControl
	{
		public LipReadScoreControl()
		{
			// topSentenceShrinker only exists after InitializeComponent, but LayoutUpdated fires
			// later, during layout, so subscribing first is harmless.
			LayoutUpdated += LipReadScoreControl_LayoutUpdated;
			// Gives each control its own collection, because the default value in the property
			// metadata is one instance shared by every control; the assignment also runs
			// OnSentenceListsChanged.
			SentenceLists = new LineOfTextListCollection();
			InitializeComponent();

			// The previous value is NoActiveSentence (NotReadyToPlay), so nothing is reset; only a
			// line with list Index 1 and line Index 1, if one exists, is marked Paused.
			PlayingSentence = new Tuple<int, int, LineOfTextPlayState>(1, 1, LineOfTextPlayState.Paused);
			TopSentence = null;
		}

		// Resize the topSentenceShrinker depending on the variable which knows the current width
		//   of the control. It works just as MaxWidth="{Binding ElementName=thisControl, Path=ActualWidth}" would.
		private void LipReadScoreControl_LayoutUpdated(object sender, EventArgs e)
		{
			topSentenceShrinker.MaxWidth = ActualWidth;
		}

		public LineOfTextListCollection SentenceLists
		{
			get => (LineOfTextListCollection)GetValue(SentenceListsProperty);
			set
			{
				SetValue(SentenceListsProperty, value);
			}
		}

		/// <summary>
		/// The metadata default is a single LineOfTextListCollection that all instances share until
		/// SentenceLists is assigned.
		/// </summary>
		private static readonly DependencyProperty SentenceListsProperty =
			DependencyProperty.Register("SentenceLists", typeof(LineOfTextListCollection),
			typeof(LipReadScoreControl), new FrameworkPropertyMetadata(new LineOfTextListCollection(), OnSentenceListsChanged));

		private static void OnSentenceListsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LipReadScoreControl control = (LipReadScoreControl)d;

			// Clears the play marker through the PlayingSentence setter, so the indexes of the
			// previous lists are not applied to the new ones.
			control.PlayingSentence = NoActiveSentence;

			control.InitTopSentence();
		}

		private void InitTopSentence()
		{
			// A top sentence is only shown when there are lists and a test is running; otherwise
			// it is removed.
			if (SentenceLists.Count == 0 || WpfLipReadView.IsATestUnderway == false)
			{
				TopSentence = null;
				return;
			}
			// An empty placeholder line is shown until SetTopSentence selects a real sentence.
			TopSentence = new LineOfText() { IsUsedByLipRead = true };
		}

		/// <summary>
		/// Removes the top sentence and all sentence lists
		/// </summary>
		internal void Clear()
		{
			TopSentence = null;
			SentenceLists.Clear();
		}

		// NoActiveSentence indicates that no sentence is currently playing.

		public static readonly Tuple<int, int, LineOfTextPlayState> NoActiveSentence =
			new Tuple<int, int, LineOfTextPlayState>(int.MaxValue, int.MaxValue, LineOfTextPlayState.NotReadyToPlay); // listindex, lineindex, playstate

		/// <summary>
		/// Compared by reference in the PlayingSentence setter, because Tuple does not overload ==.
		/// </summary>
		Tuple<int, int, LineOfTextPlayState> playingSentence = NoActiveSentence; // listindex, lineindex, playstate

		private void setSentencePlayState(int listIndex, int lineOfTextIndex, LineOfTextPlayState state)
		{
			// Lists and lines are matched by their Index property, not by their position; a
			// missing list or line is silently ignored.
			var foundList = SentenceLists.FirstOrDefault(lotList => lotList.Index == listIndex);
			if (foundList == null)
			{
				return;
			}
			var foundJustOne = foundList.FirstOrDefault(lot => lot.Index == lineOfTextIndex);
			if (foundJustOne == null)
			{
				return;
			}
			foundJustOne.PlayState = state;
		}

		/// <summary>
		/// Uses the same Index lookup as setSentencePlayState and stores the value in LipReadSnr;
		/// an unknown list or line is ignored.
		/// </summary>
		internal void SetSentenceSnr(int listIndex, int lineOfTextIndex, short snr)
		{
			var foundList = SentenceLists.FirstOrDefault(lotList => lotList.Index == listIndex);
			if (foundList == null)
			{
				return;
			}
			var foundJustOne = foundList.FirstOrDefault(lot => lot.Index == lineOfTextIndex);
			if (foundJustOne == null)
			{
				return;
			}
			foundJustOne.LipReadSnr = snr;
		}

		/// <summary>
		/// Used to set which sentence is played. Index of lists starts with 1 (= list 1) and the index of each sentence starts with 1 (= sentence 1).
		/// </summary>
		public Tuple<int, int, LineOfTextPlayState> PlayingSentence
		{
			get => playingSentence;
			set
			{
				// Reference check only: a new tuple with equal values still runs both steps below
				// and re-applies the same state.
				if (playingSentence == value)
				{
					return;
				}
				// The old line returns to NotReadyToPlay before switching. Because
				// NoActiveSentence carries NotReadyToPlay, its int.MaxValue indexes are never
				// looked up.
				if (playingSentence.Item3 != LineOfTextPlayState.NotReadyToPlay)
				{
					setSentencePlayState(playingSentence.Item1, playingSentence.Item2, LineOfTextPlayState.NotReadyToPlay);
				}
				playingSentence = value;
				if (playingSentence.Item3 != LineOfTextPlayState.NotReadyToPlay)
				{
					setSentencePlayState(playingSentence.Item1, playingSentence.Item2, playingSentence.Item3);
				}
			}
		}

		internal void DisplayNoMaterial()
		{
			playHeader.Content = WpfStringResource.NoLIPreadMaterialFound;
		}
		internal void DisplayStop()
		{
			// Keeps the current list and line but sets Stopped; the setter resets that line and
			// then marks it Stopped.
			PlayingSentence = new Tuple<int, int, LineOfTextPlayState>(PlayingSentence.Item1, PlayingSentence.Item2, LineOfTextPlayState.Stopped);
		}

		/// <summary>
		/// When the sentence changes, every scorable word in it is first set to ScoredToWrong, so
		/// the user marks the correct ones; selecting the same list and line again keeps its
		/// existing scores.
		/// </summary>
		public void SetTopSentence(int listIndex, int sentenceIndex)
		{
			var lineOfText = GetLineOfTextFrom(listIndex, sentenceIndex);
			if (TopSentence == null || TopSentence.ListIndex != lineOfText.ListIndex || TopSentence.Index != lineOfText.Index)
			{
				SetScoredStateAllW(lineOfText, ScoreState.ScoredToWrong);
				TopSentence = lineOfText;
			}
		}

		private LineOfText GetLineOfTextFrom(int listIndex, int lineOfTextIndex)
		{
			// Fallback so callers never get null: an unknown list or line yields an empty
			// LineOfText.
			var lineOfText = new LineOfText() { IsUsedByLipRead = true };
			var foundList = SentenceLists.FirstOrDefault(lotList => lotList.Index == listIndex);
			if (foundList != null)
			{
				lineOfText = foundList.FirstOrDefault(lot => lot.Index == lineOfTextIndex) ?? lineOfText;
			}
			return lineOfText;
		}

		/// <summary>
		/// Raises ScoreChangedEvent once per scorable word, so a sentence with 5 scorable words
		/// raises it 5 times.
		/// </summary>
		private void SetScoredStateAllW(IEnumerable<LineOfTextItem> lineOfText, ScoreState score)
		{
			foreach (LineOfTextItem word in lineOfText)
			{
				if (word.IsIndividuallyScorable)
				{
					word.ScoreState = score;
					ScoreChangedEvent?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		#region LipReadScoreControl Sentence Grid

		public LineOfText TopSentence
		{
			get => (LineOfText)GetValue(TopSentenceProperty);
			set
			{
				SetValue(TopSentenceProperty, value);
			}
		}
		private static readonly DependencyProperty TopSentenceProperty =
			DependencyProperty.Register("TopSentence", typeof(LineOfText), typeof(LipReadScoreControl));

		private void TopSentenceWord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!(sender is Label clickedWord))
			{
				return;
			}
			if (!(clickedWord.Tag is LineOfTextItem word))
			{
				return;
			}
			if (word.IsIndividuallyScorable)
			{
				// Any state other than ScoredToCorrect becomes ScoredToCorrect, and
				// ScoredToCorrect becomes ScoredToWrong.
				word.ScoreState = word.ScoreState == ScoreState.ScoredToCorrect ? ScoreState.ScoredToWrong : ScoreState.ScoredToCorrect;
				ScoreChangedEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		private void TopSentence_AllCorrectClick(object sender, RoutedEventArgs e)
		{
			SetScoredStateAllW(TopSentence, ScoreState.ScoredToCorrect);
		}

		#endregion LipReadScoreControl Sentence Grid

		#region ItemsControl

		/// <summary>
		/// Raised when the user chose to play from the sentence of a clicked word.
		/// </summary>
		public event EventHandler<ListSentenceEventArgs> PlayFromHere;

		/// <summary>
		/// Bottom words can only be scored while a test is running, and words whose state is
		/// Missing stay unchanged.
		/// </summary>
		private void BottomSentenceWord_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!WpfLipReadView.IsATestUnderway)
			{
				return;
			}
			if (!(sender is Label clickedWord))
			{
				return;
			}
			if (!(clickedWord.Tag is LineOfTextItem word))
			{
				return;
			}
			if (!word.IsIndividuallyScorable || word.ScoreState == ScoreState.Missing)
			{
				return;
			}
			word.ScoreState = (word.ScoreState == ScoreState.ScoredToCorrect) ? ScoreState.ScoredToWrong : ScoreState.ScoredToCorrect;
			ScoreChangedEvent?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler ScoreChangedEvent;

		/// <summary>
		/// The sender is any FrameworkElement, such as a menu item, whose Tag carries the word.
		/// </summary>
		private void BottomSentenceWord_ChangeScore(object sender, RoutedEventArgs e)
		{
			if (!(sender is FrameworkElement clickedWord))
			{
				return;
			}
			if (!(clickedWord.Tag is LineOfTextItem word))
			{
				return;
			}
			if (word.IsIndividuallyScorable)
			{
				word.ScoreState = (word.ScoreState != ScoreState.ScoredToCorrect) ? ScoreState.ScoredToCorrect : ScoreState.ScoredToWrong;
				ScoreChangedEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		private void BottomSentence_PlayFromHere(object sender, RoutedEventArgs e)
		{
			if (!(sender is MenuItem clickedWord))
			{
				return;
			}
			if (!(clickedWord.Tag is LineOfTextItem word))
			{
				return;
			}
			// The event reports the list and line index of the word's parent sentence, not the
			// word itself.
			if (!(word.Parent is LineOfText sentence))
			{
				return;
			}

			PlayFromHere?.Invoke(this, new ListSentenceEventArgs(sentence.ListIndex, sentence.Index));
		}

		private void bottomWordLabel_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			if (!WpfLipReadView.IsATestUnderway)
			{
				// Setting Handled cancels the opening, so no menu appears outside a running test.
				e.Handled = true;
				return;
			}

			if (!(sender is Label clickedWord))
			{
				return;
			}
			if (!(clickedWord.Tag is LineOfTextItem word))
			{
				return;
			}

			// score is true when the word can be toggled, using the same condition as the
			// left-click handler.
			var score = word.IsIndividuallyScorable && word.ScoreState != ScoreState.Missing;
			// The four branches cover each combination of score and AllowPlayFromHere: with
			// neither, no menu opens; otherwise the full, score-only or play-only menu resource is
			// assigned.
			if (!score && WpfLipReadView.AllowPlayFromHere == false)
			{
				e.Handled = true;
				return;
			}
			if (score && WpfLipReadView.AllowPlayFromHere == true)
			{
				clickedWord.ContextMenu = (ContextMenu)Resources["bottomWordLabel_ContextMenu_Full"];
				return;
			}
			if (score && WpfLipReadView.AllowPlayFromHere == false)
			{
				clickedWord.ContextMenu = (ContextMenu)Resources["bottomWordLabel_ContextMenu_Score"];
				return;
			}
			if (score == false && WpfLipReadView.AllowPlayFromHere == true)
			{
				clickedWord.ContextMenu = (ContextMenu)Resources["bottomWordLabel_ContextMenu_Play"];
				return;
			}
		}

		#endregion ItemsControl
	}

	/// <summary>
	/// Event data for a window message: the handle and parameters are fixed at construction, and
	/// only Handled can change afterwards.
	/// </summary>
	public class ProcessKeyPreviewMsgArgs : EventArgs
	{
		public IntPtr Hwnd { get; private set; }
		public int Msg { get; private set; }
		public IntPtr WParam { get; private set; }
		public IntPtr LParam { get; private set; }

		bool handled;
		public bool Handled
		{
			get => handled;
			set
			{
				handled = value;
			}
		}

		/// <summary>
		/// Handled starts as false so a handler must explicitly mark the message as consumed.
		/// </summary>
		public ProcessKeyPreviewMsgArgs(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			Hwnd = hwnd;
			Msg = msg;
			WParam = wParam;
			LParam = lParam;
			handled = false;
		}
	}
}
