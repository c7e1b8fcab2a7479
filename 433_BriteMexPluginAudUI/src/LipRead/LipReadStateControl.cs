using System.IO;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.LipRead
{
    /// <summary>
    /// The lip-reading view's access to the selected LIPread material (LIPreadMaterialHandler):
    /// its lists, and for a sentence given by list and sentence index its video file (in the
    /// material's folder) and its category (the sentence's topic).
    /// </summary>
    internal class LipReadStateControl
    {
        private static readonly LipReadStateControl instance = new LipReadStateControl();

        private LipReadStateControl()
        {
        }

        public static LipReadStateControl Instance
        {
            get { return instance; }
        }

        /// <summary>The selected material; null when none is installed.</summary>
        public LIPreadSentenceSettings LipReadSettings
        {
            get { return LIPreadMaterialHandler.Instance.SelectedMaterial; }
        }

        public int GetNumberOfLists()
        {
            return LipReadSettings == null ? 0 : LipReadSettings.SentenceLists.Count;
        }

        /// <summary>Only a list that is no practice list and has words to score is stored.</summary>
        public bool IsListStorable(int listIndex)
        {
            var list = GetList(listIndex);
            return list != null && list.IsRealScorable;
        }

        public string GetCategory(int listIndex, int sentenceIndex)
        {
            var sentence = GetSentence(listIndex, sentenceIndex);
            return sentence == null ? string.Empty : sentence.Topic;
        }

        /// <summary>The video file of a sentence; null when the list has no such sentence.</summary>
        public string GetFile(int listIndex, int sentenceIndex)
        {
            var sentence = GetSentence(listIndex, sentenceIndex);
            if (sentence == null)
            {
                return null;
            }

            var folder = LipReadSettings.GetMaterialFolder();
            return string.IsNullOrEmpty(folder) ? sentence.MediaFileName : Path.Combine(folder, sentence.MediaFileName);
        }

        public string GetFirstFile(int listIndex)
        {
            return GetFile(listIndex, 0);
        }

        /// <summary>
        /// Moves to the next sentence of the current list and returns its file; at the end of the
        /// list the indexes stay on the last sentence and null is returned (the list is finished).
        /// </summary>
        public string GetNextFile(int selectedListIndex, ref int listIndex, ref int sentenceIndex)
        {
            var nextFile = GetFile(listIndex, sentenceIndex + 1);
            if (nextFile != null)
            {
                sentenceIndex++;
            }

            return nextFile;
        }

        private LIPreadSentenceList GetList(int listIndex)
        {
            if (LipReadSettings == null || listIndex < 0 || listIndex >= LipReadSettings.SentenceLists.Count)
            {
                return null;
            }

            return LipReadSettings.SentenceLists[listIndex];
        }

        private LIPreadSentence GetSentence(int listIndex, int sentenceIndex)
        {
            var list = GetList(listIndex);
            if (list == null || sentenceIndex < 0 || sentenceIndex >= list.Sentences.Count)
            {
                return null;
            }

            return list.Sentences[sentenceIndex];
        }
    }
}
