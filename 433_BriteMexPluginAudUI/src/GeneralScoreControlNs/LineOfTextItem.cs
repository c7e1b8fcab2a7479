/*
 * Represents one word or phoneme of a LineOfText: its text, display suffix, position and score
 * state. Several flags are read through the Parent line, and the line calls the Update methods so
 * the item raises notifications for them. Toggling an item that is not individually scorable
 * forwards the toggle to its line. DisplayedScoreState lets a view hide Correct and Wrong marks
 * without losing the stored state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.GeneralScoreControlNs
{
	[DebuggerDisplay("{Text}, {IsScorableAsDebugString}, {ScoreState}")]
	public class LineOfTextItem :
        INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the factories and by the lip-read setter. A null Parent makes the parent-derived
        /// flags false and ParentPlayState NotReadyToPlay.
        /// </summary>
        internal LineOfText Parent;

        public byte Index { get; set; }


        private bool isIndividuallyScorable;
        public bool IsIndividuallyScorable
        {
            get
            {
                return this.isIndividuallyScorable;
            }
            set
            {
                if (this.isIndividuallyScorable == value)
                    return;

                this.isIndividuallyScorable = value;

                // IsScorable also depends on this flag, so both notifications are raised.
                this.PropertyChanged(this, new PropertyChangedEventArgs("IsIndividuallyScorable"));
                this.PropertyChanged(this, new PropertyChangedEventArgs("IsScorable"));
            }
        }


        public bool IsIndividuallyCorrect
        {
            get
            {
                return
                    this.IsIndividuallyScorable
                    && this.ScoreState == ScoreState.Correct;
            }
        }


        public bool IsParentScorable
        {
            get
            {
                return
                    this.Parent != null
                    && this.Parent.IsScorable;
            }
        }

        /// <summary>
        /// True when the item can be scored by itself, or through a whole-line scorable parent.
        /// </summary>
        public bool IsScorable
        {
            get
            {
                return
                    this.IsIndividuallyScorable
                    || this.IsParentScorable;
            }
        }

        public string IsScorableAsDebugString
        {
            get
            {
                if (!this.IsScorable)
                    return "Not scorable";

                return "Scorable";
            }
        }

        public bool IsScorableWithPhonemes
        {
            get
            {
                return
                    this.Parent != null
                    && this.Parent.IsScorableWithPhonemes;
            }
        }
        


        public string Text { get; set; }


        /// <summary>
        /// The suffix displayed after the text.
        /// Items created from the lip-read string have no suffix,
        /// in which case the getter <c>DisplayedText</c> will return just the text.
        /// </summary>
        public string Suffix { get; set; }

        private string NonNullSuffix
        {
            get
            {
                return this.Suffix ?? "";
            }
        }

        public string DisplayedText
        {
            get
            {
                if (String.IsNullOrEmpty(this.Text))
                    return "";

                return
                    this.Text
                    + this.NonNullSuffix;
            }
        }


		private ScoreState scoreState = ScoreState.NotScored;
        public ScoreState ScoreState
        {
            get
            {
                return this.scoreState;
            }
            set
            {
                // Captured before the change, so DisplayedScoreState is raised only when it really
                // changes. For example, Correct to Wrong while hidden stays NotScored and raises
                // nothing.
                var oldState = this.DisplayedScoreState;
                
                this.scoreState = value;

				if (this.PropertyChanged == null)
					return;

                this.PropertyChanged(this, new PropertyChangedEventArgs("ScoreState"));

                if (oldState != this.DisplayedScoreState)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("DisplayedScoreState"));
            }
        }

        private bool _shouldScoreStateBeHidden = false;
        public bool Should_ScoreState_Be_Hidden
        {
            get
            {
                return this._shouldScoreStateBeHidden;
            }
            set
            {
                var oldState = this.DisplayedScoreState;
                
                this._shouldScoreStateBeHidden = value;

                if (oldState != this.DisplayedScoreState 
                    && this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("DisplayedScoreState"));
            }
        }

        public ScoreState DisplayedScoreState
        {
            get
            {
                // Correct and Wrong are masked to NotScored while hidden; the mode states and
                // NotScored pass through. Any other value throws.
                switch (this.ScoreState)
                {
                    case ScoreState.Wrong:
                    case ScoreState.Correct:
                        if (this.Should_ScoreState_Be_Hidden)
                            return ScoreState.NotScored;
                        return this.ScoreState;

                    case ScoreState.InPhonemeMode:
                    case ScoreState.InWordMode:
                    case ScoreState.NotScored:
                        return this.ScoreState;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }


        public LineOfTextPlayState ParentPlayState
        {
            get
            {
                if (this.Parent != null)
                    return this.Parent.PlayState;

                return LineOfTextPlayState.NotReadyToPlay;
            }
        }

        internal void ToggleScoreState()
        {
            // An individually scorable item flips between Correct and Wrong, and NotScored becomes
            // Correct. Otherwise the line toggles, and only if it is whole-line scorable.
            if (this.IsIndividuallyScorable)
                this.ScoreState = (this.ScoreState == ScoreState.Correct)
                    ? ScoreState.Wrong
                    : ScoreState.Correct;

            else if (Parent != null)
                Parent.ToggleScoreState();
        }

        internal void ClearScore()
        {
            // Because it tests IsScorable, items scored through a whole-line scorable parent are
            // cleared too.
            if (this.IsScorable)
                this.ScoreState = ScoreState.NotScored;
        }

        /// <summary>
        /// Maps a parser tuple: Item1 is the text, Item2 the suffix and Item3 the
        /// individually-scorable flag.
        /// </summary>
        public static LineOfTextItem GetFrom(
            Tuple<string, string, bool> lineOfTextInfo, byte index, LineOfText parent)
        {
            return new LineOfTextItem()
            {
                Text = lineOfTextInfo.Item1,
                Suffix = lineOfTextInfo.Item2,
                IsIndividuallyScorable = lineOfTextInfo.Item3,
                Index = index,
                Parent = parent
            };
        }


        /// <summary>
        /// The parent calls these methods because these item properties read the parent and have no
        /// setter that could raise them.
        /// </summary>
        internal void UpdatePlayState()
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs("ParentPlayState"));
        }

        internal void UpdateIsScorable()
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs("IsScorable"));
        }

        internal void UpdateIsScorableWithPhonemes()
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs("IsScorableWithPhonemes"));
        }


        public override bool Equals(object obj)
        {
            LineOfTextItem other = obj as LineOfTextItem;
            if (other == null)
                return false;

            // Index, Suffix and Parent are not compared.
            return
                this.Text == other.Text
                && this.IsIndividuallyScorable == other.IsIndividuallyScorable
                && this.ScoreState == other.ScoreState;
        }

        public override int GetHashCode()
        {
            return 42;
        }

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		#endregion
	}
}
