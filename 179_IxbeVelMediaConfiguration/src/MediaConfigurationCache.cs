using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.MediaConfiguration
{

    public enum VocalEffort
    {
        Undefined = 0,
        Soft = 1,
        Average = 2,
        Raised = 3,
        Loud = 4
    };

    /// <summary>
    /// The signal type.
    /// </summary>
    public enum SignalType
    {
        /// <summary>
        /// Undefined signal type
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Sine tone
        /// </summary>
        Tone,

        /// <summary>
        /// Warble tone
        /// </summary>
        Warble,

        /// <summary>
        /// Narrow-band noise
        /// </summary>
        NarrNoise,

        /// <summary>
        /// Two tones (bi-warble, bi-tones)
        /// </summary>
        TwoTone,

        /// <summary>
        /// White noise: random samples
        /// </summary>
        WhiteNoise,

        /// <summary>
        /// Pink noise: random samples, 3dB/oct
        /// </summary>
        PinkNoise,

        /// <summary>
        /// Weighted with spectrum of speech (Matrix)
        /// </summary>
        SpeechNoise,

        /// <summary>
        /// Recorded speech (patient)
        /// </summary>
        Patient,

        /// <summary>
        /// Speech (not patient)
        /// </summary>
        Speech,

        /// <summary>
        /// Speech noise from file
        /// </summary>
        SpeechLike,
        // names the REM configuration (477) uses
        ConnectedSpeechNoise = 32768,
        ModulatedNoise = 32769,
        Instructions = 32770,
        Practice = 32771,
        // names the REM control panel (497) uses: speech-modulated noise (and the device's internal
        // one), music and custom speech
        Speech_modulated_noise = ModulatedNoise,
        Internal_Speech_modulated_noise = 32772,
        Music = 32773,
        CustomSpeech = 32774,
        // The REM Noah converters' (075) signal names: none; the others no counterpart
        None = Undefined,
        Other = 28672,
        Carrot = 28673,
        ISO1996 = 28674,
        ISTSPeak = 28675,
        ISTSAverage = 28676,
        NationalIS = 28677,
        NationalISIPD = 28678,
        // The REM service interface's (489) names (no counterpart)
        AllForegandoMusic = 53248,
        Ambient = 53249,
        ExternalMediaGenerated = 53250,
        Internal = 53251,
        Ists = 53252,
        NoisePostEq = 53253,
        SpeechInTubesMusic = 53254,
        SpeechWithPauses = 53255,
        Swedish = 53256,
        Tones800 = 53257,
        TonesALOPEE = 53258,
        // The REM process's (500) voice signals (their level takes the vocal effort correction; no counterpart)
        LiveVoice_Female = 57344,
        LiveVoice_Male = 57345,
        Simulated_Voice = 57346,
    };

    /// <summary>
    /// Bit flags; one sound may serve several test kinds, and queries match on any shared bit.
    /// </summary>
    [Flags]
    public enum TestModalityFlag
    {
        Reur = 0x0_000_001,
        Reor = 0x0_000_002,
        Rear = 0x0_000_004,
        SpeechMapping = 0x0_000_008,
        FreeStyle = 0x0_000_010,
        NoiseReduction = 0x0_000_020,
        // the sound lists the REM required-measurement tab (502) asks for; Unknown matches no
        // modality
        AudioMonaural = 0x0_000_040,
        AcousticNoise = 0x0_000_080,
        Unknown = 0,
        // names the REM configuration (477) uses: the three REM modalities under their older
        // spelling, and the sound lists of the REM plug-in, the activatable (free-style) sounds,
        // the recordings, the REER and the sliding-speech sounds
        ReUR = Reur,
        ReOR = Reor,
        ReAR = Rear,
        REM = 0x0_000_100,
        Activatable = 0x0_000_200,
        Recording1 = 0x0_000_400,
        Reer2 = 0x0_000_800,
        RemSlidingSpeech = 0x0_001_000,
        // Names the IMC command handler (486) uses: REIR, the REAR sounds; insertion gain has
        // no counterpart
        Undefined = Unknown,
        InsertionGain = 0x0_002_000,
        ReIR = Rear,
        Recd = 0x0_008_000,
        // The REM process's (500) name of the free-style (activatable) sound list
        WarbleTone = Activatable
    }

    /// <summary>
    /// Undefined is 0, so a bitwise test against it never matches; GetSounds treats it as "all
    /// categories".
    /// </summary>
    [Flags]
    public enum Category
    {
        Undefined = 0,
        UnAided = 0x0_001,
        Aided = 0x0_002,
        Counseling = 0x0_004,
        MPO = 0x0_008,
        // names the REM configuration (477) uses
        Unknown = Undefined,
        Mposweep = MPO,
        // Names the IMC command handler (486) uses
        Mpo = MPO,
        None = Undefined,
        Ppa = 0x0_010,
        // The REM service interface's (489) names (no counterpart: a new bit)
        Noise = 0x0_020,
    }

    public interface IMediaConfiguration : ISingletonInScopeDependency
    {
        void Initialize(IEnumerable<string> locations);

        IEnumerable<ISound> GetSoundList(TestModalityFlag testModalityFlag);
    }

    public interface ISound
    {
        string McfId { get; }
        string Title { get; }
    }

    /// <summary>
    /// Holds the sounds of all loaded folders, keyed case-insensitively by McfId and kept in a list
    /// sorted by title.
    /// </summary>
    [RegisterType(typeof(IMediaConfiguration))]
    public class MediaConfigurationCache : IMediaConfiguration
    {
        public event EventHandler MediaConfigurationCacheChanged;

        #region Member
        private Dictionary<string, Sound> soundDictionary = new Dictionary<string, Sound>(StringComparer.CurrentCultureIgnoreCase);
        private List<Sound> soundList = new List<Sound>();
        #endregion

        #region Constructor

        public MediaConfigurationCache()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sorting happens once after all folders, so sounds from later folders are interleaved by
        /// title. Calling this again adds to the existing entries, because nothing is cleared
        /// first.
        /// </summary>
        public void Initialize(IEnumerable<string> locations)
        {
            foreach (var location in locations) 
            {
                Load(location);
            }

            soundList.Sort(SortByTitle);

            MediaConfigurationCacheChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool CheckDirectory(string fileDirectoryPath)
        {
            if (Directory.Exists(fileDirectoryPath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        public void Clear()
        {
            soundList.Clear();
            soundDictionary.Clear();
        }


        private bool Load(string fileDirectoryPath)
        {
            if (!CheckDirectory(fileDirectoryPath))
            {
                return false;
            }

            bool allLoaded = true;
            try
            {
                // A file that fails to load is skipped; the rest of the folder is still loaded,
                // and the result reports that not every file was read.
                foreach (string filePath in Directory.GetFiles(fileDirectoryPath, "*.mcf")) 
                {
                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(MediaConfiguration));
                        // If deserialization throws, the reader is not closed before the catch.
                        StreamReader reader = new StreamReader(filePath);
                        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        MediaConfiguration mediaConfiguration = (MediaConfiguration)serializer.Deserialize(XmlReader.Create(reader, settings));
                        reader.Close();
                        if (mediaConfiguration.Sounds.Count == 1)
                        {
                            mediaConfiguration.Sounds[0].McfId = Path.GetFileName(mediaConfiguration.Sounds[0].File);
                            string waveFilePath = Path.Combine(Path.GetDirectoryName(filePath), mediaConfiguration.Sounds[0].File);
                            mediaConfiguration.Sounds[0].SoundFilename = Path.GetFullPath(waveFilePath);
                            mediaConfiguration.Sounds[0].McfFilename = filePath;
                            // An empty title is replaced by a visible message with the file path, so
                            // the entry still sorts and shows in lists.
                            if (mediaConfiguration.Sounds[0].Title == "")
                            {
                                mediaConfiguration.Sounds[0].Title = StringResource.strMCFFileFormatInvalid + " (" + filePath + ")";
                            }
                            // The first file loaded wins for a given key; a later file naming the same
                            // sound file is ignored.
                            if (!soundDictionary.ContainsKey(mediaConfiguration.Sounds[0].McfId))
                            {
                                soundList.Add(mediaConfiguration.Sounds[0]);
                                soundDictionary.Add(mediaConfiguration.Sounds[0].McfId, mediaConfiguration.Sounds[0]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        allLoaded = false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return allLoaded;
        }

        private static int SortByTitle(Sound x, Sound y)
        {
            // Culture-aware and case-sensitive; a null title throws during the sort.
            return x.Title.CompareTo(y.Title);
        }

        public Sounds GetSounds(Category category)
        {
            Sounds sounds = new Sounds();
            foreach (Sound sound in soundList)
            {
                // A sound is listed when it shares any category bit with the request.
                if ((sound.Category & category) != 0 || category == Category.Undefined)
                {
                    sounds.Add(sound);
                }
            }
            return sounds;
        }

        public Sounds GetSounds(TestModalityFlag testModalityFlag)
        {
            Sounds sounds = new Sounds();
            foreach (Sound sound in soundList)
            {
                if ((sound.TestModalityFlag & testModalityFlag) != 0)
                {
                    sounds.Add(sound);
                }
            }
            return sounds;
        }

        public IEnumerable<ISound> GetSoundList(TestModalityFlag testModalityFlag)
        {
            List<ISound> listSound = new List<ISound>();
            foreach (Sound sound in GetSounds(testModalityFlag))
            {
                listSound.Add(sound);
            }
            // Only for exactly FreeStyle or Rear. A sound that also has a matching modality bit is
            // listed twice.
            if (testModalityFlag == TestModalityFlag.FreeStyle || testModalityFlag == TestModalityFlag.Rear)
            {
                Sounds mpos = GetSounds(Category.MPO);
                foreach (Sound mpo in mpos)
                {
                    listSound.Add(mpo);
                }
            }
            return listSound;
        }

        /// <summary>
        /// Falls back to the first sound by title when the name is unknown; returns null only when
        /// nothing is loaded. A null filename throws.
        /// </summary>
        public Sound GetSound(string filename)
        {
            Sound sound = null;
            soundDictionary.TryGetValue(filename, out sound);
            if (sound == null)
            {
                // Set default sound
                if (soundList.Count > 0)
                {
                    sound = soundList[0];
                }
            }
            return sound;
        }

        /// <summary>
        /// Falls back to the first sound by title that shares a bit with the test kind, or null
        /// when none does.
        /// </summary>
        public Sound GetSound(string filename, TestModalityFlag testModalityFlag)
        {
            Sound sound = null;
            soundDictionary.TryGetValue(filename, out sound);
            if (sound == null)
            {
                // Set default sound
                Sounds sounds = GetSounds(testModalityFlag);
                if (sounds.Count > 0)
                {
                    sound = sounds[0];
                }
                else
                {
                    return null;
                }
            }
            return sound;
        }

        public Sound GetSoundbyTitle(string title)
        {
            // Case-insensitive by upper-casing; returns the first match by title order, or null. A
            // null title throws.
            return soundList.Find(c => c.Title.ToUpper().CompareTo(title.ToUpper()) == 0);
        }
    }
}
