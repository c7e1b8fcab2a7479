/*
 * Models one line of speech-test text as an observable collection of word or phoneme items, and
 * tracks how that line is scored. A line is scored either as a whole (IsScorable) or, when
 * AreItemsIdentified is set, through its individually scorable items. Setters on the line push
 * changes down to the items, and the items read the line's flags back through their Parent link.
 * The two GetFrom factories build a line from a word definition or from stored sentence data,
 * splitting the text with SpeechStringParser in both cases. SpeechSentenceForStoring turns the
 * current scoring back into that stored form, and PropertyChanged notifications let a bound view
 * follow score and play state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;


namespace BriteMex.Plugin.Aud.UI.GeneralScoreControlNs
{
	/// <summary>
	/// Re-listing INotifyPropertyChanged maps the interface to the public PropertyChanged event
	/// declared at the end of the class, which is the event every setter here raises.
	/// </summary>
	public class LineOfText : ObservableCollection<LineOfTextItem>, INotifyPropertyChanged
	{
        public int Index { get; set; }

        public int ListIndex { get; set; }

        public string WordDefinitionText { get; set; }

        internal bool IsUsedByLipRead;

        public short? LipReadSnr { get; set; }

        private bool isScorable;
        /// <summary>
        /// If <c><see cref="IsScorable"/> == <b>true</b></c>,
        /// the LineOfText as a whole is treated as a unit when scoring.
        /// 
        /// If <c><see cref="IsScorable"/> == <b>false</b></c>,
        /// the individually scorable LineOfTextItems are scored instead.
        /// </summary>
        internal bool IsScorable
        {
            get
            {
                return this.isScorable;
            }
            set
            {
                if (this.isScorable == value)
                    return;

                this.isScorable = value;

                // Each item's IsScorable depends on this flag, so every item re-raises its own
                // IsScorable notification, but only when the value really changes.
                foreach (var item in this.Items)
                    item.UpdateIsScorable();
            }
        }
        /// <summary>
        /// True when the line can be scored whole, or when its items are identified and at least
        /// one is individually scorable. A line with unidentified items and IsScorable false has
        /// nothing to score.
        /// </summary>
        private bool IsScorableInAnyWayPossible
        {
            get
            {
                if (this.IsScorable)
                    return true;

                if (!this.AreItemsIdentified)
                    return false;

                return 
                    this.Items.Count(
                        lotItem => lotItem.IsIndividuallyScorable) > 0;
            }
        }
        
        private bool isScorableWithPhonemes;

        /// <summary>
        /// If <c><see cref="IsScorableWithPhonemes"/> == <b>true</b></c>, the line is scored
        /// by counting its phonemes. It can only be set when the items are not identified.
        /// </summary>
        internal bool IsScorableWithPhonemes
        {
            get
            {
                return this.isScorableWithPhonemes;
            }
            set
            {
                // The requested value is forced to false while items are identified, so setting
                // true on such a line leaves it false.
                var newProperty =
                    !this.AreItemsIdentified
                    &&
                    value;
                
                if (this.isScorableWithPhonemes == newProperty)
                    return;

                this.isScorableWithPhonemes = newProperty;

                foreach (var item in this.Items)
                    item.UpdateIsScorableWithPhonemes();
            }
        }


        /// <summary>
        /// Whether the LineOfText is divided into items that are scored individually.
        /// </summary>
        internal bool AreItemsIdentified
        {
            get
            {
                return this.areItemsIdentified;
            }
            // Changing this raises no notification and leaves the items alone, yet it switches the
            // branch taken by ScorablePhonemeCount, ScoredPhonemeCount, IsScorableWithPhonemes and
            // IsScorableFromTopLine.
            set
            {
                this.areItemsIdentified = value;
            }
        }
        private bool areItemsIdentified;


        private ScoreState scoreState = ScoreState.NotScored;
        public ScoreState ScoreState
        {
            get
            {
                return this.scoreState;
            }
            set
            {
                if (this.scoreState == value)
                    return;

                this.scoreState = value;

                this.PropertyChanged(this, new PropertyChangedEventArgs("ScoreState"));

                // With identified items, the new state goes to each individually scorable item,
                // though ScoreAllItems ignores InWordMode. A whole-line scorable line copies it to
                // every item, so all items show the line's verdict.
                if (this.AreItemsIdentified)
                    this.ScoreAllItems(value);
                else if (this.IsScorable
                    )
                    foreach (LineOfTextItem item in this.Items)
                        item.ScoreState = value;
            }
        }


        /// <summary>
        /// The number of scorable phonemes.
        /// When the items are identified, this is the number of individually scorable items and cannot be set.
        /// </summary>
        public int ScorablePhonemeCount
        {
            get
            {
                // With identified items, the stored field is ignored and the count is derived. For
                // example, three items of which two are individually scorable give 2.
                if (!this.AreItemsIdentified)
                    return this.scorablePhonemeCount;

                return
                    (from lotItem in this.Items
                     where lotItem.IsIndividuallyScorable
                     select lotItem)
                     .Count();
            }
            set
            {
                // Writes are dropped while items are identified, because the value is derived
                // then.
                if (this.AreItemsIdentified)
                    return;

                if (this.scorablePhonemeCount == value)
                    return;

                this.scorablePhonemeCount = value;

                this.PropertyChanged(this, new PropertyChangedEventArgs("ScorablePhonemeCount"));
            }
        }
        private int scorablePhonemeCount;

        /// <summary>
        /// GetFrom sets this when the word definition carries a nonzero phoneme count. While it is
        /// true, UpdateScorablePhonemeCount leaves the count untouched, so the definition's value
        /// wins.
        /// </summary>
        internal bool DefinedWithPhonemeCount = false;

        internal void UpdateScorablePhonemeCount(int newCount)
        {
            if (!this.DefinedWithPhonemeCount)
                ScorablePhonemeCount = newCount;
        }


        /// <summary>
        /// The number of correctly scored phonemes.
        /// When the items are identified, this is the number of items scored as correct and cannot be set.
        /// </summary>
        public int? ScoredPhonemeCount
        {
            get
            {
                // Unidentified items return the stored count, which is null until counted.
                // Identified items return the number of items in Correct state, which is never
                // null.
                if (!this.AreItemsIdentified)
                    return this.scoredPhonemeCount;

                return
                    (from lotItem in this.Items
                        where lotItem.ScoreState == ScoreState.Correct
                        select lotItem)
                        .Count();
            }
            set
            {
                // Ignored while items are identified, because the count then comes from item
                // states.
                if (this.AreItemsIdentified)
                    return;

                if (this.scoredPhonemeCount == value)
                    return;

                this.scoredPhonemeCount = value;

                this.PropertyChanged(this, new PropertyChangedEventArgs("ScoredPhonemeCount"));
            }
        }
        private int? scoredPhonemeCount;


        public int CorrectPhonemes
        {
            get
            {
                // Only the two counting modes report a count. Correct, Wrong and NotScored give 0,
                // and so does a null ScoredPhonemeCount.
                if (!(
                        this.ScoreState == ScoreState.InPhonemeMode
                        ||
                        this.ScoreState == ScoreState.InWordMode))
                    return 0;

                if (!this.ScoredPhonemeCount.HasValue)
                    return 0;

                return this.ScoredPhonemeCount.Value;
            }
        }

        public bool IsScored
        {
            get
            {
                return
                    this.ScoreState != ScoreState.NotScored;
            }
        }

        public bool IsCorrect
        {
            get
            {
                // A line is correct when it is Correct as a unit, or when it is in a counting mode
                // and all scorable phonemes or items are counted. For example, InPhonemeMode with
                // 5 scorable and 5 scored is correct, while 5 and 4 is not. A null count never
                // counts as correct.
                var isSorted =
                    (
                        this.ScoreState == ScoreState.InPhonemeMode
                        ||
                        this.ScoreState == ScoreState.InWordMode
                    )
                    ;
                                
                return
                    this.ScoreState == ScoreState.Correct
                    ||
                    (
                        isSorted
                        &&
                        this.ScorablePhonemeCount == this.ScoredPhonemeCount
                        &&
                        this.ScoredPhonemeCount != null
                    );
            }
        }



        internal void ToggleScoreState()
        {
            // Only a whole-line scorable line toggles. Any state other than Correct, NotScored
            // included, becomes Correct, and Correct becomes Wrong. Items that are not
            // individually scorable forward their toggle here.
            if (!this.IsScorable)
                return;

            this.ScoreState = (this.ScoreState == ScoreState.Correct)
                ? ScoreState.Wrong
                : ScoreState.Correct;
        }

        /// <summary>
        /// Gives an unscored line its first score and returns whether it did. It refuses a line
        /// with nothing scorable, a line already scored, a NotScored target, and InPhonemeMode
        /// without a count.
        /// </summary>
        internal bool PossiblyMakeDefined(ScoreState newState, int? phonemeCount, AutoScoreMode autoScoreMode)
        {
            if (!this.IsScorableInAnyWayPossible)
                return false;

            if (this.ScoreState != ScoreState.NotScored)
                return false;

            if (newState == ScoreState.NotScored)
                return false;

            if (newState == ScoreState.InPhonemeMode && phonemeCount == null)
                return false;

            if (this.IsScorable)
            {
                // On a whole-line scorable line, the state is set first and the ScoreState setter
                // passes it on to the items before the count is stored.
                this.ScoreState = newState;
                this.ScoredPhonemeCount = phonemeCount;
                return true;
            }

            // On the item path, newState and phonemeCount are unused: autoScoreMode alone decides
            // the item scores. The method still returns true when auto scoring is off.
            this.ScoreAllItems(autoScoreMode);
            if (autoScoreMode != AutoScoreMode.NoAutoScoring)
                this.ScoreState = ScoreState.InWordMode;
            return true;
        }

        internal void ClearScore()
        {
            // Cleared first. The setter ignores this while items are identified, where the count
            // is derived from item states anyway.
            this.ScoredPhonemeCount = null;

            // On a whole-line scorable line, resetting ScoreState already clears the items through
            // the setter.
            if (this.IsScorable)
            {
                this.ScoreState = ScoreState.NotScored;
                return;
            }

            this.ScoreState = ScoreState.NotScored;
            // Otherwise items are also cleared one by one, each only if its own IsScorable holds.
            this.ClearItemScores();
        }

        private void ClearItemScores()
        {
            foreach (var item in this.Items)
                item.ClearScore();
        }


		/// <summary>
		/// Set when the play state moves away from Playing; nothing in this class resets it.
		/// </summary>
		internal bool HasBeenPlayed { get; private set; }

        private bool isScorableFromTopLine;
        public bool IsScorableFromTopLine
        {
            get
            {
                // Always reads false while items are identified, whatever value is stored, and
                // writes are ignored in that case.
                return
                    !this.AreItemsIdentified
                    &&
                    this.isScorableFromTopLine;
            }
            set
            {
                if (this.AreItemsIdentified || this.isScorableFromTopLine == value)
                {
                    return;
                }
                this.isScorableFromTopLine = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsScorableFromTopLine"));
                }
            }
        }

        /// <summary>
        /// The play state of this line, used to display the line that is being played differently.
        /// </summary>
        private LineOfTextPlayState playState;
        public LineOfTextPlayState PlayState
        {
            get
            {
                return this.playState;
            }
            set
            {
                if (this.playState == value)
                {
                    return;
                }
                // Compared against the old value before it is replaced, so leaving Playing marks
                // the line as played.
                if (this.playState == LineOfTextPlayState.Playing)
                {
                    this.HasBeenPlayed = true;
                }
                this.playState = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PlayState"));
                }

                // Each item re-raises ParentPlayState, so item views restyle together with the
                // line.
                foreach (var subLineState in this)
                    subLineState.UpdatePlayState();
            }
        }

        private bool enableOneClickPlay;
        public bool EnableOneClickPlay
        {
            get
            {
                return this.enableOneClickPlay;
            }
            set
            {
                if (this.enableOneClickPlay == value)
                {
                    return;
                }
                this.enableOneClickPlay = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("EnableOneClickPlay"));
                }
            }
        }



        #region Logic
        
        public int NumberOfScorableWords
        {
            get
            {
                // A whole-line scorable line counts as one word whatever its items. Otherwise
                // individually scorable items are counted, so flags true, false, true give 2.
                if (this.IsScorable)
                    return 1;

                return
                    this.Items.Count(x => x.IsIndividuallyScorable);
            }
        }
        
        public byte[] ScorableWords
        {
            get
            {
                // Returns the Index of each individually scorable item, in collection order.
                return
                    this.Items.Where(lineOfTextItem => lineOfTextItem.IsIndividuallyScorable)
                    .Select(lineOfTextItem => lineOfTextItem.Index)
                    .ToArray();
            }
            set
            {
                // This only marks the listed items as scorable; unlisted items keep their flag.
                // Each index is used as a position in Items, which matches item Index when the
                // items were numbered from 0 as GetFrom does. An index past the end throws after
                // the earlier indices have already been applied.
                foreach (byte index in value)
                {
                    if (index < 0 || index >= this.Items.Count)
                        throw new ArgumentException(
                            String.Format("LineOfText.ScorableWords setter says: Bad index. Index = {0}. Items.Count = {1}.",
                                index.ToString(), this.Items.Count.ToString()));

                    this.Items[index].IsIndividuallyScorable = true;
                }
            }
        }


        public int NumberOfCorrectWords
        {
            get
            {
                // For unit scoring the count is 1 only when the line itself is Correct. Otherwise
                // items that are both individually scorable and Correct are counted.
                if (this.IsScorable)
                {
                    if (this.ScoreState != ScoreState.Correct)
                        return 0;

                    // No need to check if word is individually scorable. It is, because this is the scorable text.
                    return 1;
                }

                return
                    this.Items.Count(x => x.IsIndividuallyScorable
                        && x.ScoreState == ScoreState.Correct);
            }
        }


        public int NumberOfIncorrectWords
        {
            get
            {
                // Mirrors NumberOfCorrectWords for Wrong.
                if (this.IsScorable)
                {
                    if (this.ScoreState != ScoreState.Wrong)
                        return 0;

                    // No need to check if word is individually scorable. It is, because this is the scorable text.
                    return 1;
                }

                return
                    this.Items.Count(x => x.IsIndividuallyScorable
                        && x.ScoreState == ScoreState.Wrong);
            }
        }
        

        public byte[] ScoredWords
        {
            get
            {
                // Indexes of individually scorable items whose state is Correct.
                return
                    this.Items.Where(lineOfTextItem => lineOfTextItem.IsIndividuallyCorrect)
                    .Select(lineOfTextItem => lineOfTextItem.Index)
                    .ToArray();


            }
            set
            {
                // Listed positions become Correct, even if they are not individually scorable, and
                // MakeDefined then makes every other scorable item Wrong. The list is therefore
                // treated as the full set of correct items. No range check is done here, so a bad
                // index throws from the collection indexer.
                foreach (byte index in value)
                {
                    this.Items[index].ScoreState = ScoreState.Correct;
                }

                this.MakeDefined();
            }
        }

        /// <summary>
        /// Completes a partial item scoring: every individually scorable item that is not Correct
        /// becomes Wrong, NotScored items included. For example, scoring item 2 Correct among
        /// scorable items 0, 2 and 4 leaves items 0 and 4 Wrong.
        /// </summary>
        private void MakeDefined()
        {
            foreach (var word in
                         from word in this.Items
                         where word.IsIndividuallyScorable
                         where word.ScoreState != ScoreState.Correct
                         select word )
                word.ScoreState = ScoreState.Wrong;
        }

        /// <summary>
        /// The items keep their real states; only their DisplayedScoreState shows Correct and Wrong
        /// as NotScored while hidden.
        /// </summary>
        internal void HideScoreStates()
        {
            foreach (var item in this.Items)
                item.Should_ScoreState_Be_Hidden = true;
        }

        internal void ShowScoreStates()
        {
            foreach (var item in this.Items)
                item.Should_ScoreState_Be_Hidden = false;
        }


        #endregion

        #region LipRead state persistence


        public string LineOfTextString_LipRead
        {
            get
            {
                // Joins item Text values with single spaces and ignores suffixes, so items "a" and
                // "b" give "a b".
                StringBuilder sb = new StringBuilder();

                foreach (var item in this.Items)
                {
                    sb.Append(item.Text);
                    sb.Append(" ");
                }

                // Drops the trailing separator; an empty line yields an empty string.
                if (sb.Length > 0)
                    sb.Remove(sb.Length - 1, 1);

                return sb.ToString();
            }
            set
            {
                // Replaces all items with one per space-separated token, and consecutive spaces
                // give empty-text items. Edits go through Items, the wrapped list, so no
                // CollectionChanged is raised. New items keep the default Index 0, no suffix, and
                // are not individually scorable.
                this.Items.Clear();

                if (String.IsNullOrEmpty(value))
                    return;

                foreach (var text in value.Split(' '))
                    this.Items.Add(
                        new LineOfTextItem()
                        {
                            Text = text,
                            Parent = this,
                        }
                    );
            }
        }


        #endregion






        /// <summary>
        /// Builds a fresh line from a word definition: it parses Word into items numbered 0, 1, 2
        /// and so on, then sets the scoring flags.
        /// </summary>
        public static LineOfText GetFrom(
            WordDefinition wordDefinition,
            bool areItemsIdentified, bool usePhonemeScoring, int scorablePhonemeCount
            )
        {
            var lineOfText = new LineOfText();

            var parser =
                new SpeechStringParser();

            var items =
                     parser.Parse(
                                        wordDefinition.Word,
                                        areItemsIdentified
                                        );

            byte index = 0;
            foreach (var lotItemTuple in items)
            {
                var lotItem =
                    LineOfTextItem.GetFrom(lotItemTuple, index, lineOfText);

                lineOfText.Add(lotItem);

                ++index;
            }

            lineOfText.WordDefinitionText = wordDefinition.Word;

            // Set before the flags, because IsScorableWithPhonemes and ScorablePhonemeCount both
            // check it.
            lineOfText.AreItemsIdentified = areItemsIdentified;
            if (areItemsIdentified)
            {
                // Identified items are scored one by one, so whole-line and phoneme scoring are
                // switched off.
                lineOfText.IsScorable = false;
                lineOfText.IsScorableWithPhonemes = false;
                lineOfText.DefinedWithPhonemeCount = false;
            }
            else
            {
                lineOfText.IsScorable = true;
                lineOfText.IsScorableWithPhonemes = usePhonemeScoring;
                // A nonzero PhonemeCount in the definition takes precedence: PhonemeCount 4 with
                // scorablePhonemeCount 6 gives 4, while PhonemeCount 0 gives 6.
                lineOfText.DefinedWithPhonemeCount = wordDefinition.PhonemeCount != 0;
                lineOfText.ScorablePhonemeCount = lineOfText.DefinedWithPhonemeCount ? wordDefinition.PhonemeCount : scorablePhonemeCount;
            }

            return lineOfText;
        }


        /// <summary>
        /// Creates a LineOfText from stored sentence data.
        /// </summary>
        public static LineOfText GetFrom(BriteMex.Data.Audiogram.Aud200_9.SpeechSentenceData sentenceData)
        {
            var lineOfText = new LineOfText();

            // Whole-line scoring applies when the data was stored as a unit, or when its items
            // were not identified.
            lineOfText.IsScorable = sentenceData.IsScoredAsAUnit || !sentenceData.AreItemsIdentified;
            lineOfText.IsScorableWithPhonemes = false;
            lineOfText.ScoredPhonemeCount = null;
            lineOfText.WordDefinitionText = sentenceData.Sentence;
            lineOfText.ScoreState = Logic.ScoreState.NotScored;


            // For a presented sentence, unit data restores Correct for a positive ScoreCount and
            // Wrong for 0 or less. Otherwise the line stays NotScored.
            if (sentenceData.IsScoredAsAUnit)
            {
                lineOfText.AreItemsIdentified = false;
                if (sentenceData.HasBeenPresented)
                    lineOfText.ScoreState = 
                        sentenceData.ScoreCount > 0
                        ? ScoreState.Correct
                        : ScoreState.Wrong;
            }
            else
                if (!sentenceData.AreItemsIdentified)
                {
                    lineOfText.AreItemsIdentified = false;
                    // For an unidentified line, TotalCount restores the phoneme count. The scored
                    // count and InPhonemeMode are restored only for presented sentences. No items
                    // exist yet, so the ScoreState setter has nothing to pass on.
                    lineOfText.ScorablePhonemeCount = sentenceData.TotalCount;
                    if (sentenceData.HasBeenPresented)
                    {
                        lineOfText.ScoreState = ScoreState.InPhonemeMode;
                        lineOfText.ScoredPhonemeCount = sentenceData.ScoreCount;
                    }
                }
                else
                {
                    // AreItemsIdentified is true here, so both count setters ignore the stored
                    // values; the counts are later derived from the items.
                    lineOfText.AreItemsIdentified = true;
                    lineOfText.ScorablePhonemeCount = sentenceData.TotalCount;
                    if (sentenceData.HasBeenPresented)
                    {
                        lineOfText.ScoreState = ScoreState.InWordMode;
                        lineOfText.ScoredPhonemeCount = sentenceData.ScoreCount;
                    }
                }



            // Split the sentence to words..etc
            var parser =
                new SpeechStringParser();

            var items =
                    parser.Parse(
                        sentenceData.Sentence,
                        sentenceData.AreItemsIdentified
                        );

            byte index = 0;
            foreach (var lotItemTuple in items)
            {
                
                var lotItem =
                LineOfTextItem.GetFrom(lotItemTuple, index, lineOfText);
                
                // Each stored scorable index becomes Correct if it is also in ScoredItems, and
                // Wrong otherwise. Unlisted items stay NotScored, and the parser's scorability
                // flag is left as it is.
                if (sentenceData.ScorableItems.Contains(index))
                    lotItem.ScoreState =
                        sentenceData.ScoredItems.Contains(index)
                        ? ScoreState.Correct
                        : ScoreState.Wrong;

                lineOfText.Add(lotItem);

                ++index;
            }

            return lineOfText;
        }





        /// <summary>
        /// The sentence data used to store the scoring of this line.
        /// </summary>
        public BriteMex.Data.Audiogram.Aud200_9.SpeechSentenceData SpeechSentenceForStoring
        {
            get
            {
                var data = new BriteMex.Data.Audiogram.Aud200_9.SpeechSentenceData();

                // Any state other than NotScored counts as presented.
                data.HasBeenPresented = this.ScoreState != ScoreState.NotScored;
                data.AreItemsIdentified = this.AreItemsIdentified;

                switch (this.ScoreState)
                {
                    // Correct and Wrong are stored as a unit with ScoreCount 1 or 0.
                    case ScoreState.Correct:
                    case ScoreState.Wrong:
                        data.IsScoredAsAUnit = true;
                        data.ScoreCount = 
                            this.ScoreState == ScoreState.Correct
                                ? 1
                                : 0;
                        break;
                    
                    // CorrectPhonemes gives 0 when the count is null.
                    case ScoreState.InPhonemeMode:
                        data.IsScoredAsAUnit = false;
                        data.ScoreCount = this.CorrectPhonemes;
                        data.TotalCount = this.ScorablePhonemeCount;
                        break;

                    // No ScoreCount is written here; the item index lists written below carry the
                    // scoring.
                    case ScoreState.InWordMode:
                        data.IsScoredAsAUnit = false;
                        break;

                    case ScoreState.NotScored:
                        // An unscored line still records whether it would be scored as a unit,
                        // which is only when items are unidentified and phoneme scoring is off.
                        data.IsScoredAsAUnit =
                            !this.AreItemsIdentified
                            && !this.IsScorableWithPhonemes;
                        break;
                }

                data.Sentence = this.WordDefinitionText;


                // Written whenever positive. For identified items this is the number of
                // individually scorable items.
                if (this.ScorablePhonemeCount > 0)
                    data.TotalCount = this.ScorablePhonemeCount;

                // Item index lists are stored only when items are identified, and GetFrom reads
                // them back into item states.
                if (this.AreItemsIdentified)
                {

                    data.SetScorableItems(this.ScorableWords);
                    data.SetScoredItems(this.ScoredWords);
                }

                return data;
            }
        }




        /// <summary>
        /// Applies one state to every individually scorable item. Nothing happens for unidentified
        /// items or for InWordMode, so the ScoreState setter can put the line in InWordMode without
        /// overwriting item scores.
        /// </summary>
        public void ScoreAllItems(ScoreState score)
        {
            if (!this.AreItemsIdentified)
                return;

            if (score == ScoreState.InWordMode)
                return;

            foreach (var item in this.Items)
                if (item.IsIndividuallyScorable)
                    item.ScoreState = score;
        }

        internal void ScoreAllItems(AutoScoreMode autoScoreMode)
        {
            if (autoScoreMode == AutoScoreMode.NoAutoScoring)
                return;

            // AutoScoreCorrect maps to Correct, and every other mode except NoAutoScoring maps to
            // Wrong.
            var score =
                autoScoreMode == AutoScoreMode.AutoScoreCorrect
                    ? ScoreState.Correct
                    : ScoreState.Wrong;

            ScoreAllItems(score);
        }

        public void ScoreItem(int itemIndex, ScoreState score)
        {
            if (!this.AreItemsIdentified)
                return;

            // Single throws InvalidOperationException unless exactly one item has this Index.
            var item =
            this.Items.Single(lotItem => lotItem.Index == itemIndex);

            if (item.IsIndividuallyScorable)
                item.ScoreState = score;

            // Scoring a scorable item moves the line to InWordMode. The setter's ScoreAllItems
            // call skips InWordMode, so the other items' scores survive.
            if (item.IsIndividuallyScorable
                && score != ScoreState.NotScored)
                this.ScoreState = ScoreState.InWordMode;

            // Every other scorable item that is not Correct becomes Wrong, so after the first item
            // is scored the whole line is defined.
            this.MakeDefined();
        }




        public override bool Equals(object obj)
        {
            LineOfText other = obj as LineOfText;
            if (other == null)
                return false;

            if (this.Items.Count != other.Items.Count)
                return false;

            if (this.ScoreState != other.ScoreState)
                return false;

            // Lines match when they have the same item count and ScoreState, and their items are
            // equal pair by pair in order. Line flags and counts are not compared.
            return
                !this.Items
                    .Where((lotItem, i) => !lotItem.Equals(other.Items[i]))
                .Any();
        }

        public override int GetHashCode()
        {
            // Every line returns the same value, so the hash stays consistent with Equals however
            // the items change.
            return 42;
        }


	    /// <summary>
	    /// Starts with an empty delegate, so raising it needs no null check.
	    /// </summary>
	    public event PropertyChangedEventHandler PropertyChanged = delegate { };
	}
}
