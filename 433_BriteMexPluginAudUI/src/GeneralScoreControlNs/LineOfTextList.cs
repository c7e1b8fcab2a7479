/*
 * Holds one speech test's word or sentence list as an observable collection of LineOfText lines.
 * It is built either from the selected word list of a SpeechMaterial or from a stored
 * ISpeechPoint, and SpeechSentenceListForStoring turns it back into an InternalSpeechSentenceList.
 * Every count property is summed over the lines on each read, so totals always follow the lines'
 * current score state and nothing is cached. Bulk scoring and visibility calls just forward to
 * each LineOfText. SetLineOfTextPlayState resets every line to NotReadyToPlay before marking the
 * chosen one.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.GeneralScoreControlNs
{
	public class LineOfTextList : ObservableCollection<LineOfText>
	{
        public string ListHeader { get; set; }
        public string MaterialName { get; set; }
        public string ListName { get; set; }
        public int Index { get; set; }

        

        /// <summary>
        /// Id is one-based when the material is Cuny and otherwise Index plus 1, so Index 0 reads
        /// as Id 1 (Id 2 for Cuny); the setter inverts this, e.g. setting Id 5 on a Cuny list gives
        /// Index 3.
        /// </summary>
        public int Id
        {
            get
            {
                return this.MaterialName == LipReadMaterialNames.Cuny ? this.Index + 2 : this.Index + 1;
            }
            set
            {
                this.Index = this.MaterialName == LipReadMaterialNames.Cuny? value - 2: value - 1;
            }
        }

        public int MaxNumberOfPhonemes { get; set; }
        /// <summary>
        /// Counts lines whose IsCorrect is true, e.g. 7 of 10 lines correct gives 7.
        /// </summary>
        public int NofCorrectLines
        {
            get { return this.Items.Sum(lineOfText => lineOfText.IsCorrect ? 1 : 0); }
        }
        public int NofScoredLines
        {
            get { return this.Items.Sum(lineOfText => lineOfText.IsScored? 1 : 0); }
        }

        public int NofCorrectPhonemes
        {
            get { return this.Items.Sum(lineOfText => lineOfText.CorrectPhonemes); }
        }
        /// <summary>
        /// Only scored lines add to this total, and each adds its full ScorablePhonemeCount;
        /// NofCorrectPhonemes instead sums CorrectPhonemes over every line whether scored or not.
        /// </summary>
        public int NofScoredPhonemes
        {
            get { return this.Items.Sum(lineOfText => lineOfText.IsScored ? lineOfText.ScorablePhonemeCount : 0); }
        }


        public int NumberOfScorableWords
        {
            get { return this.Items.Sum(x => x.NumberOfScorableWords); }
        }


        public int NumberOfCorrectWords
        {
            get { return this.Items.Sum(x => x.NumberOfCorrectWords); }
        }

        public int NumberOfIncorrectWords
        {
            get { return this.Items.Sum(x => x.NumberOfIncorrectWords); }
        }

        internal void HideScoreStates()
        {
            foreach (LineOfText lineOfText in this.Items)
            {
                lineOfText.HideScoreStates();
            }
        }

        internal void ShowScoreStates()
        {
            foreach (LineOfText lineOfText in this.Items)
            {
                lineOfText.ShowScoreStates();
            }
        }
        /// <summary>
        /// lineIndex is a position in Items, and ElementAt throws if it is out of range. A non-null
        /// itemIndex scores a single item inside the line; a null one scores the whole line and
        /// stores scoredPhonemeCount, which may itself be null.
        /// </summary>
        internal void ScoreLineOfText(int lineIndex, int? itemIndex, ScoreState score, int? scoredPhonemeCount)
        {
            LineOfText lineOfText = this.Items.ElementAt(lineIndex);

            if (itemIndex != null)
            {
                lineOfText.ScoreItem((int) itemIndex, score);
            }
            else
            {
                lineOfText.ScoredPhonemeCount = scoredPhonemeCount;
                lineOfText.ScoreState = score;
            }
        }

        internal void SetIsScorableWithPhonemes(bool isScorableWithPhonemes)
        {
            foreach (LineOfText lineOfText in this.Items)
            {
                lineOfText.IsScorableWithPhonemes = isScorableWithPhonemes;
            }
        }

        internal void UpdateScorablePhonemeCount(int newCount)
        {
            foreach (LineOfText lineOfText in this.Items)
            {
                lineOfText.UpdateScorablePhonemeCount(newCount);
            }
        }


        /// <summary>
        /// Besides clearing each line's score, this also drops IsScorableFromTopLine on every line.
        /// </summary>
        internal void ClearAllScores()
        {
            foreach (LineOfText lineOfText in this.Items)
            {
                lineOfText.ClearScore();
                lineOfText.IsScorableFromTopLine = false;
            }
        }

        internal void SetLineOfTextPlayState(int lineIndex, LineOfTextPlayState lotPlayState)
        {
            // The reset runs before the range check, so an index past the end, e.g. 10 on a
            // 10-line list, leaves every line NotReadyToPlay.
            this.SetNotReadyToPlay(); //Clear out Play states
            if (lineIndex >= this.Items.Count) return;
            this.Items.ElementAt(lineIndex).PlayState = lotPlayState;
        }

        internal void SwapPlayStates(int lineIndex1, int lineIndex2)
        {
            // The same index, or an empty list, returns early; otherwise both indices must be in
            // range or ElementAt throws.
            if (lineIndex1 == lineIndex2) return;
            if (!this.Items.Any()) return;

            LineOfText lot1 = this.Items.ElementAt(lineIndex1);
            LineOfText lot2 = this.Items.ElementAt(lineIndex2);
            LineOfTextPlayState tempPlayState = lot1.PlayState;
            lot1.PlayState = lot2.PlayState;
            lot2.PlayState = tempPlayState;
        }

        private void SetNotReadyToPlay()
        {
            foreach (LineOfText lot in this.Items)
            {
                lot.PlayState = LineOfTextPlayState.NotReadyToPlay;
            }
        }

        /// <summary>
        /// A new sentence list is built on each read, with one SpeechSentenceData per line in list
        /// order.
        /// </summary>
        internal InternalSpeechSentenceList SpeechSentenceListForStoring
        {
            get
            {
                InternalSpeechSentenceList sentenceList = new InternalSpeechSentenceList();
                sentenceList.MaterialName = this.MaterialName;
                sentenceList.WordListName = this.ListName;
                VarList<SpeechSentenceData> data = new VarList<SpeechSentenceData>();
                foreach (LineOfText lineOfText in this.Items)
                {
                    data.Add(lineOfText.SpeechSentenceForStoring);
                }
                sentenceList.SentenceDataList = data;
                return sentenceList;
            }
        }


        /// <summary>
        /// Lines get Index 0, 1, 2 and so on in word-list order. MaxNumberOfPhonemes becomes the
        /// largest ScorablePhonemeCount only when items are not identified; otherwise it stays 0.
        /// </summary>
        public static LineOfTextList GetFrom(SpeechMaterial speechMaterial, bool usePhonemeScoring, int scorablePhonemeCount, bool areItemsIdentified)
        {
            Wordlist wordList = speechMaterial.GetSelectedWordlist();

            LineOfTextList lineOfTextList = new LineOfTextList {MaterialName = speechMaterial.Name, ListName = wordList.Name};
            int maxNumberOfPhonemes = 0;
            lineOfTextList.MaxNumberOfPhonemes = 0;
            int index = 0;
            foreach (WordDefinition wordDefinition in wordList.Words)
            {
                LineOfText lineOfText = LineOfText.GetFrom(wordDefinition, areItemsIdentified, usePhonemeScoring,
                    scorablePhonemeCount);
                lineOfText.Index = index++;
                lineOfTextList.Add(lineOfText);
                if (!areItemsIdentified && lineOfText.ScorablePhonemeCount > maxNumberOfPhonemes)
                {
                    maxNumberOfPhonemes = lineOfText.ScorablePhonemeCount;
                }
            }
            lineOfTextList.MaxNumberOfPhonemes = maxNumberOfPhonemes;
            return lineOfTextList;
        }

        /// <summary>
        /// Only ListHeader and the lines are filled here; MaterialName and ListName are left unset.
        /// </summary>
        public static LineOfTextList GetFrom(ISpeechPoint speechPoint, SpeechMeasurementType speechMeasurementType)
        {
            LineOfTextList lineOfTextList = new LineOfTextList();
            // Intensity1 is divided by 10 and right-aligned to width 3, so 650 gives " 65dB";
            // AutoMock headers also show the score percentage before the list name.
            if (speechMeasurementType == SpeechMeasurementType.AutoMock)
            {
                lineOfTextList.ListHeader = string.Format("{0,3}dB {1}% {2}", speechPoint.Intensity1/10,
                    speechPoint.ScorePercentage, speechPoint.InternalSpeechSentenceList.WordListName);
            }
            else
            {
                lineOfTextList.ListHeader = string.Format("{0,3}dB {1}", speechPoint.Intensity1 / 10,
                    speechPoint.InternalSpeechSentenceList.WordListName);
            }
            
            SpeechSentenceData[] sentenceDataArray = speechPoint.InternalSpeechSentenceList.SentenceDataList.ToArray();
            foreach (SpeechSentenceData sentenceData in sentenceDataArray)
            {
                LineOfText lineOfText = LineOfText.GetFrom(sentenceData);
                lineOfTextList.Add(lineOfText);
            }

            return lineOfTextList;
        }

        /// <summary>
        /// Two nulls count as equal, and one null does not. Otherwise the counts must match, and
        /// the lists are compared position by position with the single-list overload.
        /// </summary>
        public static bool Equality(IEnumerable<LineOfTextList> listCollection1, IEnumerable<LineOfTextList> listCollection2)
        {
            if (listCollection1 == null)
            {
                return listCollection2 == null;
            }
            if (listCollection2 == null)
            {
                return false;
            }
            List<LineOfTextList> lotListList1 = listCollection1.ToList();
            List<LineOfTextList> lotListList2 = listCollection2.ToList();
            if (lotListList1.Count() != lotListList2.Count())
            {
                return false;
            }

            return
                !lotListList1.Where(
                    (lotList, i) => !Equality(lotList, lotListList2.ElementAt(i))).Any();
        }

        /// <summary>
        /// The comparison is order-sensitive and uses each LineOfText's Equals. ListHeader, names
        /// and Index are not compared.
        /// </summary>
        public static bool Equality(LineOfTextList lotList1, LineOfTextList lotList2)
        {
            if (lotList1 == null)
            {
                return lotList2 == null;
            }
            if (lotList2 == null)
            {
                return false;
            }
            if (lotList1.Count() != lotList2.Count())
            {
                return false;
            }
            
            return
                !lotList1.Where(
                    (lot, i) => !lot.Equals(lotList2.Items[i])).Any();
        }
    }
}
