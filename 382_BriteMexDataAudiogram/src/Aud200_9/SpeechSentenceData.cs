using System;
using System.Collections.Generic;

using System.Linq;
using System.Runtime.InteropServices;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Audiogram.Aud200_9
{
    /// <summary>
    /// Data of one specific <see cref="SpeechSentenceList"/>. There can be one instance of this class for each presented sentence within on sentence list.
    /// </summary>
    public class SpeechSentenceData : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpeechSentenceData"/> class.
        /// </summary>
        public SpeechSentenceData()
        {
            HasBeenPresented = false;
            AreItemsIdentified = false;
            IsScoredAsAUnit = true;
            Sentence = "";
            ScoredItems = new ByteList();
            ScorableItems = new ByteList();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has been presented.
        /// </summary>
        /// <value><c>true</c> if this instance has been presented; otherwise, <c>false</c>.</value>
        public bool HasBeenPresented { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the given word items are explicetely identified (true) or just the word count is measured (false).
        /// If true, <see cref="ScoredItems"/> and <see cref="ScorableItems"/> are used to get the score count and total count. Otherwise
        /// <see cref="ScoreCount"/> and <see cref="TotalCount"/> are used directly.
        /// </summary>
        /// <value><c>true</c> if [are words identified]; otherwise, <c>false</c>.</value>
        public bool AreItemsIdentified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sentence is scored as a whole (all or none) instead of word wise.
        /// </summary>
        /// <value><c>true</c> if this instance is scored as a unit; otherwise, <c>false</c>.</value>
        public bool IsScoredAsAUnit { get; set; }
        /// <summary>
        /// Gets or sets a list of indexes of all the items within on sentence that can be scored (assuming <see cref="AreItemsIdentified"/> is true).
        /// Ignored, if <see cref="AreItemsIdentified"/> is false.
        /// </summary>
        /// <value>List of word indexes within a sentence.</value>
        public ByteList ScorableItems { get; set; }

        /// <summary>
        /// Replaces the list instead of appending, so a call always discards earlier scorable
        /// items; null input leaves an empty list, not null.
        /// </summary>
        public void SetScorableItems(IEnumerable<byte> numbers)
        {
            ScorableItems = new ByteList();
            if (numbers == null)
            {
                return;
            }
            foreach (byte i in numbers)
            {
                // Each byte is widened to int before adding, so ByteList is filled through its
                // int-taking Add.
                int v = i;
                ScorableItems.Add(v);
            }
        }
        /// <summary>
        /// Gets or sets a list of indexes of all the items within on sentence that were scored as correct (assuming <see cref="AreItemsIdentified"/> is true).
        /// Ignored, if <see cref="AreItemsIdentified"/> is false.
        /// </summary>
        /// <value>List of word indexes within a sentence.</value>
        public ByteList ScoredItems { get; set; }

        /// <summary>
        /// Replaces the list instead of appending, so a call always discards earlier scored items;
        /// null input leaves an empty list, not null.
        /// </summary>
        public void SetScoredItems(IEnumerable<byte> numbers)
        {
            ScoredItems = new ByteList();
            if (numbers == null)
            {
                return;
            }
            foreach (byte i in numbers)
            {
                int v = i;
                ScoredItems.Add(v);
            }
        }
        /// <summary>
        /// Gets or sets the sentence itself as a string.
        /// </summary>
        /// <value>Sentence string.</value>
        [ConstantString(0, CharSet.Auto)]
        public string Sentence { get; set; }

        private int scoreCount;
        /// <summary>
        /// Gets or sets the score count (only settable if <see cref="AreItemsIdentified"/> is false. Otherwise the count of <see cref="ScoredItems"/>).
        /// </summary>
        /// <value>The score count.</value>
        public int ScoreCount
        {
            get
            {
                // With identified items the count is derived from ScoredItems and the stored field
                // is ignored, so a value set earlier survives unused until AreItemsIdentified
                // turns false again.
                return AreItemsIdentified ? (ScoredItems == null ? 0 : ScoredItems.Count) : scoreCount;
            }
            set
            {
                // Writes are silently dropped while items are identified, so set
                // AreItemsIdentified before assigning a count.
                if (!AreItemsIdentified)
                    scoreCount = value;
            }
        }

        private int totalCount;
        /// <summary>
        /// Gets or sets the total count (only settable if <see cref="AreItemsIdentified"/> and <see cref="IsScoredAsAUnit"/> are false).
        /// </summary>
        /// <value>The total count.</value>
        public int TotalCount
        {
            get
            {
                // Three cases: word-wise counting returns the stored value; unit scoring without
                // identified items always counts as 1; identified items count ScorableItems. For
                // example, identified items 0, 2 and 5 give 3 no matter how IsScoredAsAUnit is
                // set.
                return !AreItemsIdentified && !IsScoredAsAUnit ? totalCount : (!AreItemsIdentified && IsScoredAsAUnit ? 1 : (ScorableItems == null ? 0 : ScorableItems.Count));
            }
            set
            {
                if (!AreItemsIdentified && !IsScoredAsAUnit)
                    totalCount = value;
            }
        }
        /// <summary>
        /// Gets the actual score of this sentence.
        /// </summary>
        /// <returns></returns>
        public int GetActualScore()
        {
            // A sentence that was never presented scores 0 even if counts were stored, but its
            // TotalCount is still returned unchanged.
            return !HasBeenPresented ? 0 : ScoreCount;
        }
        /// <summary>
        /// Gets the items. These are the space separated words received by splitting the <see cref="Sentence"/>.
        /// </summary>
        /// <returns>Array of strings. One for each item (word).</returns>
        public string[] GetItems()
        {
            // Splits on single spaces only, so double spaces yield empty items and an empty
            // Sentence yields one empty item.
            return Sentence.Split(' ');
        }

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Flags are assigned before the counts because the count setters check them; assigning
            // counts first would drop them. The setters also ignore derived values, so only the
            // private fields that still apply are carried over.
            SpeechSentenceData data = new SpeechSentenceData
            {
                HasBeenPresented = HasBeenPresented,
                AreItemsIdentified = AreItemsIdentified,
                IsScoredAsAUnit = IsScoredAsAUnit,
                ScoredItems = ScoredItems == null ? null : (ByteList)ScoredItems.Clone(),
                ScorableItems = ScorableItems == null ? null : (ByteList)ScorableItems.Clone(),
                ScoreCount = ScoreCount,
                TotalCount = TotalCount,
                Sentence = Sentence
            };
            return data;
        }
    }
}
