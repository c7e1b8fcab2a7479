using BriteMex.Data.Audiogram.AudCommon;  

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// One test word with its location and ear routing.
    /// </summary>
    public class WordDefinition : IWordDefinition
    {
        string word;
        int track;
        string fileName;
        int startPosition;
        int duration;
        int phonemeCount;
        EarStates stimulusChannel;
        EarStates maskingChannel;

        /// <summary>
        /// Initializes a new instance of the WordDefinition class.
        /// </summary>
        public WordDefinition()
        {
        }

        /// <summary>
        /// Textual representation of the word.
        /// </summary>
        public string Word
        {
            get { return word; }
            set { word = value; }
        }

        /// <summary>
        /// Track of the MD card holding the word.
        /// </summary>
        public int Track
        {
            get { return track; }
            set { track = value; }
        }

        /// <summary>
        /// Filename of WAV file containing the word. For backwards compatibility.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Position of the start of the word on the MD card (ms).
        /// </summary>
        public int StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }

        /// <summary>
        /// Duration of the the word (11 MC standard).
        /// </summary>
        public int Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// Amount of phonemes in word.
        /// </summary>
        public int PhonemeCount
        {
            get { return phonemeCount; }
            set { phonemeCount = value; }
        }

        /// <summary>
        /// Presentation channel of the stimulus for this particular word.
        /// </summary>
        public EarStates StimulusChannel
        {
            get { return stimulusChannel; }
            set { stimulusChannel = value; }
        }

        /// <summary>
        /// Presentation channel of the masking for this particular word.
        /// </summary>
        public EarStates MaskingChannel
        {
            get { return maskingChannel; }
            set { maskingChannel = value; }
        }
    }
}
