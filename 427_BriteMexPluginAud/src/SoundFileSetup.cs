/*
 * Read-only bundle of settings for playing a sound file, built by one of two constructors. Each
 * constructor fills a different set of fields, and the fields it does not set keep their defaults.
 * Those defaults are null for the reference and nullable fields, and default(EarStates) for the
 * two channel fields.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public class SoundFileSetup
    {
        /// <summary>
        /// Held as object, so this class neither reads nor checks the file's contents.
        /// </summary>
        object soundFile;
        string wordListName;
        EarStates stimilus;
        EarStates masking;
        int? calibrationValue;
        short? snrInDB;
        bool? snrEnabled;

        /// <summary>
        /// The word-list form sets the word list, SNR and calibration; Stimulus and Masking stay at
        /// default(EarStates).
        /// </summary>
        public SoundFileSetup(object _soundFile, string _wordListName, bool _snrEnabled, short? _snrInDB, int? _calibrationValue)
        {
            soundFile = _soundFile;
            wordListName = _wordListName;
            snrEnabled = _snrEnabled;
            snrInDB = _snrInDB;
            calibrationValue = _calibrationValue;
        }
        
        /// <summary>
        /// The channel form leaves WordListName, SnrEnabled, SnrInDB and CalibrationValue null,
        /// which tells it apart from the word-list form.
        /// </summary>
        public SoundFileSetup(object _soundFile, EarStates _stimulus, EarStates _masking)
        {
            soundFile = _soundFile;
            stimilus = _stimulus;
            masking = _masking;
        }

        public object SoundFile
        {
            get { return soundFile; }
        }

        public string WordListName
        {
            get { return wordListName; }
        }

        public EarStates Stimulus
        {
            get { return stimilus; }
        }

        public EarStates Masking
        {
            get { return masking; }
        }

        public int? CalibrationValue
        {
            get { return calibrationValue; }
        }

        public bool? SnrEnabled
        {
            get { return snrEnabled; }
        }

        public short? SnrInDB
        {
            get { return snrInDB; }
        }


    }
}
