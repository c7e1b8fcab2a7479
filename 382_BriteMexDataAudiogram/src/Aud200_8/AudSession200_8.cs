/*
 * Adds the audiogram format 200_8 data: lip-reading tests with scored sentence lists, Bekesy
 * curves made of frequency and intensity points, and an audiogram method value. These are carried
 * by a session class that extends the 200_7 session, plus its XML twin. PotentialSentenceData
 * builds on the 200_7 SentenceData and reports scores only once IsDefined is set. The binary
 * session upgrades older sessions through FromFormat200_X, which converts to 200_7 first. The
 * binary and XML classes convert into each other through implicit operators that run the 200_7
 * conversion before copying LipReadList, AudMethod and Bekesy.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using NorsaVel.BinarySerializer;
using ByteList = NorsaVel.BinarySerializer.ByteList;
using IxbeVel.XmlActionSerializer.Interface;
using System.ComponentModel;

namespace BriteMex.Data.Audiogram.Aud200_8
{
    /// <summary>
    /// Settings and results of one lip-read test: display mode, masking, stimulus flag, two outputs
    /// and intensities, multi-speaker options, material name, comment, a sentence list and a
    /// timestamp.
    /// </summary>
    public class LipRead : ICloneable
    {
        /// <summary>
        /// These defaults match the DefaultValue attributes below, so XmlSerializer omits values
        /// left unchanged. SentencesList starts non-null so that Clone can clone it.
        /// </summary>
        public LipRead()
        {
            DisplayMode = AudCommon.LipReadDisplayMode.DummyLipRead;
            Masked = false;
            IsStimulusOn = false;
            SignalOutput1 = AudCommon.TSignalOutput.soDA21;
            SignalOutput2 = AudCommon.TSignalOutput.soDA21;
            Intensity1 = LevelSetting.ErrorData;
            Intensity2 = LevelSetting.ErrorData;
            UseMultiSpeaker = false;
            MultiSpeakerSaveAs = LipReadEarStates.Left;
            MaterialName = LevelSetting.EmptyStirng;
            SentencesList = new PotentialSentenceList();
        }

        public AudCommon.LipReadDisplayMode DisplayMode { get; set; }
        public bool Masked { get; set; }
        public bool IsStimulusOn { get; set; }

        [DefaultValue(AudCommon.TSignalOutput.soDA21)]
        public AudCommon.TSignalOutput SignalOutput1 { get; set; }
        
        [DefaultValue(AudCommon.TSignalOutput.soDA21)]
        public AudCommon.TSignalOutput SignalOutput2 { get; set; }

        [XmlAttribute]
        [DefaultValue(LevelSetting.ErrorData)]
        public Int16 Intensity1 { get; set; }

        [XmlAttribute]
        [DefaultValue(LevelSetting.ErrorData)]
        public Int16 Intensity2 { get; set; }

        [DefaultValue(false)]
        public bool UseMultiSpeaker { get; set; }

        [DefaultValue(LipReadEarStates.Left)]
        public LipReadEarStates MultiSpeakerSaveAs { get; set; }
        
        [ConstantString(0, System.Runtime.InteropServices.CharSet.Auto)]
        public string Comment { get; set; }
        
        [ConstantString(0, System.Runtime.InteropServices.CharSet.Auto)]
        public string MaterialName { get; set; }
        
        public PotentialSentenceList SentencesList { get; set; }
        
        /// <summary>
        /// Not set in the constructor, so a new instance holds default(DateTime).
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Copies every property and clones SentencesList through PotentialSentenceList.Clone
        /// instead of sharing it; a null SentencesList throws NullReferenceException here.
        /// </summary>
        public object Clone()
        {
            LipRead lipRead = new LipRead
            {
                Intensity1 = this.Intensity1,
                Intensity2 = this.Intensity2,
                SignalOutput1 = this.SignalOutput1,
                SignalOutput2 = this.SignalOutput2,
                UseMultiSpeaker = this.UseMultiSpeaker,
                MultiSpeakerSaveAs = this.MultiSpeakerSaveAs,
                Comment = this.Comment,
                Masked = this.Masked,
                IsStimulusOn = this.IsStimulusOn,
                MaterialName = this.MaterialName,
                SentencesList = (PotentialSentenceList) this.SentencesList.Clone(),
                DateTime = this.DateTime,
                DisplayMode = this.DisplayMode
            };
            return lipRead;
        }
    }
    
    /// <summary>
    /// A SentenceData with an IsDefined flag. Listing ICloneable again makes interface calls to
    /// Clone reach the Clone declared here rather than the base one, so cloned items keep
    /// IsDefined.
    /// </summary>
    public class PotentialSentenceData : BriteMex.Data.Audiogram.Aud200_7.SentenceData, ICloneable
    {
        public bool IsDefined { get; set; }
        
        /// <summary>
        /// Returns 0 for an undefined sentence and otherwise the base count of ScoredWords: a
        /// defined sentence with 3 scored words gives 3, and an undefined one gives 0 whatever its
        /// lists hold.
        /// </summary>
        public int GetActualScore()
        {
            if (!IsDefined)
                return 0;
            return base.GetScore();
        }
        
        /// <summary>
        /// For a defined sentence the maximum is the count of ScoreAbleWords, so 5 scoreable and 3
        /// scored words give an actual score of 3 out of a possible 5.
        /// </summary>
        public int GetHighestPossibleScore()
        {
            if (!IsDefined)
                return 0;
            return this.ScoreAbleWords.Count;
        }

        /// <summary>
        /// Reuses the protected base Fill to copy the text, the SNR and the cloned word lists, then
        /// adds IsDefined.
        /// </summary>
        public object Clone()
        {
            PotentialSentenceData potentialSentenceData = new PotentialSentenceData();
            base.Fill(potentialSentenceData);
            potentialSentenceData.IsDefined = this.IsDefined;
            return potentialSentenceData;
        }
    }

    /// <summary>
    /// Same shape as the 200_7 SentenceList but holds PotentialSentenceData items and has no score
    /// method of its own.
    /// </summary>
    public class PotentialSentenceList : ICloneable
    {
        public VarList<PotentialSentenceData> RawSentenceList
        {
            get { return rawSentenceList; }
            set { rawSentenceList = value; }
        }

        public int ListId { get; set; }

        /// <summary>
        /// Copies ListId and clones the sentence list through VarList.Clone, so the copy does not
        /// share the list object.
        /// </summary>
        public object Clone()
        {
            return new PotentialSentenceList
            {
                RawSentenceList = (VarList<PotentialSentenceData>) this.RawSentenceList.Clone(),
                ListId = this.ListId
            };
        }

        private VarList<PotentialSentenceData> rawSentenceList = new VarList<PotentialSentenceData>();
    }

    /// <summary>
    /// One Bekesy sample: a frequency and two intensities, each an Int16 that starts at
    /// LevelSetting.ErrorData.
    /// </summary>
    public class BekesyPoint : ICloneable
    {
        public BekesyPoint()
        {
            Freq = LevelSetting.ErrorData;
            Intensity1 = LevelSetting.ErrorData;
            Intensity2 = LevelSetting.ErrorData;
        }

        [XmlAttribute]
        [DefaultValue(LevelSetting.ErrorData)]
        public Int16 Freq { get; set; }
        
        [XmlAttribute]
        [DefaultValue(LevelSetting.ErrorData)]
        public Int16 Intensity1 { get; set; }
        
        [XmlAttribute]
        [DefaultValue(LevelSetting.ErrorData)]
        public Int16 Intensity2 { get; set; }

        /// <summary>
        /// A point is valid only when Freq is neither LevelSetting.ErrorData nor 0; the intensities
        /// are not checked.
        /// </summary>
        public bool IsValid()
        {
            return Freq != LevelSetting.ErrorData && Freq != 0;
        }

        /// <summary>
        /// Produces text such as "Freq = 1000, Intensity1 = 40, Intensity2 = 45".
        /// </summary>
        public override string ToString()
        {
            return String.Format("Freq = {0}, Intensity1 = {1}, Intensity2 = {2}", Freq, Intensity1, Intensity2);
        }

        public object Clone()
        {
            BekesyPoint bekesyPoint = new BekesyPoint
            {
                Freq = this.Freq,
                Intensity1 = this.Intensity1,
                Intensity2 = this.Intensity2
            };
            return bekesyPoint;
        }
    }

    /// <summary>
    /// One Bekesy curve: two outputs, trans types and signal types, a presentation type, a
    /// frequency update method and its points.
    /// </summary>
    public class BekesyCurve : ICloneable, IEquatable<BekesyCurve>
    {
        public AudCommon.TSignalOutput SignalOutput1 { get; set; }
        public AudCommon.TSignalOutput SignalOutput2 { get; set; }
        public AudCommon.TTransType TransType1 { get; set; }
        public AudCommon.TTransType TransType2 { get; set; }
        public AudCommon.TSignalType SignalType1 { get; set; }
        public AudCommon.TSignalType SignalType2 { get; set; }
        public AudCommon.TPresentType PresentType { get; set; }
        public FrequencyUpdateMethod FrequencyUpdateMethod { get; set; }
        
        public VarList<BekesyPoint> Curve
        {
            get { return curve; }
            set { curve = value; }
        }

        /// <summary>
        /// Reads the backing field directly, so a Curve that was set to null makes this throw.
        /// </summary>
        public int GetNumberOfPoints()
        {
            return this.curve.Count;
        }

        /// <summary>
        /// True only for TPresentType.ptPulsed. Equals and GetHashCode use this flag rather than
        /// PresentType, so all non-pulsed presentation types compare alike.
        /// </summary>
        public bool IsPulsed
        {
            get { return PresentType == AudCommon.TPresentType.ptPulsed; }
        }

        public object Clone()
        {
            BekesyCurve bekesyCurve = new BekesyCurve
            {
                PresentType = this.PresentType,
                FrequencyUpdateMethod = this.FrequencyUpdateMethod,
                SignalOutput1 = this.SignalOutput1,
                SignalOutput2 = this.SignalOutput2,
                TransType1 = this.TransType1,
                TransType2 = this.TransType2,
                SignalType1 = this.SignalType1,
                SignalType2 = this.SignalType2,
                Curve = (VarList<BekesyPoint>) this.Curve.Clone()
            };
            return bekesyCurve;
        }

        #region IEquatable<BekesyCurve> Members

        /// <summary>
        /// Two curves are equal when their pulsed state, SignalOutput1 and FrequencyUpdateMethod
        /// match; points, SignalOutput2 and the trans and signal types are ignored. Generic
        /// collections that use EqualityComparer&lt;BekesyCurve&gt;.Default call this method, but
        /// Equals(object) is not overridden here.
        /// </summary>
        public bool Equals(BekesyCurve other)
        {
            if (other == null)
                return false;
            return (this.IsPulsed == other.IsPulsed)
                   && (this.SignalOutput1 == other.SignalOutput1)
                   && (this.FrequencyUpdateMethod == other.FrequencyUpdateMethod);
        }

        /// <summary>
        /// Combines the same three members that Equals compares, so equal curves hash alike. For
        /// example, with SignalOutput1 as 2, FrequencyUpdateMethod as 1 and a pulsed curve, the
        /// result is 2*100 + 1*10 + 1 = 211.
        /// </summary>
        public override int GetHashCode()
        {
            return (int) this.SignalOutput1*100 + (int) this.FrequencyUpdateMethod*10 + (this.IsPulsed ? 1 : 0);
        }

        #endregion

        private VarList<BekesyPoint> curve = new VarList<BekesyPoint>();
    }

    public class Bekesy : ICloneable
    {
        public Bekesy()
        {
        }

        /// <summary>
        /// Copy constructor: clones the Curves list instead of sharing it, and Clone delegates to
        /// it.
        /// </summary>
        public Bekesy(Bekesy bekesy)
        {
            this.Curves = (VarList<BekesyCurve>) bekesy.Curves.Clone();
        }

        public VarList<BekesyCurve> Curves
        {
            get { return curves; }

            set { curves = value; }
        }

        public object Clone()
        {
            return new Bekesy(this);
        }

        private VarList<BekesyCurve> curves = new VarList<BekesyCurve>();
    }

    /// <summary>
    /// Serialized to binary with compression and to XML under the aud200_8 namespace; adds
    /// LipReadList, AudMethod and Bekesy to the 200_7 session.
    /// </summary>
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_8")]
    [XmlType(Namespace = "urn:schemas-jaldera-com:aud200_8")]
    public class TAudioSession : BriteMex.Data.Audiogram.Aud200_7.TAudioSession, IFriendlyConverter
    {
        public new const string nameSpace = "urn:schemas-jaldera-com:aud200_8";

        // LipRead
        public VarList<Aud200_8.LipRead> LipReadList
        {
            get { return lipReadList; }
            set { lipReadList = value; }
        }

        // AudMethod
        private AudCommon.ToneAudiogramType audMethod;
        
        public AudCommon.ToneAudiogramType AudMethod
        {
            get { return audMethod; }
            set { audMethod = value; }
        }

        // Bekesy
        public Bekesy Bekesy
        {
            get { return bekesy; }
            set { bekesy = value; }
        }

        #region Convert from a low version format

        /// <summary>
        /// Like the 200_7 version, builds a session from a plain 200 session and then clears
        /// ToneTHRAudiogramExtension.
        /// </summary>
        public static new Aud200_8.TAudioSession FromFormat200(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200)
        {
            Aud200_8.TAudioSession audioSession200_8 = new TAudioSession();
            audioSession200_8.Initialize(audioSession200);
            audioSession200_8.ToneTHRAudiogramExtension = null;
            return audioSession200_8;
        }

        /// <summary>
        /// Because the argument is a 200_7 session, overload resolution picks the inherited 200_7
        /// Initialize, not the one declared below. LipReadList and Bekesy start as the empty
        /// objects created by their field initializers.
        /// </summary>
        public static new BriteMex.Data.Audiogram.Aud200_8.TAudioSession FromFormat200_7(BriteMex.Data.Audiogram.Aud200_7.TAudioSession audioSession200_7)
        {
            BriteMex.Data.Audiogram.Aud200_8.TAudioSession audioSession200_8 = new TAudioSession();
            audioSession200_8.Initialize(audioSession200_7);
            return audioSession200_8;
        }

        /// <summary>
        /// Returns a 200_8 instance as is and copies a 200_7 session directly. Anything older goes
        /// through Aud200_7's FromFormat200_X first, so a 200_6 session passes 200_6 → 200_7 →
        /// 200_8.
        /// </summary>
        public static new BriteMex.Data.Audiogram.Aud200_8.TAudioSession FromFormat200_X(BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200_X)
        {
            if (audioSession200_X is BriteMex.Data.Audiogram.Aud200_8.TAudioSession)
            {
                return (BriteMex.Data.Audiogram.Aud200_8.TAudioSession) audioSession200_X;
            }
            if (audioSession200_X is BriteMex.Data.Audiogram.Aud200_7.TAudioSession)
            {
                return FromFormat200_7((BriteMex.Data.Audiogram.Aud200_7.TAudioSession) audioSession200_X);

            }
            
            return FromFormat200_7((BriteMex.Data.Audiogram.Aud200_7.TAudioSession.FromFormat200_X(audioSession200_X)));
        }

        #endregion

        /// <summary>
        /// Aud200_9's FromFormat200_8 reaches this overload, since its argument is a 200_8 session.
        /// </summary>
        protected void Initialize(TAudioSession initialObject)
        {
            BriteMex.Data.Common.Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }

        #region IFriendlyConverter Members

        /// <summary>
        /// The cast runs the implicit operator in Aud200_8XML, which produces a new XML session.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (BriteMex.Data.Audiogram.Aud200_8XML.TAudioSession)this;
        }

        #endregion

        private VarList<Aud200_8.LipRead> lipReadList = new VarList<Aud200_8.LipRead>();
        private Aud200_8.Bekesy bekesy = new Aud200_8.Bekesy();
    };
}

namespace BriteMex.Data.Audiogram.Aud200_8XML
{
    /// <summary>
    /// XML form of the 200_8 session under its own namespace.
    /// </summary>
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_8XML")]
    [XmlType(Namespace = "urn:schemas-jaldera-com:Aud200_8XML")]
    public class TAudioSession : BriteMex.Data.Audiogram.Aud200_7XML.TAudioSession, IFriendlyConverter
    {
        public new const string NameSpace = "urn:schemas-jaldera-com:Aud200_8XML";

        public VarList<Aud200_8.LipRead> LipReadList
        {
            get { return lipReadList; }
            set { lipReadList = value; }
        }

        /// <summary>
        /// XmlSerializer omits LipReadList when this returns false, which happens when the list is
        /// null or empty.
        /// </summary>
        public bool ShouldSerializeLipReadList()
        {
            if (lipReadList == null)
                return false;
            return lipReadList.Count != 0;
        }
        
        /// <summary>
        /// XmlSerializer omits AudMethod when it equals tatNormal, so a session using tatNormal is
        /// written without this element.
        /// </summary>
        [DefaultValue(AudCommon.ToneAudiogramType.tatNormal)]
        public AudCommon.ToneAudiogramType AudMethod
        {
            get { return audMethod; }
            set { audMethod = value; }
        }

        public Aud200_8.Bekesy Bekesy
        {
            get { return bekesy; }
            set { bekesy = value; }
        }

        /// <summary>
        /// Bekesy is written only when the object exists and holds at least one curve.
        /// </summary>
        public bool ShouldSerializeBekesy()
        {
            if (bekesy == null)
                return false;
            return bekesy.Curves.Count != 0;
        }

        #region IFriendlyConverter Members

        object IFriendlyConverter.Convert()
        {
            return (BriteMex.Data.Audiogram.Aud200_8.TAudioSession)this;
        }

        #endregion

        #region Convert to and from the XML format

        /// <summary>
        /// Builds a new XML session through Noah2Xml; the binary class's Convert uses this
        /// operator.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_8.TAudioSession audioSession)
        {
            TAudioSession audioSessionXML = new BriteMex.Data.Audiogram.Aud200_8XML.TAudioSession();
            Noah2Xml(audioSession, audioSessionXML);
            return audioSessionXML;
        }

        /// <summary>
        /// Runs the 200_7 XML copy first, then assigns the three 200_8 members. The lists and the
        /// Bekesy object are shared by reference between the two sessions, not copied.
        /// </summary>
        protected static void Noah2Xml(Aud200_8.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            BriteMex.Data.Audiogram.Aud200_7XML.TAudioSession.Noah2Xml(audioSession, audioSessionXML);
            audioSessionXML.LipReadList = audioSession.LipReadList;
            audioSessionXML.AudMethod = audioSession.AudMethod;
            audioSessionXML.Bekesy = audioSession.Bekesy;
        }

        /// <summary>
        /// Reverse conversion, used by Convert on this XML class.
        /// </summary>
        public static implicit operator Aud200_8.TAudioSession(TAudioSession audioSessionXML)
        {
            Aud200_8.TAudioSession audioSession200_8 = new BriteMex.Data.Audiogram.Aud200_8.TAudioSession();
            Xml2Noah(audioSessionXML, audioSession200_8);
            return audioSession200_8;
        }

        /// <summary>
        /// Mirrors Noah2Xml: the 200_7 members go first, then LipReadList, AudMethod and Bekesy by
        /// reference.
        /// </summary>
        protected static void Xml2Noah(TAudioSession audioSessionXML, Aud200_8.TAudioSession audioSession200_8)
        {
            BriteMex.Data.Audiogram.Aud200_7XML.TAudioSession.Xml2Noah(audioSessionXML, audioSession200_8);
            audioSession200_8.LipReadList = audioSessionXML.LipReadList;
            audioSession200_8.AudMethod = audioSessionXML.AudMethod;
            audioSession200_8.Bekesy = audioSessionXML.Bekesy;
        }

        #endregion

        private VarList<Aud200_8.LipRead> lipReadList = new VarList<Aud200_8.LipRead>();
        private AudCommon.ToneAudiogramType audMethod;
        private Aud200_8.Bekesy bekesy = new Aud200_8.Bekesy();
    }
}
