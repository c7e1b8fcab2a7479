/*
 * Holds the per-device data shared by the commands: limit triples, equalizer tables, speaker-mode
 * settings and socket-to-transducer mapping. SparcSharedMembers sizes its tables from enum member
 * counts and indexes them by casting SparcOutput and EqualizerType to int. This only works because
 * both enums run contiguously from 0. The constructor also sets the inherited device identity from
 * one flag. SparcSocketId, by contrast, uses gapped values and is not shaped for indexing.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using BriteMex.Diagnostics;
    using BriteMex.Drivers;

    /// <summary>
    /// A value type, so assignment copies all three limits. Entries of a freshly allocated AcLimits
    /// array start at 0, 0, 0 until set.
    /// </summary>
    public struct AcLimits
    {
        /// <summary>
        /// The pt limit
        /// </summary>
        public int PtLimit;

        /// <summary>
        /// The nb limit
        /// </summary>
        public int NbLimit;

        /// <summary>
        /// The bb limit
        /// </summary>
        public int BbLimit;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcLimits"/> struct.
        /// </summary>
        /// <param name="ptLimit">The pt limit.</param>
        /// <param name="nbLimit">The nb limit.</param>
        /// <param name="bbLimit">The bb limit.</param>
        public AcLimits(int ptLimit, int nbLimit, int bbLimit)
        {
            this.PtLimit = ptLimit;
            this.NbLimit = nbLimit;
            this.BbLimit = bbLimit;
        }
    }

    /// <summary>
    /// The member is pinned to the explicit value 201 rather than the default 0.
    /// </summary>
    internal enum DriverErrors
    {
        /// <summary>
        /// The aud not enabled
        /// </summary>
        AudNotEnabled = 201
    }

    /// <summary>
    /// All fields are public and mutable and hold the data the commands exchange. The array sizes
    /// match the command formats: EqualizerNbScaling has 15 slots for the NEN values and
    /// EqualizerCoefficients has 6 for one NEC packet. AcLimits has one entry per SparcOutput, six
    /// in all, and the speaker-mode arrays have two entries each.
    /// </summary>
    public sealed class SparcSharedMembers : AlligatorSharedMembers
    {
        /// <summary>
        /// The equalizer tabs
        /// </summary>
        public int[][] EqualizerTabs;

        /// <summary>
        /// The equalizer description
        /// </summary>
        public string[][] EqualizerDescription;

        /// <summary>
        /// The equalizer version
        /// </summary>
        public int[][] EqualizerVersion;

        /// <summary>
        /// The socket to transducer mapping
        /// </summary>
        public TTransTypeT2[] SocketToTransducerMapping = new TTransTypeT2[Enum.GetValues(typeof(ChannelTransducer)).Length];

        /// <summary>
        /// The ac limits
        /// </summary>
        public AcLimits[] AcLimits = new AcLimits[Enum.GetValues(typeof(SparcOutput)).Length];

        /// <summary>
        /// The equalizer coefficients
        /// </summary>
        public string[] EqualizerCoefficients = new string[6];

        /// <summary>
        /// The equalizer nb scaling
        /// </summary>
        public int[] EqualizerNbScaling = new int[15];

        /// <summary>
        /// The speaker mode eq scaling
        /// </summary>
        public int[] SpeakerModeEqScaling = new int[2];

        /// <summary>
        /// The speaker mode bit shift
        /// </summary>
        public int[] SpeakerModeBitShift = new int[2];

        /// <summary>
        /// The speaker mode eq valid
        /// </summary>
        public bool[] SpeakerModeEqValid = new bool[2];

        /// <summary>
        /// The equalizer bb scale
        /// </summary>
        public int EqualizerBbScale;

        /// <summary>
        /// The equalizer bb gain at1k hz
        /// </summary>
        public int EqualizerBbGainAt1kHz;

        /// <summary>
        /// The speaker mode eq date
        /// </summary>
        public string SpeakerModeEqDate;

        /// <summary>
        /// The speaker mode routing stereo
        /// </summary>
        public bool SpeakerModeRoutingStereo;

        /// <summary>
        /// The speaker mode line out
        /// </summary>
        public bool SpeakerModeLineOut;

        /// <summary>
        /// The speaker mode talk back mic offset
        /// </summary>
        public int SpeakerModeTalkBackMicOffset;

        /// <summary>
        /// The speaker mode talk back mic date
        /// </summary>
        public string SpeakerModeTalkBackMicDate;

        /// <summary>
        /// The portable speech calibration
        /// </summary>
        public int PortableSpeechCalibration;

        /// <summary>
        /// Initializes a new instance of the <see cref="SparcSharedMembers"/> class.
        /// </summary>
        /// <param name="isDragonfly">if set to <c>true</c> [is dragonfly].</param>
        internal SparcSharedMembers(bool isDragonfly)
        {
            // Both branches set the same three inherited identity fields, sound control name,
            // product id and audiometer, so every instance leaves the constructor with all three
            // set.
            if (isDragonfly)
            {
                this.AlligatorMeasurementSettings.Audiometer = Audiometers.CYROTIA_DRAGONFLY_A450;
                this.AudSoundControlName = "Jaltatec Cyrotia A450";
                this.UsbSoundCardProductId = 49;
            }
            else
            {
                this.AlligatorMeasurementSettings.Audiometer = Audiometers.CYROTIA_DRAGONFLY_CLASSIC;
                this.AudSoundControlName = "AURICAL Aud";
                this.UsbSoundCardProductId = 26;
            }

            // Builds a jagged table with one row per output and one column per equalizer type, 6
            // by 3. For example, EqualizerTabs[(int)SparcOutput.Bone][(int)EqualizerType.NB] is
            // element [2][2].
            this.EqualizerTabs = new int[Enum.GetValues(typeof(SparcOutput)).Length][];
            foreach (SparcOutput sparcOutput in Enum.GetValues(typeof(SparcOutput)))
            {
                // Casting the enum to int as an index relies on the values being 0 up to count
                // minus 1. A gap or a negative value would throw IndexOutOfRangeException here.
                this.EqualizerTabs[(int)sparcOutput] = new int[Enum.GetValues(typeof(EqualizerType)).Length];
            }

            // Description and version tables get the same 6 by 3 shape. Their entries start as
            // null strings and zeros.
            this.EqualizerDescription = new string[Enum.GetValues(typeof(SparcOutput)).Length][];
            this.EqualizerVersion = new int[Enum.GetValues(typeof(SparcOutput)).Length][];
            foreach (SparcOutput sparcOutput in Enum.GetValues(typeof(SparcOutput)))
            {
                this.EqualizerDescription[(int)sparcOutput] = new string[Enum.GetValues(typeof(EqualizerType)).Length];
                this.EqualizerVersion[(int)sparcOutput] = new int[Enum.GetValues(typeof(EqualizerType)).Length];
            }

            // Every socket is set explicitly to None rather than left at the enum's zero-valued
            // default.
            for (int i = 0; i < this.SocketToTransducerMapping.Length; ++i)
            {
                this.SocketToTransducerMapping[i] = TTransTypeT2.None;
            }
        }    
    }

    /// <summary>
    /// Members take the implicit values BB 0, BBFF 1 and NB 2. These serve both as table indices
    /// and as the number sent in the NEW command, so reordering changes both.
    /// </summary>
    public enum EqualizerType
    {
        /// <summary>
        /// The bb
        /// </summary>
        BB,      // Bone
        /// <summary>
        /// The bbff
        /// </summary>
        BBFF ,   // BoneFF
        /// <summary>
        /// The nb
        /// </summary>
        NB       // NB        
    } ;

    /// <summary>
    /// The values are explicit and non-contiguous, 2, 3, 5, 6, 7, 9, 10 and 11, so they cannot be
    /// used directly as array indices the way SparcOutput is.
    /// </summary>
    public enum SparcSocketId
    {   
        /// <summary>
        /// The ac lfphone left
        /// </summary>
        ACLFPhoneLeft   = 2,
        /// <summary>
        /// The ac insert left
        /// </summary>
        ACInsertLeft    = 3,
        /// <summary>
        /// The ac lfphone right
        /// </summary>
        ACLFPhoneRight  = 5,
        /// <summary>
        /// The ac insert right
        /// </summary>
        ACInsertRight   = 6,
        /// <summary>
        /// The bc mastoid
        /// </summary>
        BCMastoid       = 7,
        /// <summary>
        /// The FF speaker1
        /// </summary>
        FFSpeaker1      = 9,
        /// <summary>
        /// The FF speaker2
        /// </summary>
        FFSpeaker2      = 10,
        /// <summary>
        /// The FF speaker3
        /// </summary>
        FFSpeaker3      = 11
    }
}
