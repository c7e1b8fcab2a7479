using BriteMex.Data.Audiogram.Aud200_9;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// The sentences presented for one speech point: material, word list and the reception of
    /// every sentence. The measurement-wide fields of the stored SpeechSentenceList (type, output,
    /// condition, index, intensity) come from the measurement and the point.
    /// </summary>
    public class InternalSpeechSentenceList
    {
        public InternalSpeechSentenceList()
        {
            MaterialName = "";
            WordListName = "";
            SentenceDataList = new VarList<SpeechSentenceData>();
        }

        public string MaterialName { get; set; }

        public string WordListName { get; set; }

        public VarList<SpeechSentenceData> SentenceDataList { get; set; }

        /// <summary>
        /// True when sentences were stored for the point; 433's score control shows a list only for such points.
        /// </summary>
        public bool IsValid
        {
            get { return SentenceDataList != null && SentenceDataList.Count > 0; }
        }

        public InternalSpeechSentenceList CloneTyped()
        {
            return new InternalSpeechSentenceList
            {
                MaterialName = MaterialName,
                WordListName = WordListName,
                SentenceDataList = (VarList<SpeechSentenceData>)SentenceDataList.Clone()
            };
        }
    }
}
