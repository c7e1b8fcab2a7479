/*
 * Models the content of an .mcf XML document for XmlSerializer: a MediaConfiguration holding a
 * description and a Sounds collection of Sound entries. Each Sound carries text fields, integer
 * levels, four enum classifications and six spectrum curves, three of 161 points and three of 21.
 * The constructor fills every curve point with a sentinel, so a point stays marked as unset until
 * a setter replaces its array. Members marked XmlIgnore are kept out of the XML mapping. The
 * cache's Load fills the path and id fields among them after deserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace IxbeVel.MediaConfiguration
{
    public class MediaConfiguration
    {
        #region Member

        #endregion

        #region Constructor

        public MediaConfiguration()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string description = "";
        public string Description 
        { 
            get { return description; } 
            set { description = value; } 
        }

        /// <summary>
        /// Starts as an empty collection, so Count can be read before any sound is added.
        /// </summary>
        private Sounds sounds = new Sounds();
        public Sounds Sounds 
        { 
            get { return sounds; } 
            set { sounds = value; } 
        }

        #endregion

    }

    /// <summary>
    /// Typed wrapper over CollectionBase; Add, Remove and the indexer all go through the untyped
    /// inner List.
    /// </summary>
    public class Sounds : CollectionBase
    {
        public Sounds()
        {
        }

       // Add a Sound to the collection
        public void Add(Sound sound)
        {
            List.Add(sound);
        }

        // Remove a Sound from the collection
        public void Remove(Sound sound)
        {
            List.Remove(sound);
        }

        // Get a Sound Object from its collection Index
        public Sound this[int index]
        {
            // Casts each entry back to Sound; an object of another type placed through
            // CollectionBase's IList interface would throw InvalidCastException here.
            get { return (Sound)List[index]; }
            set { List[index] = value; }
        }
    }

    public class Sound : ISound, ICloneable
    {

        #region Consts
        /// <summary>
        /// Sentinel the constructor writes into every curve point to mark it as not yet set.
        /// </summary>
        private const int undefined = -32767;
        #endregion

        #region Constructor

        public Sound()
        {
            // The loop bounds repeat the array lengths 161 and 21 declared below, so changing a
            // length means changing both places.
            for (int i = 0; i < 161; i++)
            {
                curvePercentile161_01[i] = undefined;
                curvePercentile161_70[i] = undefined;
                curveLTASS161[i] = undefined;
            }
            for (int i = 0; i < 21; i++)
            {
                curvePercentile21_01[i] = undefined;
                curvePercentile21_70[i] = undefined;
                curveLTASS21[i] = undefined;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// XmlSerializer skips McfId, SoundFilename and McfFilename; the cache's Load sets them
        /// from the wave file name and the .mcf path.
        /// </summary>
        [XmlIgnore]
        public string McfId { get; set; } = "";

        [XmlIgnore]
        public string SoundFilename { get; set; } = "";

        [XmlIgnore]
        public string McfFilename { get; set; } = "";


        private string title = "";
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string description = "";
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private string file = "";
        public string File
        {
            get { return file; }
            set { file = value; }
        }

        private double duration = 0;
        public double Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        private int level = 0;
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        private int levelRMS = 0;
        public int LevelRMS
        {
            get { return levelRMS; }
            set { levelRMS = value; }
        }

        private int levelRMSOffset = 0;
        public int LevelRMSOffset
        {
            get { return levelRMSOffset; }
            set { levelRMSOffset = value; }
        }

        /// <summary>
        /// Read-only and derived, so kept out of XML. Example: LevelRMS 650 and LevelRMSOffset 50
        /// give 600.
        /// </summary>
        [XmlIgnore]
        public int LevelRMSWithOffset
        {
            get { return levelRMS - levelRMSOffset; }
        }

        private int levelPeak = 0;
        public int LevelPeak
        {
            get { return levelPeak; }
            set { levelPeak = value; }
        }


        /// <summary>
        /// Zero is VocalEffort.Undefined; likewise the zero defaults below are Category.Undefined,
        /// TestModalityFlag.Unknown and SignalType.Undefined.
        /// </summary>
        private VocalEffort vocalEffort = 0;
        public VocalEffort VocalEffort
        {
            get { return vocalEffort; }
            set { vocalEffort = value; }
        }

        private Category category = 0;
        public Category Category
        {
            get { return category; }
            set { category = value; }
        }
        
        /// <summary>
        /// A sound left at zero shares no bit with any flag, so the cache's GetSounds by modality
        /// never returns it.
        /// </summary>
        private TestModalityFlag testModalityFlag = 0;
        public TestModalityFlag TestModalityFlag
        {
            get { return testModalityFlag; }
            set { testModalityFlag = value; }
        }

        private SignalType signalType = 0;
        public SignalType SignalType
        {
            get { return signalType; }
            set { signalType = value; }
        }

        private int levelMaxPlay = 2000;
        public int LevelMaxPlay
        {
            get { return levelMaxPlay; }
            set { levelMaxPlay = value; }
        }

        [XmlIgnore]
        public int LevelMaxPlaydB
        {
            // Integer division truncates toward zero: the default 2000 gives 200, 2009 gives 200,
            // -15 gives -1.
            get { return levelMaxPlay / 10; }
        }

        private bool showSignalReferenceSpectrum = false;
        public bool ShowSignalReferenceSpectrum
        {
            get { return showSignalReferenceSpectrum; }
            set { showSignalReferenceSpectrum = value; }
        }

        private bool showTarget = true;
        public bool ShowTarget
        {
            get { return showTarget; }
            set { showTarget = value; }
        }

        private int spectrumCalculationDllVersion = 0;
        public int SpectrumCalculationDllVersion
        {
            get { return spectrumCalculationDllVersion; }
            set { spectrumCalculationDllVersion = value; }
        }


        /// <summary>
        /// The setters accept an array of any length and replace the one built here; the 161 and 21
        /// lengths hold only for arrays from the constructor.
        /// </summary>
        private int[] curvePercentile161_01 = new int[161];
        public int[] CurvePercentile161_01
        {
            get { return curvePercentile161_01; }
            set { curvePercentile161_01 = value; }
        }

        private int[] curvePercentile161_70 = new int[161];
        public int[] CurvePercentile161_70
        {
            get { return curvePercentile161_70; }
            set { curvePercentile161_70 = value; }
        }

        private int[] curveLTASS161 = new int[161];
        public int[] CurveLTASS161
        {
            get { return curveLTASS161; }
            set { curveLTASS161 = value; }
        }

        private int[] curvePercentile21_01 = new int[21];
        public int[] CurvePercentile21_01
        {
            get { return curvePercentile21_01; }
            set { curvePercentile21_01 = value; }
        }

        private int[] curvePercentile21_70 = new int[21];
        public int[] CurvePercentile21_70
        {
            get { return curvePercentile21_70; }
            set { curvePercentile21_70 = value; }
        }

        private int[] curveLTASS21 = new int[21];
        public int[] CurveLTASS21
        {
            get { return curveLTASS21; }
            set { curveLTASS21 = value; }
        }

        #endregion

        public override string ToString()
        {
            // Returns Title, which Load replaces with a resource text plus the file path when the
            // file gave an empty one.
            return this.Title;
        }

        public object Clone()
        {
            // Shallow copy: the clone shares the six curve arrays with the original, so changing a
            // point in one changes it in the other.
            return this.MemberwiseClone();
        }
    }
}
