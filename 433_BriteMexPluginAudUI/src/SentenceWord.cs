using System.ComponentModel;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// One word of a QuickSIN sentence, shown as a label (its text) in the score control. Only the
	/// key words are scorable; a scorable word is Undefined until its sentence is played (or read
	/// from stored data), then Scored (repeated correctly) or NotScored.
	/// </summary>
	public class SentenceWord : INotifyPropertyChanged
	{
		private ScoreState scoreState = ScoreState.Undefined;
		private bool isScoreStateHidden;

		internal SentenceWord(Sentence parent, string text, int indexInSentence, bool isScorable)
		{
			Parent = parent;
			Text = text;
			IndexInSentence = indexInSentence;
			IsScorable = isScorable;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public Sentence Parent { get; private set; }

		public string Text { get; private set; }

		/// <summary>
		/// The word's place in the sentence text, as stored in SentenceData.ScoreAbleWords and
		/// ScoredWords.
		/// </summary>
		public int IndexInSentence { get; private set; }

		public bool IsScorable { get; private set; }

		public ScoreState ScoreState
		{
			get { return scoreState; }
			set
			{
				if (scoreState == value)
					return;
				scoreState = value;
				OnPropertyChanged("ScoreState");
			}
		}

		/// <summary>
		/// Set while the markings of the word are not to be shown; the score state is kept.
		/// </summary>
		public bool IsScoreStateHidden
		{
			get { return isScoreStateHidden; }
			set
			{
				if (isScoreStateHidden == value)
					return;
				isScoreStateHidden = value;
				OnPropertyChanged("IsScoreStateHidden");
			}
		}

		public override string ToString()
		{
			return Text;
		}

		private void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}
	}
}
