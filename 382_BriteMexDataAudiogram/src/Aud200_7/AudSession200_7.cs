/*
 * Defines the data added by audiogram format 200_7: sentence-in-noise scoring types (SentenceData,
 * SentenceList, QuickSin) and a session class that extends the 200_6 session with a QuickSinList,
 * plus its XML twin. Scores build upward: each SentenceData counts its scored words, SentenceList
 * sums those counts and subtracts the total from 25.5, and QuickSin holds lists of such lists. The
 * binary session upgrades older sessions through FromFormat200_X, which goes through 200_6 first.
 * The binary and XML classes convert into each other through implicit operators that run the 200_6
 * copy first and then add QuickSinList.
 */
using System;
using System.Linq;
using System.Text;
using IxbeVel.XmlActionSerializer.Interface;
using NorsaVel.BinarySerializer;
using ByteList = NorsaVel.BinarySerializer.ByteList;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BriteMex.Data.Audiogram.Aud200_7
{
    #region SRT

    /// <summary>
    /// One scored sentence: its text, an SNR value, and byte lists of scoreable words and scored
    /// words.
    /// </summary>
    public class SentenceData : ICloneable
    {
        /// <summary>
        /// Both byte lists start empty rather than null, so GetScore and Fill work on a new
        /// instance, though the setters still accept null.
        /// </summary>
        public SentenceData()
        {
            this.ScoreAbleWords = new ByteList();
            this.ScoredWords = new ByteList();
        }

        [ConstantString(0, System.Runtime.InteropServices.CharSet.Auto)]
        public string Sentence { get; set; }
        
        /// <summary>
        /// The backing field starts at LevelSetting.ErrorData, the same value as this DefaultValue,
        /// so XmlSerializer leaves an unchanged Snr out of the output.
        /// </summary>
        [DefaultValue(LevelSetting.ErrorData)]
        public int Snr
        {
            get { return snr; }
            set { snr = value; }
        }
        
        public ByteList ScoreAbleWords { get; set; }

        public ByteList ScoredWords { get; set; }

        /// <summary>
        /// Counts words by splitting on single spaces, so a null Sentence throws and doubled spaces
        /// add empty entries: "the cat sat" gives 3, and "the  cat" with two spaces also gives 3.
        /// </summary>
        public int Words
        {
            get { return this.Sentence.Split(' ').Length; }
        }

        /// <summary>
        /// Splits the sentence again on each call and indexes the result, so an index outside
        /// 0..Words-1 throws IndexOutOfRangeException.
        /// </summary>
        public string GetWord(int index)
        {
            return this.Sentence.Split(' ')[index];
        }
        
        public string[] GetWords()
        {
            return this.Sentence.Split(' ');
        }

        /// <summary>
        /// The score is the number of entries in ScoredWords, or 0 when that list is null;
        /// SentenceList.GetScore and PotentialSentenceData.GetActualScore build on this count.
        /// </summary>
        public int GetScore()
        {
            if (ScoredWords != null)
                return ScoredWords.Count;
            return 0;
        }

        /// <summary>
        /// Creates a fresh instance and lets Fill copy into it, which lets derived types reuse Fill
        /// in their own Clone.
        /// </summary>
        public object Clone()
        {
            SentenceData sentenceData = new SentenceData();
            Fill(sentenceData);
            return sentenceData;
        }

        /// <summary>
        /// Copies the text and SNR, then gives the target the results of ByteList.Clone rather than
        /// the same list references; a null word list here throws before the copy is complete.
        /// </summary>
        protected void Fill(SentenceData sentenceData)
        {
            sentenceData.Sentence = this.Sentence;
            sentenceData.Snr = this.Snr;
            sentenceData.ScoreAbleWords = (ByteList)this.ScoreAbleWords.Clone();
            sentenceData.ScoredWords = (ByteList)this.ScoredWords.Clone();
        }

        private int snr = LevelSetting.ErrorData;
    }

    public class SentenceList : ICloneable
    {
        public NorsaVel.BinarySerializer.VarList<SentenceData> RawSentenceList
        {
            get { return rawSentenceList; }
            set { rawSentenceList = value; }
        }

        public int ListId { get; set; }

        /// <summary>
        /// Sums GetScore over every sentence and subtracts the total from 25.5: sentences scoring
        /// 5, 4 and 3 give a raw total of 12 and a result of 13.5, and an empty list gives 25.5.
        /// </summary>
        public double GetScore()
        {
            int raw = rawSentenceList.ToArray().Sum(sentenceData => sentenceData.GetScore());
            return 25.5 - raw;
        }

        /// <summary>
        /// Copies ListId and passes the sentence list through VarList.Clone instead of sharing the
        /// same list object.
        /// </summary>
        public object Clone()
        {
            return new SentenceList
                       {RawSentenceList = (NorsaVel.BinarySerializer.VarList<SentenceData>) this.RawSentenceList.Clone(), ListId = this.ListId};
        }
        private NorsaVel.BinarySerializer.VarList<SentenceData> rawSentenceList =
            new NorsaVel.BinarySerializer.VarList<SentenceData>();
    }

    #endregion

    #region QuickSin

    /// <summary>
    /// Settings and sentence lists for one QuickSin entry: two signal outputs, two intensities, a
    /// comment and a list of SentenceList.
    /// </summary>
    public class QuickSin : ICloneable
    {
        /// <summary>
        /// Numeric fields start at LevelSetting.ErrorData and outputs start at soDA21, matching
        /// their DefaultValue attributes, so XmlSerializer omits values left unchanged.
        /// </summary>
        public QuickSin()
        {
            TestNumber = LevelSetting.ErrorData;
            SignalOutput1 = AudCommon.TSignalOutput.soDA21;
            SignalOutput2 = AudCommon.TSignalOutput.soDA21;
            Intensity1 = LevelSetting.ErrorData;
            Intensity2 = LevelSetting.ErrorData;
            SentencesListList = new NorsaVel.BinarySerializer.VarList<SentenceList>();
        }

        /// <summary>
        /// Copies another QuickSin's settings into this one. SentencesListList is assigned by
        /// reference, so both objects then share one list, and UsingSeparatedLists keeps its
        /// current value.
        /// </summary>
        public void Initialize(QuickSin quickSin)
        {
            this.TestNumber = quickSin.TestNumber;
            this.SignalOutput1 = quickSin.SignalOutput1;
            this.SignalOutput2 = quickSin.SignalOutput2;
            this.Intensity1 = quickSin.Intensity1;
            this.Intensity2 = quickSin.Intensity2;
            this.SentencesListList = quickSin.SentencesListList;
            this.Comment = quickSin.Comment;
        }

        [XmlAttribute]
        public int TestNumber { get; set; }
        
        public bool UsingSeparatedLists { get; set; }
        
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
        
        [ConstantString(0, System.Runtime.InteropServices.CharSet.Auto)]
        public string Comment { get; set; }

        public NorsaVel.BinarySerializer.VarList<SentenceList> SentencesListList { get; set; }

        /// <summary>
        /// Copies the scalar settings and clones SentencesListList, so the copy gets its own list
        /// object; UsingSeparatedLists keeps its default of false.
        /// </summary>
        public object Clone()
        {
            return new QuickSin
                       {
                           TestNumber = this.TestNumber,
                           Intensity1 = this.Intensity1,
                           Intensity2 = this.Intensity2,
                           SignalOutput1 = this.SignalOutput1,
                           SignalOutput2 = this.SignalOutput2,
                           Comment = this.Comment,
                           SentencesListList =
                               (NorsaVel.BinarySerializer.VarList<SentenceList>) this.SentencesListList.Clone()
                       };
        }
    }

    #endregion

    /// <summary>
    /// Serialized to binary with compression and to XML under the aud200_7 namespace; adds
    /// QuickSinList to the 200_6 session.
    /// </summary>
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_7")]
    [XmlType(Namespace = "urn:schemas-jaldera-com:aud200_7")]
    public class TAudioSession : BriteMex.Data.Audiogram.Aud200_6.TAudioSession, IFriendlyConverter
    {
        public new const string nameSpace = "urn:schemas-jaldera-com:aud200_7";

        // QuickSinList
        public NorsaVel.BinarySerializer.VarList<QuickSin> QuickSinList
        {
            get { return quickSinList; }
            set { quickSinList = value; }
        }

        /// <summary>
        /// Builds a 200_7 session from a plain 200 session, then sets ToneTHRAudiogramExtension to
        /// null so the result carries none of that extension.
        /// </summary>
        public static new BriteMex.Data.Audiogram.Aud200_7.TAudioSession FromFormat200(
            BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200)
        {
            BriteMex.Data.Audiogram.Aud200_7.TAudioSession audioSession200_7 = new TAudioSession();
            audioSession200_7.Initialize(audioSession200);
            audioSession200_7.ToneTHRAudiogramExtension = null;
            return audioSession200_7;
        }

        /// <summary>
        /// Copies a 200_6 session into a new 200_7 session; QuickSinList starts as the empty list
        /// created by its field initializer.
        /// </summary>
        public static new BriteMex.Data.Audiogram.Aud200_7.TAudioSession FromFormat200_6(
            BriteMex.Data.Audiogram.Aud200_6.TAudioSession audioSession200_6)
        {
            BriteMex.Data.Audiogram.Aud200_7.TAudioSession audioSession200_7 = new TAudioSession();
            audioSession200_7.Initialize(audioSession200_6);
            return audioSession200_7;
        }

        /// <summary>
        /// Returns the same instance when the input is already 200_7 and upgrades a 200_6 session
        /// directly. Any other session is first raised to 200_6 through that format's
        /// FromFormat200_X, so a plain 200 session passes 200 → 200_6 → 200_7.
        /// </summary>
        public static new BriteMex.Data.Audiogram.Aud200_7.TAudioSession FromFormat200_X(
            BriteMex.Data.Audiogram.Aud200.TAudioSession audioSession200_X)
        {
            if (audioSession200_X is BriteMex.Data.Audiogram.Aud200_7.TAudioSession)
            {
                return (BriteMex.Data.Audiogram.Aud200_7.TAudioSession) audioSession200_X;
            }
            if (audioSession200_X is BriteMex.Data.Audiogram.Aud200_6.TAudioSession)
            {
                return FromFormat200_6((BriteMex.Data.Audiogram.Aud200_6.TAudioSession) audioSession200_X);
            }
            return FromFormat200_6(BriteMex.Data.Audiogram.Aud200_6.TAudioSession.FromFormat200_X(audioSession200_X));
        }

        /// <summary>
        /// Passes the source session and this class's type to Helper.CopyElements. Aud200_8's
        /// FromFormat200_7 reaches this overload because its argument is a 200_7 session.
        /// </summary>
        protected void Initialize(TAudioSession initialObject)
        {
            BriteMex.Data.Common.Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }

        #region IFriendlyConverter Members

        /// <summary>
        /// The cast runs the implicit operator in Aud200_7XML, which builds a new XML session from
        /// this one.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (BriteMex.Data.Audiogram.Aud200_7XML.TAudioSession)this;
        }

        #endregion

        private NorsaVel.BinarySerializer.VarList<QuickSin> quickSinList = new NorsaVel.BinarySerializer.VarList<QuickSin>();
    };
}

namespace BriteMex.Data.Audiogram.Aud200_7XML
{
    /// <summary>
    /// XML form of the 200_7 session, under its own namespace, holding the same QuickSinList.
    /// </summary>
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_7XML")]
    [XmlType(Namespace = "urn:schemas-jaldera-com:Aud200_7XML")]
    public class TAudioSession : BriteMex.Data.Audiogram.Aud200_6XML.TAudioSession, IFriendlyConverter
    {
        public new const string NameSpace = "urn:schemas-jaldera-com:Aud200_7XML";

        //
        // QuickSinList
        //

        public NorsaVel.BinarySerializer.VarList<Aud200_7.QuickSin> QuickSinList
        {
            get { return quickSinList; }
            set { quickSinList = value; }
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerializeQuickSinList and omits the element when it returns
        /// false, so a null or empty list is not written.
        /// </summary>
        public new bool ShouldSerializeQuickSinList()
        {
            if (quickSinList == null)
                return false;
            return quickSinList.Count != 0;
        }

        #region IFriendlyConverter Members

        object IFriendlyConverter.Convert()
        {
            return (BriteMex.Data.Audiogram.Aud200_7.TAudioSession)this;
        }

        #endregion

        #region Convert to and from the XML format

        /// <summary>
        /// Creates a new XML session and fills it through Noah2Xml; Convert on the binary session
        /// depends on this operator.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_7.TAudioSession audioSession)
        {
            TAudioSession audioSessionXML = new BriteMex.Data.Audiogram.Aud200_7XML.TAudioSession();
            Noah2Xml(audioSession, audioSessionXML);
            return audioSessionXML;
        }

        /// <summary>
        /// Lets the 200_6 converter copy the inherited members first, then assigns QuickSinList by
        /// reference, so both sessions share one list. Aud200_8XML calls this method to fill its
        /// 200_7 part.
        /// </summary>
        protected static void Noah2Xml(Aud200_7.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            BriteMex.Data.Audiogram.Aud200_6XML.TAudioSession.Noah2Xml(audioSession, audioSessionXML);
            audioSessionXML.QuickSinList = audioSession.QuickSinList;
        }

        /// <summary>
        /// Reverse conversion, used by Convert on this XML class; it builds a new binary 200_7
        /// session through Xml2Noah.
        /// </summary>
        public static implicit operator Aud200_7.TAudioSession(TAudioSession audioSessionXML)
        {
            Aud200_7.TAudioSession audioSession200_7 = new BriteMex.Data.Audiogram.Aud200_7.TAudioSession();
            Xml2Noah(audioSessionXML, audioSession200_7);
            return audioSession200_7;
        }

        /// <summary>
        /// Same order as Noah2Xml: the 200_6 members go first, then the shared QuickSinList
        /// reference.
        /// </summary>
        protected static void Xml2Noah(TAudioSession audioSessionXML, Aud200_7.TAudioSession audioSession200_7)
        {
            BriteMex.Data.Audiogram.Aud200_6XML.TAudioSession.Xml2Noah(audioSessionXML, audioSession200_7);
            audioSession200_7.QuickSinList = audioSessionXML.QuickSinList;
        }

        #endregion

        private NorsaVel.BinarySerializer.VarList<Aud200_7.QuickSin> quickSinList =
            new NorsaVel.BinarySerializer.VarList<Aud200_7.QuickSin>();
    }
}
