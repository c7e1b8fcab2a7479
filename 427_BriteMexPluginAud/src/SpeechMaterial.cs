/*
 * Describes speech material: disc ID, name, description, two calibration values and a set of word
 * lists, plus a cursor at one word. The cursor is a (word-list index, word index) pair.
 * SelectWordlist and the two-argument SelectWord set it, while the one-argument SelectWord and
 * SelectNextWord move only within the current list. SelectedWord, SelectedWordList and
 * SelectedWavFile read through the cursor. Indices are not checked when set, so an index outside
 * the lists only fails when a reader indexes with it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using System.IO;
using System.Collections;

namespace BriteMex.Plugin.Aud
{
    public class SpeechMaterial : IComparable, ISpeechMaterial
    {
        int discID;
        string name;
        string description;
        /// <summary>
        /// int.MinValue marks a calibration value as not set; FixupCalibrationValueR tests
        /// CalibrationValueR for it.
        /// </summary>
        int calibrationValue = int.MinValue;
        int calibrationValueR = int.MinValue;

        ObjectInterfaceList<Wordlist, IWordlist> wordlists;

        [XmlIgnore]
        const int UnDefInt = int.MinValue;
        private string _folderPath;
        /// <summary>
        /// Null means no word is selected. Item1 indexes Wordlists, and Item2 indexes that list's
        /// Words.
        /// </summary>
        [XmlIgnore]
        Tuple<int, int> selectedWord;

        /// <summary>
        /// Initializes a new instance of the SpeechMaterial class.
        /// </summary>
        public SpeechMaterial()
        {
        }

        public int DiscID
        {
            get { return discID; }
            set { discID = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public int CalibrationValue
        {
            get { return this.calibrationValue; }
            set { this.calibrationValue = value; }
        }

        public int CalibrationValueR
        {
            get { return this.calibrationValueR; }
            set { this.calibrationValueR = value; }
        }

        /// <summary>
        /// Copies CalibrationValue into CalibrationValueR only while the latter is unset. Example:
        /// 950 and int.MinValue become 950 and 950, while an existing CalibrationValueR is kept.
        /// </summary>
        public void FixupCalibrationValueR()
        {
            if (this.calibrationValueR == UnDefInt)
            {
                this.calibrationValueR = this.calibrationValue;
            }
        }

        public ObjectInterfaceList<Wordlist, IWordlist> Wordlists
        {
            get { return wordlists; }
            set { wordlists = value; }
        }
        IList<IWordlist> ISpeechMaterial.Wordlists { get { return this.wordlists; } }

        [XmlIgnore]
        public string FolderPath
        {
            get { return _folderPath; }
            // The value is stored as PathUtility.GetDirectoryPath returns it, so the getter may
            // not return exactly what was set.
            set { _folderPath = PathUtility.GetDirectoryPath(value); }
        }

        [XmlIgnore]
        //To ensure backward compatibility
        public string SelectedWavFile
        {
            // Returns null without a folder or a selection; otherwise it joins the selected word's
            // FileName to FolderPath.
            get
            {
                if (string.IsNullOrEmpty(this.FolderPath))
                {
                    return null;
                }
                if (!IsWordSelected)
                {
                    return null;
                }
                return Path.Combine(this.FolderPath, SelectedWord.FileName);
            }
        }

        public bool IsWordSelected { get { return this.selectedWord != null; } }
        /// <summary>
        /// True when the cursor sits at the last index of its list; for a list of 5 words that is
        /// index 4.
        /// </summary>
        public bool IsLastWordSelected { get { return this.selectedWord == null ? false : this.Wordlists[this.selectedWord.Item1].Words.Count - 1 == this.selectedWord.Item2; } }

        public void SelectWord(int wordListIndex, int wordIndex)
        {
            this.selectedWord = new Tuple<int, int>(wordListIndex, wordIndex);
        }

        /// <summary>
        /// Keeps the current list and changes only the word index; it does nothing when no word is
        /// selected.
        /// </summary>
        public void SelectWord(int wordIndex)
        {
            if (this.selectedWord == null)
            {
                return;
            }
            this.selectedWord = new Tuple<int, int>(this.selectedWord.Item1, wordIndex);
        }

        public void SelectNextWord()
        {
            if (this.selectedWord == null)
            {
                return;
            }
            // No bounds check: stepping past the last word makes SelectedWord throw, so check
            // IsLastWordSelected first.
            this.selectedWord = new Tuple<int, int>(this.selectedWord.Item1, this.selectedWord.Item2 + 1);
        }

        public void SelectWordlist(string wordListName)
        {
            var index = this.Wordlists.FindIndex(w => { return w.Name == wordListName; });
            // An unknown name falls back to the first list, and the cursor starts at word 0 of
            // whichever list is chosen.
            var startScreenWordListIndex = index < 0 ? 0 : index;
            this.SelectWord(startScreenWordListIndex, 0);
        }

        public Wordlist SelectedWordList
        {
            get
            {
                return this.selectedWord == null ? null : Wordlists[selectedWord.Item1];
            }
        }

        public bool AreItemsIdentified
        {
            get
            {
                return SelectedWordList == null ? false : SelectedWordList.AreItemsIdentified;
            }
        }

        public WordDefinition SelectedWord
        {
            get
            {
                return this.selectedWord == null ? null : this.Wordlists[this.selectedWord.Item1].Words[this.selectedWord.Item2];
            }
        }

        /// <summary>
        /// Returns 0 both with no selection and for the first word, so check IsWordSelected to tell
        /// them apart.
        /// </summary>
        public int GetSelectedWordIndex()
        {
            return this.selectedWord == null ? 0 : this.selectedWord.Item2;
        }

        public Wordlist GetSelectedWordlist()
        {
            return this.selectedWord == null ? null : this.Wordlists[this.selectedWord.Item1];
        }

        public bool HasSelectedWordEnded(TimeSpan currentPosition)
        {
            if (this.SelectedWord == null)
            {
                return false;
            }
            // Positions are in milliseconds. A word starting at 2000 with duration 800 has ended
            // once currentPosition passes 2800 ms.
            return currentPosition.TotalMilliseconds > this.SelectedWord.StartPosition + this.SelectedWord.Duration;
        }

        #region IComparable Members

        /// <summary>
        /// Returns only 0 or 1. It gives 0 when disc ID, name, description and CalibrationValue all
        /// match, and 1 otherwise, so it tests equality rather than defining an order.
        /// CalibrationValueR and the word lists are ignored.
        /// </summary>
        public int CompareTo(object obj)
        {
            SpeechMaterial s = (SpeechMaterial)obj;
            if (s.DiscID == this.DiscID && s.Name == this.Name && s.Description == this.Description && s.CalibrationValue == this.CalibrationValue)
                return 0;
            return 1;
        }

        #endregion
    }
}
