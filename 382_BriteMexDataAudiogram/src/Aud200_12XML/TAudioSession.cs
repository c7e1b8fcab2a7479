/*
 * Converts an audiogram session in both directions between the binary Aud200_12 session object and
 * an XML-serializable form. The implicit operators create a fresh object and run Noah2Xml or
 * Xml2Noah on it. An Aud200_13 session that already carries XML text is parsed instead of mapped.
 * Noah2Xml first builds the tone threshold curves through Aud200_11XML helpers, then
 * GetXmlAllButTHR copies the other measurements, and later steps add the fields those helpers do
 * not cover. Xml2Noah mirrors this, splitting the speech lists into fixed slots and sending
 * overflow to generic lists. Most properties pair with a ShouldSerialize method, which
 * XmlSerializer calls by naming convention so that empty sections are left out of the document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_13;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_3;
using BriteMex.Data.Audiogram.Aud200_4;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud200_12XML
{
    /// <summary>
    /// XmlType and XmlRoot both use the NameSpace constant, so this type is written and read only
    /// under that URN. The ActionConverter attribute ties the class to the Audiogram data type code
    /// and its Xml part.
    /// </summary>
    [XmlType(Namespace = NameSpace)]
    [XmlRoot(Namespace = NameSpace)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.Audiogram, BriteMex.Data.Common.NoahDataPart.Xml, 200, 12, 9651)]
    public class TAudioSession : IFriendlyConverter
    {
        /// <summary>
        /// Only the ANL list is created here; most other properties get their starting instances
        /// from field initializers, so the ShouldSerialize checks can read Count without a null
        /// test.
        /// </summary>
        public TAudioSession()
        {
            ANLMeasurements = new List<ANLDataModel>();
        }

        /// <summary>
        /// Changing this URN changes the namespace written into every document, and documents
        /// written under the old value would no longer bind to this type when read.
        /// </summary>
        public const string NameSpace = "urn:schemas-jaldera-com:Aud200_12XML";


        /// <summary>
        /// No ShouldSerialize method guards this list, so XmlSerializer writes its element whenever
        /// the list is non-null, even when it is empty.
        /// </summary>
        [XmlArray]
        public List<ANLDataModel> ANLMeasurements { get; set; }

        #region Fields

        /// <summary>
        /// Backing fields for SimpleWeber and Reliability; the DefaultValue on those properties
        /// lets XmlSerializer skip them when they hold Empty.
        /// </summary>
        private Aud200_2.WeberResult _simpleWeber;
        private Aud200_2.ReliabilityResult _reliability;

        #endregion


        #region Properties

        /// <summary>
        /// Tone threshold curves in one combined XML collection. Noah2Xml replaces this instance
        /// with one built by GetXMLTHRAudiograms, and Xml2Noah splits it back into the
        /// TToneTHRAudiogram18, TToneTHRAudiogram9, extension, secondary frequency and ambient
        /// noise parts.
        /// </summary>
        private Aud200_11XML.TToneTHRAudiograms _toneThrAudiogram = new Aud200_11XML.TToneTHRAudiograms();

        [DefaultValue(typeof(Aud200_11XML.TToneTHRAudiograms), "")]
        public virtual Aud200_11XML.TToneTHRAudiograms ToneTHRAudiogram
        {
            get { return _toneThrAudiogram; }
            set { _toneThrAudiogram = value; }
        }

        /// <summary>
        /// An empty curve collection leaves the whole element out of the XML.
        /// </summary>
        public virtual bool ShouldSerializeToneTHRAudiogram()
        {
            return _toneThrAudiogram.Count > 0;
        }

        /// <summary>
        /// MCL curves. GetXmlAllButTHR fills this instance slot by slot through its indexer instead
        /// of replacing it, and GetNOAHAllButTHR reads it back into TToneMCLAudiogram6 and
        /// TToneMCLAudiogram3.
        /// </summary>
        private Aud200_4XML.TToneMCLAudiograms _toneMclAudiogram = new Aud200_4XML.TToneMCLAudiograms();

        [DefaultValue(typeof(Aud200_4XML.TToneMCLAudiograms), "")]
        public virtual Aud200_4XML.TToneMCLAudiograms ToneMCLAudiogram
        {
            get { return _toneMclAudiogram; }
            set { _toneMclAudiogram = value; }
        }

        public virtual bool ShouldSerializeToneMCLAudiogram()
        {
            return _toneMclAudiogram.Count > 0;
        }

        /// <summary>
        /// UCL curves, handled like the MCL curves: filled by index on the way in and split into
        /// TToneUCLAudiogram6 and TToneUCLAudiogram3 on the way out.
        /// </summary>
        private Aud200_4XML.TToneUCLAudiograms _toneUclAudiogram = new Aud200_4XML.TToneUCLAudiograms();

        [DefaultValue(typeof(Aud200_4XML.TToneUCLAudiograms), "")]
        public virtual Aud200_4XML.TToneUCLAudiograms ToneUCLAudiogram
        {
            get { return _toneUclAudiogram; }
            set { _toneUclAudiogram = value; }
        }

        public virtual bool ShouldSerializeToneUCLAudiogram()
        {
            return _toneUclAudiogram.Count > 0;
        }

        /// <summary>
        /// Assigned straight across in both GetXmlAllButTHR and GetNOAHAllButTHR.
        /// </summary>
        private TABLBAudiogram1 _aBlbAudiogram = new TABLBAudiogram1();

        [DefaultValue(typeof(TABLBAudiogram1), "")]
        public virtual TABLBAudiogram1 ABLBAudiogram
        {
            get { return _aBlbAudiogram; }
            set { _aBlbAudiogram = value; }
        }

        public virtual bool ShouldSerializeABLBAudiogram()
        {
            return _aBlbAudiogram.Count > 0;
        }

        private TStengerAudiogram1 _stengerAudiogram = new TStengerAudiogram1();

        [DefaultValue(typeof(TStengerAudiogram1), "")]
        public virtual TStengerAudiogram1 StengerAudiogram
        {
            get { return _stengerAudiogram; }
            set { _stengerAudiogram = value; }
        }

        public virtual bool ShouldSerializeStengerAudiogram()
        {
            return _stengerAudiogram.Count > 0;
        }

        /// <summary>
        /// The DLI data is held in a TDLIAudiogram2 wrapper built from the binary DLIAudiogram. Its
        /// left and right comments come from the session's separate DLIComment fields and are set
        /// after the wrapper is created.
        /// </summary>
        private Aud200_6XML.TDLIAudiogram2 _dLiAudiogram = new Aud200_6XML.TDLIAudiogram2();

        [DefaultValue(typeof(Aud200_6XML.TDLIAudiogram2), "")]
        public virtual Aud200_6XML.TDLIAudiogram2 DLIAudiogram
        {
            get { return _dLiAudiogram; }
            set { _dLiAudiogram = value; }
        }

        /// <summary>
        /// Written when there is any curve or any non-empty comment, so a session that has comments
        /// but no curves still keeps its comments in the XML.
        /// </summary>
        public virtual bool ShouldSerializeDLIAudiogram()
        {
            return _dLiAudiogram.Audiograms.Count > 0 || _dLiAudiogram.CommentLeft.Length > 0 ||
                   _dLiAudiogram.CommentRight.Length > 0;
        }

        private TDLFAudiogram2 _dLfAudiogram = new TDLFAudiogram2();

        [DefaultValue(typeof(TDLFAudiogram2), "")]
        public virtual TDLFAudiogram2 DLFAudiogram
        {
            get { return _dLfAudiogram; }
            set { _dLfAudiogram = value; }
        }

        public virtual bool ShouldSerializeDLFAudiogram()
        {
            return _dLfAudiogram.Count > 0;
        }

        /// <summary>
        /// The SISI data uses the same wrapper scheme as DLI, with comments taken from the
        /// session's SISIComment fields.
        /// </summary>
        private Aud200_6XML.TSiSiAudiogram2 _siSiAudiogram = new Aud200_6XML.TSiSiAudiogram2();

        [DefaultValue(typeof(Aud200_6XML.TSiSiAudiogram2), "")]
        public virtual Aud200_6XML.TSiSiAudiogram2 SiSiAudiogram
        {
            get { return _siSiAudiogram; }
            set { _siSiAudiogram = value; }
        }

        /// <summary>
        /// Curves or either comment alone are enough to keep the SISI element.
        /// </summary>
        public virtual bool ShouldSerializeSiSiAudiogram()
        {
            return _siSiAudiogram.Audiograms.Count > 0 || _siSiAudiogram.CommentLeft.Length > 0 ||
                   _siSiAudiogram.CommentRight.Length > 0;
        }

        private TDecayAudiogram2 _decayAudiogram = new TDecayAudiogram2();

        [DefaultValue(typeof(TDecayAudiogram2), "")]
        public virtual TDecayAudiogram2 DecayAudiogram
        {
            get { return _decayAudiogram; }
            set { _decayAudiogram = value; }
        }

        public virtual bool ShouldSerializeDecayAudiogram()
        {
            return _decayAudiogram.Count > 0;
        }

        /// <summary>
        /// Holds all DL speech curves in one list under its own item element name. Xml2Noah places
        /// up to 36 of them in the fixed DL slots and moves the rest to the generic speech list.
        /// </summary>
        private VarList<Aud200_11XML.TSpeechAudiogram> _speechDlAudiogram = new VarList<Aud200_11XML.TSpeechAudiogram>();

        [XmlArray]
        [XmlArrayItem(typeof(Aud200_11XML.TSpeechAudiogram), ElementName = "TSpeechDLAudiogram")]
        public virtual VarList<Aud200_11XML.TSpeechAudiogram> SpeechDLAudiogram
        {
            get { return _speechDlAudiogram; }
            set { _speechDlAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechDLAudiogram()
        {
            return _speechDlAudiogram.Count > 0;
        }

        /// <summary>
        /// Holds all SRT speech curves. Xml2Noah fills up to 18 slots, spread across the main and
        /// extra SRT arrays, and sends the rest to the generic list.
        /// </summary>
        private VarList<Aud200_11XML.TSpeechAudiogram> _speechSrtAudiogram = new VarList<Aud200_11XML.TSpeechAudiogram>();

        [XmlArray]
        [XmlArrayItem(typeof(Aud200_11XML.TSpeechAudiogram), ElementName = "TSpeechSRTAudiogram")]
        public virtual VarList<Aud200_11XML.TSpeechAudiogram> SpeechSRTAudiogram
        {
            get { return _speechSrtAudiogram; }
            set { _speechSrtAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechSRTAudiogram()
        {
            return _speechSrtAudiogram.Count > 0;
        }

        /// <summary>
        /// The unqualified TSpeechAudiogram here is the same type as Aud200_9.TSpeechAudiogram, as
        /// the UCL field below shows. Because of that, MCL items beyond nine can enter the generic
        /// speech list in GetNOAHAllButTHR without conversion.
        /// </summary>
        private VarList<TSpeechAudiogram> _speechMclAudiogram = new VarList<TSpeechAudiogram>();

        [XmlArray]
        [XmlArrayItem(typeof(Aud200_9.TSpeechAudiogram), ElementName = "TSpeechMCLAudiogram")]
        public virtual VarList<TSpeechAudiogram> SpeechMCLAudiogram
        {
            get { return _speechMclAudiogram; }
            set { _speechMclAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechMCLAudiogram()
        {
            return _speechMclAudiogram.Count > 0;
        }

        /// <summary>
        /// UCL speech curves, with the same nine-slot limit and overflow rule as MCL.
        /// </summary>
        private VarList<Aud200_9.TSpeechAudiogram> _speechUclAudiogram = new VarList<TSpeechAudiogram>();

        [XmlArray]
        [XmlArrayItem(typeof(TSpeechAudiogram), ElementName = "TSpeechUCLAudiogram")]
        public virtual VarList<Aud200_9.TSpeechAudiogram> SpeechUCLAudiogram
        {
            get { return _speechUclAudiogram; }
            set { _speechUclAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechUCLAudiogram()
        {
            return _speechUclAudiogram.Count > 0;
        }

        private TMeasurementNotes _toneNotes = new TMeasurementNotes();

        [DefaultValue(typeof(TMeasurementNotes), "")]
        public virtual TMeasurementNotes ToneNotes
        {
            get { return _toneNotes; }
            set { _toneNotes = value; }
        }

        /// <summary>
        /// The single | operator does not short-circuit, so all four length fields are read; any
        /// one above zero keeps the notes.
        /// </summary>
        public virtual bool ShouldSerializeToneNotes()
        {
            return
                _toneNotes.LenMakeModel > 0 | _toneNotes.LenSerialNo > 0 | _toneNotes.LenTestMethod > 0 |
                _toneNotes.LenTestReliability > 0;
        }

        private TMeasurementNotes _speechNotes = new TMeasurementNotes();

        [DefaultValue(typeof(TMeasurementNotes), "")]
        public virtual TMeasurementNotes SpeechNotes
        {
            get { return _speechNotes; }
            set { _speechNotes = value; }
        }

        /// <summary>
        /// Uses the same four-length test as ToneNotes, so a single non-empty field keeps the
        /// speech notes.
        /// </summary>
        public virtual bool ShouldSerializeSpeechNotes()
        {
            return
                _speechNotes.LenMakeModel > 0 | _speechNotes.LenSerialNo > 0 | _speechNotes.LenTestMethod > 0 |
                _speechNotes.LenTestReliability > 0;
        }


        /// <summary>
        /// Copied directly in both directions; whether it is written depends only on the four ear
        /// averages.
        /// </summary>
        private TToneAvgCalcValues _toneAvgCalcValues = new TToneAvgCalcValues();

        [DefaultValue(typeof(TToneAvgCalcValues), "")]
        public virtual TToneAvgCalcValues ToneAvgCalcValues
        {
            get { return _toneAvgCalcValues; }
            set { _toneAvgCalcValues = value; }
        }

        /// <summary>
        /// Written when any of the four ear averages is set. Only when all four are tavNone is
        /// the section dropped.
        /// </summary>
        public virtual bool ShouldSerializeToneAvgCalcValues()
        {
            return _toneAvgCalcValues.LeftEar1 != TToneAvg.tavNone ||
                   _toneAvgCalcValues.LeftEar2 != TToneAvg.tavNone ||
                   _toneAvgCalcValues.RightEar1 != TToneAvg.tavNone ||
                   _toneAvgCalcValues.RightEar2 != TToneAvg.tavNone;
        }

        private Common.TNOAHDateAndTime _dateOfEvaluation = new Common.TNOAHDateAndTime();

        public virtual Common.TNOAHDateAndTime DateOfEvaluation
        {
            get { return _dateOfEvaluation; }
            set { _dateOfEvaluation = value; }
        }

        /// <summary>
        /// The date element is written only when its text form is non-empty.
        /// </summary>
        public virtual bool ShouldSerializeDateOfEvaluation()
        {
            return !string.IsNullOrEmpty(_dateOfEvaluation.NOAHDateAndTime);
        }

        /// <summary>
        /// SimpleWeber has no ShouldSerialize method. The DefaultValue attribute alone lets
        /// XmlSerializer omit the element when the value equals WeberResult.Empty.
        /// </summary>
        [DefaultValue(WeberResult.Empty)]
        public virtual Aud200_2.WeberResult SimpleWeber
        {
            get { return _simpleWeber; }
            set { _simpleWeber = value; }
        }


        /// <summary>
        /// Wraps a Stenger result together with a Standard field. The conversions move only Value,
        /// so after Noah2Xml the Standard keeps the wrapper's initial state, and Xml2Noah does not
        /// carry it back to the binary session.
        /// </summary>
        private Aud200_11XML.StengerResultWithAmbientNoise _stengerTone = new Aud200_11XML.StengerResultWithAmbientNoise();

        public Aud200_11XML.StengerResultWithAmbientNoise StengerTone
        {
            get { return _stengerTone; }
            set { _stengerTone = value; }
        }

        /// <summary>
        /// Written when the result differs from Empty or when a Standard other than Unknown is set;
        /// either one alone keeps the element.
        /// </summary>
        public bool ShouldSerializeStengerTone()
        {
            return !_stengerTone.Value.Equals(Aud200_2.StengerResult.Empty) ||
                   _stengerTone.Standard != Aud200_11.TMpanlStandard.Unknown;
        }


        private Aud200_11XML.StengerResultWithAmbientNoise _stengerSpeech = new Aud200_11XML.StengerResultWithAmbientNoise();

        public Aud200_11XML.StengerResultWithAmbientNoise StengerSpeech
        {
            get { return _stengerSpeech; }
            set { _stengerSpeech = value; }
        }

        /// <summary>
        /// Uses the same two-part test as StengerTone, applied to the speech variant.
        /// </summary>
        public bool ShouldSerializeStengerSpeech()
        {
            return !_stengerSpeech.Value.Equals(Aud200_2.StengerResult.Empty) ||
                   _stengerSpeech.Standard != Aud200_11.TMpanlStandard.Unknown;
        }

        private Rinne _rinne = new Rinne();

        [DefaultValue(RinneResult.Empty)]
        public virtual Rinne Rinne
        {
            get { return _rinne; }
            set { _rinne = value; }
        }

        /// <summary>
        /// The Rinne element is written only when IsNotDefault reports data.
        /// </summary>
        public virtual bool ShouldSerializeRinne()
        {
            return _rinne.IsNotDefault();
        }

        /// <summary>
        /// Like SimpleWeber, this property relies only on DefaultValue, so a Reliability of Empty
        /// is left out of the XML.
        /// </summary>
        [DefaultValue(ReliabilityResult.Empty)]
        public virtual ReliabilityResult Reliability
        {
            get { return _reliability; }
            set { _reliability = value; }
        }

        #region ToneDecay

        private ToneDecay _toneDecay = new ToneDecay();

        public virtual ToneDecay ToneDecay
        {
            get { return _toneDecay; }
            set { _toneDecay = value; }
        }

        /// <summary>
        /// ToneDecay is emitted only when IsNotDefault reports data.
        /// </summary>
        public virtual bool ShouldSerializeToneDecay()
        {
            return _toneDecay.IsNotDefault();
        }

        #endregion

        #region AudiometricProperty
        private AudiometricProperty _audiometricProperty = new AudiometricProperty();
        public virtual AudiometricProperty AudiometricProperty
        {
            get { return _audiometricProperty; }
            set { _audiometricProperty = value; }
        }

        /// <summary>
        /// AudiometricProperty follows the same IsNotDefault rule.
        /// </summary>
        public virtual bool ShouldSerializeAudiometricProperty()
        {
            return _audiometricProperty.IsNotDefault();
        }

        #endregion

        private TMLDAudiogram _mldAudiogram = new TMLDAudiogram();

        [DefaultValue(typeof(TMLDAudiogram), "")]
        public TMLDAudiogram MLDAudiogram
        {
            get { return _mldAudiogram; }
            set { _mldAudiogram = value; }
        }

        /// <summary>
        /// MLD data is written only when IsValid returns true. Data that exists but fails that
        /// check is left out of the XML.
        /// </summary>
        public virtual bool ShouldSerializeMLDAudiogram()
        {
            return _mldAudiogram.IsValid();
        }

        /// <summary>
        /// Filled by a cast from the binary session's table in Noah2Xml; written only when it has
        /// entries.
        /// </summary>
        private Int19 eraConversionTable = new Int19();
        public Int19 EraConversionTable
        {
            get { return eraConversionTable; }
            set { eraConversionTable = value; }
        }

        public virtual bool ShouldSerializeEraConversionTable()
        {
            return EraConversionTable.Count > 0;
        }

        /// <summary>
        /// These enum properties are written only when they differ from the DefaultValue shown; a
        /// value equal to it produces no element.
        /// </summary>
        [DefaultValue(ERAConversionSelection.None)]
        public ERAConversionSelection ERAConversionSelection { get; set; }

        [DefaultValue(ManualEntryType.Standard)]
        public ManualEntryType ManualEntryType { get; set; }

        [DefaultValue(ERAType.ABR)]
        public ERAType EraType { get; set; }

        private TWeberAudiogram weberAudiogram = new TWeberAudiogram();
        public TWeberAudiogram WeberAudiogram
        {
            get { return weberAudiogram; }
            set { weberAudiogram = value; }
        }

        /// <summary>
        /// Written only when the Weber curve has at least one point.
        /// </summary>
        public virtual bool ShouldSerializeWeberAudiogram()
        {
            return WeberAudiogram.Curve.Count > 0;
        }

        /// <summary>
        /// Each entry is a QuickSin joined with its test type. Noah2Xml builds the list from two
        /// parallel binary lists, and Xml2Noah splits it back into those two lists.
        /// </summary>
        private VarList<QuickSinExt> quickSinList = new VarList<QuickSinExt>();
        public VarList<QuickSinExt> QuickSinList
        {
            get { return quickSinList; }
            set { quickSinList = value; }
        }
        public bool ShouldSerializeQuickSinList()
        {
            // A null list and an empty list both drop the element.
            return quickSinList != null && quickSinList.Count != 0;
        }

        [DefaultValue(ToneAudiogramType.None)]
        public ToneAudiogramType AudMethod { get; set; }

        private Bekesy bekesy = new Bekesy();

        public Bekesy Bekesy
        {
            get { return bekesy; }
            set { bekesy = value; }
        }

        /// <summary>
        /// A null Bekesy is skipped before Curves is read; otherwise at least one curve must exist
        /// for the element to be written.
        /// </summary>
        public bool ShouldSerializeBekesy()
        {
            return bekesy != null && bekesy.Curves.Count != 0;
        }


        private Tinnitus tinnitus = new Tinnitus();
        public Tinnitus Tinnitus
        {
            get { return tinnitus; }
            set { tinnitus = value; }
        }
        public bool ShouldSerializeTinnitus()
        {
            // Tinnitus is written only when it is non-null and IsEmpty returns false.
            return Tinnitus != null && !Tinnitus.IsEmpty();
        }

        private PediatricResponseData pediatricResponse = new PediatricResponseData();
        public PediatricResponseData PediatricResponse
        {
            get { return pediatricResponse; }
            set { pediatricResponse = value; }
        }

        public bool ShouldSerializePediatricResponse()
        {
            // PediatricResponse uses the same null-and-IsEmpty test as Tinnitus.
            return PediatricResponse != null && !PediatricResponse.IsEmpty();
        }


        private VarList<SpeechSentenceList> speechSentenceLists = new VarList<SpeechSentenceList>();
        public VarList<SpeechSentenceList> SpeechSentenceLists
        {
            get { return speechSentenceLists; }
            set { speechSentenceLists = value; }
        }

        public bool ShouldSerializeSpeechSentenceLists()
        {
            // Sentence lists are copied as a whole in both directions and written only when there
            // is at least one list.
            return speechSentenceLists != null && speechSentenceLists.Count != 0;
        }


        /// <summary>
        /// Lip-read records joined with their list names. They are written under a LipReadList
        /// element with LipRead items instead of the property name.
        /// </summary>
        private VarList<Aud200_10XML.LipReadExt> lipReadExtList = new VarList<Aud200_10XML.LipReadExt>();
        [XmlArray(ElementName = "LipReadList")]
        [XmlArrayItem(typeof(Aud200_10XML.LipReadExt), ElementName = "LipRead")]
        public VarList<Aud200_10XML.LipReadExt> LipReadExtList
        {
            get { return lipReadExtList; }
            set { lipReadExtList = value; }
        }
        public bool ShouldSerializeLipReadExtList()
        {
            return lipReadExtList != null && lipReadExtList.Count != 0;
        }

        /// <summary>
        /// An empty name equals the DefaultValue, so it is omitted, and XmlSerializer also writes
        /// nothing for a null string.
        /// </summary>
        [DefaultValue("")]
        public string MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }
        private string machineName;

        // The session's audit trail as the registered trail converter stores it (423 AudioMeasurement); absent when no trail is kept
        public System.Xml.XmlElement TrailContainer { get; set; }

        /// <summary>
        /// Starts at 2 in every new instance, including those built by the conversion operators; a
        /// parsed document that contains the element replaces it.
        /// </summary>
        private int xmlDataVersion = 2;
        public int XmlDataVersion
        {
            get { return xmlDataVersion; }
            set { xmlDataVersion = value; }
        }


        #endregion

        #region Convert from NOAH to XML

        /// <summary>
        /// A 13-series session that already carries this XML as text is deserialized directly, with
        /// no field mapping; one still being filled (no XML yet, as the plug-in saves it) is mapped.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_13.TAudioSession audioSession)
        {
            if (string.IsNullOrEmpty(audioSession.XmlData))
                return ConvertExplicitly(audioSession);
            // Parses the stored text as this type, so every property, including XmlDataVersion and
            // TrailContainer, comes from that text rather than from the session's fields.
            return GenericXmlSerializer.XmlStringToObject<TAudioSession>(audioSession.XmlData);
        }

        /// <summary>
        /// A 12-series session has no stored XML path, so it is always mapped field by field.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_12.TAudioSession audioSession)
        {
            return ConvertExplicitly(audioSession);
        }

        /// <summary>
        /// Works on a freshly constructed instance, so LipReadExtList and the MCL and UCL
        /// collections start empty before Noah2Xml writes to them.
        /// </summary>
        public static TAudioSession ConvertExplicitly(Aud200_12.TAudioSession audioSession)
        {
            TAudioSession result = new TAudioSession();

            Noah2Xml(audioSession, result);

            return result;
        }

        /// <summary>
        /// Order matters here: thresholds first, then the shared Aud200_11 fields, then the
        /// 12-series fields. The SISI and DLI comments must come after GetXmlAllButTHR.
        /// </summary>
        protected static void Noah2Xml(Aud200_12.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            Aud200_11XML.TToneTHRAudiograms toneThrs;
            // GetXMLTHRAudiograms merges the full threshold curves, their extension, the secondary
            // frequency curves and the ambient noise extension into one XML collection.
            Aud200_11XML.TAudioSession.GetXMLTHRAudiograms(audioSession.ToneTHRAudiogramAll,
                audioSession.ToneTHRAudiogramExtension, audioSession.SecondaryFrequencyCurves,
                audioSession.ToneTHRAmbientNoiseExtension, out toneThrs);
            audioSessionXML.ToneTHRAudiogram = toneThrs;
            // This call replaces SiSiAudiogram and DLIAudiogram with new wrapper objects, so
            // comments set before it would be lost; that is why the comment assignments follow it.
            GetXmlAllButTHR(audioSession, audioSessionXML);

            audioSessionXML.MLDAudiogram = audioSession.MLDAudiogram;

            audioSessionXML.EraConversionTable = (Int19)audioSession.EraConversionTable;
            audioSessionXML.ERAConversionSelection = audioSession.ERAConversionSelection;
            audioSessionXML.ManualEntryType = audioSession.ManualEntryType;
            audioSessionXML.EraType = audioSession.EraType;

            audioSessionXML.WeberAudiogram = audioSession.WeberAudiogram;

            // The comments come from separate session fields and are stored on the wrappers, where
            // ShouldSerializeSiSiAudiogram and ShouldSerializeDLIAudiogram check them.
            audioSessionXML._siSiAudiogram.CommentLeft = audioSession.SISICommentLeft;
            audioSessionXML._siSiAudiogram.CommentRight = audioSession.SISICommentRight;

            audioSessionXML._dLiAudiogram.CommentLeft = audioSession.DLICommentLeft;
            audioSessionXML._dLiAudiogram.CommentRight = audioSession.DLICommentRight;
            // Joins the QuickSin results with their test types. Missing types are derived from the
            // results themselves in GetTypeList.
            audioSessionXML.QuickSinList = GetXmlQuickSinData(audioSession.QuickSinList, audioSession.QuickSinTestTypeList);
            audioSessionXML.AudMethod = audioSession.AudMethod;
            audioSessionXML.Bekesy = audioSession.Bekesy;
            audioSessionXML.Tinnitus = audioSession.Tinnitus;
            audioSessionXML.PediatricResponse = audioSession.PediatricResponse;
            audioSessionXML.SpeechSentenceLists = audioSession.SpeechSentenceLists;
            // Iterates over a clone of the lip-read list. Each record takes the first list name
            // whose DateTime equals its own, or an empty name when none matches. For example, with
            // names dated A and B, a record dated B gets B's name, and a record dated C gets an
            // empty string.
            foreach (Aud200_8.LipRead lipRead in (VarList<Aud200_8.LipRead>)audioSession.LipReadList.Clone())
            {
                string listName = "";
                for (int i = 0; i < audioSession.LipReadListNames.Count; i++)
                {
                    Aud200_10.LipReadListName name = audioSession.LipReadListNames[i];
                    if (lipRead.DateTime.Equals(name.DateTime))
                    {
                        listName = name.ListName;
                        break;
                    }
                }
                audioSessionXML.LipReadExtList.Add(Aud200_10XML.LipReadExt.FromLipRead(lipRead, listName));
            }
            audioSessionXML.MachineName = audioSession.MachineName;

        }

        /// <summary>
        /// Pairs each QuickSin with a test type by position. GetTypeList returns at least as many
        /// types as there are entries, so typeList[i] exists for every i in the loop.
        /// </summary>
        private static VarList<QuickSinExt> GetXmlQuickSinData(VarList<QuickSin> quickSinData,
            VarList<Aud200_12.TQuickSinTestType> quickSinTestTypes)
        {
            VarList<QuickSinExt> quickSinListExt = new VarList<QuickSinExt>();
            List<Aud200_12.TQuickSinTestType> typeList = GetTypeList(quickSinData, quickSinTestTypes);
            for (int i = 0; i < quickSinData.Count; i++)
            {
                QuickSinExt quickSin = new QuickSinExt();
                quickSin.Initialize(quickSinData[i]);
                quickSin.TestType = typeList[i].TestType;
                quickSinListExt.Add(quickSin);
            }
            return quickSinListExt;
        }
        /// <summary>
        /// When there are at least as many stored types as entries, the stored types are used as
        /// they are. Otherwise the stored types are kept and the missing tail is derived from the
        /// entries. For example, 3 entries with 1 stored type gives the stored type, then types
        /// derived from entries 1 and 2; a null type list derives all three.
        /// </summary>
        private static List<Aud200_12.TQuickSinTestType> GetTypeList(VarList<QuickSin> quickSinData, VarList<Aud200_12.TQuickSinTestType> quickSinTestTypes)
        {
            if ((quickSinTestTypes != null)
                && (quickSinTestTypes.Count >= quickSinData.Count))
            {
                // Any types beyond the entry count stay in the returned list, but
                // GetXmlQuickSinData never indexes them.
                return quickSinTestTypes.ToList();
            }
            else
            {
                List<Aud200_12.TQuickSinTestType> typeList = (quickSinTestTypes == null) ? new List<Aud200_12.TQuickSinTestType>() : quickSinTestTypes.ToList();
                for (int i = typeList.Count; i < quickSinData.Count; i++)
                {
                    Aud200_12.TQuickSinTestType type = GetTestType(quickSinData[i]);
                    typeList.Add(type);
                }
                return typeList;
            }
        }
        /// <summary>
        /// An entry that uses separated lists maps to qstSpeechTest; any other entry maps to
        /// qstNormal.
        /// </summary>
        private static Aud200_12.TQuickSinTestType GetTestType(QuickSin quickSin)
        {
            Aud200_12.TQuickSinTestTypeEnum type = quickSin.UsingSeparatedLists
                                             ? Aud200_12.TQuickSinTestTypeEnum.qstSpeechTest
                                             : Aud200_12.TQuickSinTestTypeEnum.qstNormal;
            return new Aud200_12.TQuickSinTestType(){TestType = type};
        }

        /// <summary>
        /// Copies every measurement except tone thresholds from an Aud200_11 session. Noah2Xml
        /// passes its Aud200_12 session here, and the speech lists are gathered by the Aud200_11XML
        /// helpers.
        /// </summary>
        internal static void GetXmlAllButTHR(Aud200_11.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            // Copies each MCL curve into the XML collection through its indexer, keeping the same
            // slot number.
            for (int i = 0; i < audioSession.ToneMCLAudiogramAll.Count; i++)
            {
                audioSessionXML.ToneMCLAudiogram[i] = audioSession.ToneMCLAudiogramAll[i];
            }
            for (int i = 0; i < audioSession.ToneUCLAudiogramAll.Count; i++)
            {
                audioSessionXML.ToneUCLAudiogram[i] = audioSession.ToneUCLAudiogramAll[i];
            }
            audioSessionXML.ABLBAudiogram = audioSession.ABLBAudiogram;
            audioSessionXML.StengerAudiogram = audioSession.StengerAudiogram;
            // DLI and SISI are wrapped in new 2-type objects, replacing the earlier instances
            // together with any comments they held.
            audioSessionXML.DLIAudiogram = new Aud200_6XML.TDLIAudiogram2(audioSession.DLIAudiogram);
            audioSessionXML.DLFAudiogram = audioSession.DLFAudiogram;
            audioSessionXML.SiSiAudiogram = new Aud200_6XML.TSiSiAudiogram2(audioSession.SiSiAudiogram);
            audioSessionXML.DecayAudiogram = audioSession.DecayAudiogram;

            // Each helper gathers one speech measurement type from the session into a list of XML
            // speech audiograms.
            audioSessionXML.SpeechDLAudiogram = Aud200_11XML.TAudioSession.GetXMLSpeechDLAudiograms(audioSession);
            audioSessionXML.SpeechSRTAudiogram = Aud200_11XML.TAudioSession.GetXMLSpeechSRTAudiograms(audioSession);
            audioSessionXML.SpeechMCLAudiogram = Aud200_11XML.TAudioSession.GetXMLSpeechMCLAudiograms(audioSession);
            audioSessionXML.SpeechUCLAudiogram = Aud200_11XML.TAudioSession.GetXMLSpeechUCLAudiograms(audioSession);

            audioSessionXML.ToneNotes = audioSession.ToneNotes;
            audioSessionXML.SpeechNotes = audioSession.SpeechNotes;
            audioSessionXML.ToneAvgCalcValues = audioSession.ToneAvgCalcValues;
            audioSessionXML.DateOfEvaluation = audioSession.DateOfEvaluation;

            audioSessionXML.SimpleWeber = audioSession.SimpleWeber;

            // Only the Value of the existing Stenger wrappers is set, so their Standard keeps
            // whatever the instance already held.
            audioSessionXML.StengerTone.Value = audioSession.StengerTone;
            audioSessionXML.StengerSpeech.Value = audioSession.StengerSpeech;
            audioSessionXML.Rinne = audioSession.Rinne;
            audioSessionXML.Reliability = audioSession.Reliability;

            audioSessionXML.ToneDecay = audioSession.ToneDecay;

            audioSessionXML.AudiometricProperty = audioSession.AudiometricProperty;
        }

        #endregion

        #region Convert from XML to NOAH

        /// <summary>
        /// Always builds a new Aud200_12 session and fills it. The DL loop in GetNOAHAllButTHR also
        /// writes to items of the XML object passed in.
        /// </summary>
        public static implicit operator Aud200_12.TAudioSession(TAudioSession audioSessionXML)
        {
            Aud200_12.TAudioSession result = new Aud200_12.TAudioSession();
            Xml2Noah(audioSessionXML, result);
            return result;
        }

        /// <summary>
        /// Mirrors Noah2Xml: thresholds are split first, then the shared Aud200_11 fields are
        /// filled, then the 12-series fields follow.
        /// </summary>
        protected static void Xml2Noah(TAudioSession audioSessionXML, Aud200_12.TAudioSession audioSession200_12)
        {
            TToneTHRAudiogram18 toneTHR18;
            TToneTHRAudiogram9 toneTHR9;
            TToneTHRAudiogramExtension27 toneTHREx27;
            TToneTHRAudiogramSecondaryFrequencyCurves toneTHRSecFreq;
            Aud200_11.TToneTHRAmbientNoiseExtension27 toneTHRAN27;
            // GetNOAHTHRAudiograms splits the combined threshold collection into the main part,
            // the extra part, the 27-entry extension, the secondary frequency curves and the
            // ambient noise extension, matching the output types.
            Aud200_11XML.TAudioSession.GetNOAHTHRAudiograms(audioSessionXML.ToneTHRAudiogram,
                out toneTHR18, out toneTHR9, out toneTHREx27,
                out toneTHRSecFreq, out toneTHRAN27);
            audioSession200_12.ToneTHRAudiogram = toneTHR18;
            audioSession200_12.ExtraToneThrAudiogram = toneTHR9;
            audioSession200_12.ToneTHRAudiogramExtension = toneTHREx27;
            audioSession200_12.SecondaryFrequencyCurves = toneTHRSecFreq;
            audioSession200_12.ToneTHRAmbientNoiseExtension = toneTHRAN27;
            // The session is passed here as an Aud200_11 session so that all fields shared with
            // that series are filled before the 12-series fields below.
            GetNOAHAllButTHR(audioSessionXML, audioSession200_12);

            audioSession200_12.MLDAudiogram = audioSessionXML.MLDAudiogram;

            audioSession200_12.EraConversionTable = audioSessionXML.EraConversionTable;
            audioSession200_12.ERAConversionSelection = audioSessionXML.ERAConversionSelection;
            audioSession200_12.ManualEntryType = audioSessionXML.ManualEntryType;
            audioSession200_12.EraType = audioSessionXML.EraType;

            audioSession200_12.WeberAudiogram = audioSessionXML.WeberAudiogram;

            // The SISI and DLI comments are read from the XML wrappers, because GetNOAHAllButTHR
            // hands only the wrapper objects to the session.
            audioSession200_12.SISICommentLeft = audioSessionXML._siSiAudiogram.CommentLeft;
            audioSession200_12.SISICommentRight = audioSessionXML._siSiAudiogram.CommentRight;

            audioSession200_12.DLICommentLeft = audioSessionXML._dLiAudiogram.CommentLeft;
            audioSession200_12.DLICommentRight = audioSessionXML._dLiAudiogram.CommentRight;
            // Both calls append in the same order, so the i-th test type belongs to the i-th
            // QuickSin entry and the two binary lists end up the same length.
            GetNOAHQuickSinData(audioSession200_12.QuickSinList, audioSessionXML.QuickSinList);
            GetNOAHQuickSinTestTypeData(audioSession200_12.QuickSinTestTypeList, audioSessionXML.QuickSinList);
            audioSession200_12.AudMethod = audioSessionXML.AudMethod;
            audioSession200_12.Bekesy = audioSessionXML.Bekesy;
            audioSession200_12.Tinnitus = audioSessionXML.Tinnitus;
            audioSession200_12.PediatricResponse = audioSessionXML.PediatricResponse;
            audioSession200_12.SpeechSentenceLists = audioSessionXML.SpeechSentenceLists;
            // Each XML lip-read entry becomes one record and one name entry with the same
            // DateTime, which is the pairing Noah2Xml looks up on the way back.
            foreach (Aud200_10XML.LipReadExt readExt in audioSessionXML.LipReadExtList)
            {
                audioSession200_12.LipReadList.Add(readExt.ToLipRead());
                audioSession200_12.LipReadListNames.Add(new Aud200_10.LipReadListName()
                                                            {
                                                                DateTime = readExt.DateTime,
                                                                ListName = readExt.ListName
                                                            }
                    );
            }
            audioSession200_12.MachineName = audioSessionXML.MachineName;
        }

        /// <summary>
        /// Appends to the list passed in without clearing it, one QuickSin per extended entry, in
        /// list order.
        /// </summary>
        internal static void GetNOAHQuickSinData(VarList<QuickSin> quicklist, VarList<QuickSinExt> quickSinListExt)
        {
            foreach (QuickSinExt quickSinExt in quickSinListExt)
            {
                quicklist.Add(quickSinExt.ToQuickSin());
            }
        }
        /// <summary>
        /// Appends one test type per extended entry, keeping it parallel to the list built by
        /// GetNOAHQuickSinData.
        /// </summary>
        internal static void GetNOAHQuickSinTestTypeData(VarList<Aud200_12.TQuickSinTestType> quickSinTestTypeList, VarList<QuickSinExt> quickSinListExt)
        {
            foreach (QuickSinExt quickSinExt in quickSinListExt)
            {
                quickSinTestTypeList.Add(new Aud200_12.TQuickSinTestType() { TestType = quickSinExt.TestType });
            }
        }
        /// <summary>
        /// Speech curves go to fixed slots up to each type's limit: 36 for DL, 18 for SRT, 9 for
        /// MCL and 9 for UCL. Anything past the limit goes to the generic speech list. For each
        /// slot entry, the measurement conditions go to SpeechDataExtensions, keyed by
        /// ReferenceType and ReferenceIndex.
        /// </summary>
        internal static void GetNOAHAllButTHR(TAudioSession audioSessionXML, Aud200_11.TAudioSession audioSession200_11)
        {
            TToneMCLAudiogram6 toneMCL6;
            TToneMCLAudiogram3 toneMCL3;
            // Splits the MCL curves into a 6-entry part and an extra 3-entry part, matching the
            // output types.
            Aud200_4XML.TAudioSession.GetNOAHAudiograms(audioSessionXML.ToneMCLAudiogram,
                                                        out toneMCL6, out toneMCL3);
            audioSession200_11.ToneMCLAudiogram = toneMCL6;
            audioSession200_11.ExtraToneMclAudiogram = toneMCL3;
            TToneUCLAudiogram6 toneUCL6;
            TToneUCLAudiogram3 toneUCL3;
            Aud200_4XML.TAudioSession.GetNOAHAudiograms(audioSessionXML.ToneUCLAudiogram,
                                                        out toneUCL6, out toneUCL3);
            audioSession200_11.ToneUCLAudiogram = toneUCL6;
            audioSession200_11.ExtraToneUclAudiogram = toneUCL3;

            audioSession200_11.ABLBAudiogram = audioSessionXML.ABLBAudiogram;
            audioSession200_11.StengerAudiogram = audioSessionXML.StengerAudiogram;
            audioSession200_11.DLIAudiogram = audioSessionXML.DLIAudiogram;
            audioSession200_11.DLFAudiogram = audioSessionXML.DLFAudiogram;
            audioSession200_11.SiSiAudiogram = audioSessionXML.SiSiAudiogram;
            audioSession200_11.DecayAudiogram = audioSessionXML.DecayAudiogram;


            // Shared accumulators for all four speech types. Every slot entry adds one
            // SpeechDataExtension, and DL and SRT items also add an ambient noise extension,
            // whether they go to a slot or overflow.
            VarList<TSpeechAudiogram> genericSpeechs = new VarList<TSpeechAudiogram>();
            VarList<SpeechDataExtension> speechExtensions = new VarList<SpeechDataExtension>();
            VarList<Aud200_11.TSpeechAmbientNoiseExtension> speechExtensionAmbNoises =
                new VarList<Aud200_11.TSpeechAmbientNoiseExtension>();


            List<Aud200_4XML.TSpeechDLAudiogram> speechDLs = new List<Aud200_4XML.TSpeechDLAudiogram>();
            // Counts the DL items placed in slots and is stored as ReferenceIndex, which links
            // each extension to its slot entry. For example, with 40 DL items, items 0 to 35 get
            // indexes 0 to 35, and items 36 to 39 go to the generic list.
            int dlRefIndex = 0;
            foreach (Aud200_11XML.TSpeechAudiogram item in audioSessionXML.SpeechDLAudiogram)
            {
                // While this branch runs, speechDLs.Count and dlRefIndex stay equal, so the
                // reference index always matches the slot position.
                if (speechDLs.Count < 36)
                {
                    SpeechDataExtension speechExt = new SpeechDataExtension()
                                                        {
                                                            Index = item.MeasCond.Index,
                                                            SNR = item.MeasCond.SNR,
                                                            Description = item.MeasCond.Description,
                                                            SignalType1Ext = item.MeasCond.SignalType1Ext,
                                                            SignalType2Ext = item.MeasCond.SignalType2Ext,
                                                            ReferenceIndex = dlRefIndex,
                                                            ReferenceType = SpeechMeasurementType.smtDL
                                                        };
                    speechExtensions.Add(speechExt);

                    // The ambient noise data is extracted per item and linked to the same DL
                    // reference index as the data extension.
                    Aud200_11.TSpeechAmbientNoiseExtension ambNoiseExt = Aud200_11XML.TAudioSession.ExtractAmbientNoiseExtension(item);
                    ambNoiseExt.ReferenceIndex = dlRefIndex;
                    ambNoiseExt.ReferenceType = SpeechMeasurementType.smtDL;
                    speechExtensionAmbNoises.Add(ambNoiseExt);

                    // After their values are copied into the extension, the description is cleared
                    // and Index and SNR are set to -32767 before conversion, so the slot record
                    // carries these values. This writes to the item inside the XML session.
                    item.MeasCond.Description = "";
                    item.MeasCond.Index = -32767;
                    item.MeasCond.SNR = -32767;

                    speechDLs.Add(item.ToTSpeechDLAudiogram());
                    dlRefIndex++;
                }
                else
                {
                    Aud200_9.TSpeechAudiogram genericSpeech;
                    Aud200_11.TSpeechAmbientNoiseExtension ambextension;
                    // Past the limit, the helper produces a generic speech audiogram tagged as DL
                    // and its ambient noise extension. No SpeechDataExtension is added for these
                    // items.
                    Aud200_11XML.TAudioSession.ExtractSpeechAudiogramAndAmbientNoise(item,
                        SpeechMeasurementType.smtDL, out genericSpeech, out ambextension);
                    genericSpeechs.Add(genericSpeech);
                    speechExtensionAmbNoises.Add(ambextension);
                }
            }

            List<Aud200_4XML.TSpeechSRTAudiogram> speechSrts = new List<Aud200_4XML.TSpeechSRTAudiogram>();
            int srtRefIndex = 0;
            foreach (Aud200_11XML.TSpeechAudiogram item in audioSessionXML.SpeechSRTAudiogram)
            {
                // The SRT slot limit is 18, and items are linked through srtRefIndex in the same
                // way as DL.
                if (speechSrts.Count < 18)
                {
                    SpeechDataExtension speechExt = new SpeechDataExtension()
                                                        {
                                                            Index = item.MeasCond.Index,
                                                            SNR = item.MeasCond.SNR,
                                                            Description = item.MeasCond.Description,
                                                            SignalType1Ext = item.MeasCond.SignalType1Ext,
                                                            SignalType2Ext = item.MeasCond.SignalType2Ext,
                                                            ReferenceIndex = srtRefIndex,
                                                            ReferenceType = SpeechMeasurementType.smtSRT
                                                        };
                    speechExtensions.Add(speechExt);

                    Aud200_11.TSpeechAmbientNoiseExtension ambNoiseExt = Aud200_11XML.TAudioSession.ExtractAmbientNoiseExtension(item);
                    ambNoiseExt.ReferenceIndex = srtRefIndex;
                    ambNoiseExt.ReferenceType = SpeechMeasurementType.smtSRT;
                    speechExtensionAmbNoises.Add(ambNoiseExt);

                    // Unlike the DL branch, Description, Index and SNR are not reset on the item
                    // before conversion.
                    speechSrts.Add(item.ToTSpeechSRTAudiogram());
                    srtRefIndex++;
                }
                else
                {
                    Aud200_9.TSpeechAudiogram genericSpeech;
                    Aud200_11.TSpeechAmbientNoiseExtension ambextension;
                    Aud200_11XML.TAudioSession.ExtractSpeechAudiogramAndAmbientNoise(item,
                        SpeechMeasurementType.smtSRT, out genericSpeech, out ambextension);
                    genericSpeechs.Add(genericSpeech);
                    speechExtensionAmbNoises.Add(ambextension);
                }
            }

            List<Aud200_4XML.TSpeechMCLAudiogram> speechMCLs = new List<Aud200_4XML.TSpeechMCLAudiogram>();
            int mclRefIndex = 0;
            foreach (Aud200_9.TSpeechAudiogram item in audioSessionXML.SpeechMCLAudiogram)
            {
                // The MCL slot limit is 9. MCL and UCL items carry no ambient noise extension in
                // either branch.
                if (speechMCLs.Count < 9)
                {
                    SpeechDataExtension speechExt = new SpeechDataExtension()
                                                        {
                                                            Index = item.MeasCond.Index,
                                                            SNR = item.MeasCond.SNR,
                                                            Description = item.MeasCond.Description,
                                                            ReferenceIndex = mclRefIndex,
                                                            ReferenceType = SpeechMeasurementType.smtMCL,
                                                            SignalType1Ext = item.MeasCond.SignalType1Ext,
                                                            SignalType2Ext = item.MeasCond.SignalType2Ext
                                                        };
                    speechExtensions.Add(speechExt);
                    speechMCLs.Add(item.ToTSpeechMCLAudiogram());
                    mclRefIndex++;
                }
                else
                {
                    // Overflow MCL items are already Aud200_9 speech audiograms, so they go into
                    // the generic list as they are.
                    genericSpeechs.Add(item);
                }
            }

            List<Aud200_4XML.TSpeechUCLAudiogram> speechUCLs = new List<Aud200_4XML.TSpeechUCLAudiogram>();
            int uclRefIndex = 0;
            foreach (Aud200_9.TSpeechAudiogram item in audioSessionXML.SpeechUCLAudiogram)
            {
                // The UCL slot limit is also 9, with overflow handled as for MCL.
                if (speechUCLs.Count < 9)
                {
                    SpeechDataExtension speechExt = new SpeechDataExtension()
                                                        {
                                                            Index = item.MeasCond.Index,
                                                            SNR = item.MeasCond.SNR,
                                                            Description = item.MeasCond.Description,
                                                            ReferenceIndex = uclRefIndex,
                                                            ReferenceType = SpeechMeasurementType.smtUCL,
                                                            SignalType1Ext = item.MeasCond.SignalType1Ext,
                                                            SignalType2Ext = item.MeasCond.SignalType2Ext
                                                        };
                    speechExtensions.Add(speechExt);
                    speechUCLs.Add(item.ToTSpeechUCLAudiogram());
                    uclRefIndex++;
                }
                else
                {
                    genericSpeechs.Add(item);
                }
            }

            TSpeechDLAudiogram12 speechDL12;
            TSpeechDLAudiogram24 speechDL24;
            TWrsDataExtension12 wrsDataExtension12;
            TWrsDataExtension24 wrsDataExtension24;
            TSpeechDLAudiogramStatus speechDLAudiogramStatus;
            // Splits the DL slot entries into a 12-entry part and a 24-entry part, with matching
            // WRS data extensions and a point status table, as the output types show.
            Aud200_4XML.TAudioSession.GetNOAHSpeechDLAudiograms(speechDLs, out speechDL12, out speechDL24,
                                                                out wrsDataExtension12, out wrsDataExtension24,
                                                                out speechDLAudiogramStatus);
            audioSession200_11.SpeechDLAudiogram = speechDL12;
            audioSession200_11.ExtraSpeechDLAudiogram = speechDL24;
            audioSession200_11.WRS_SRSDataExtension = wrsDataExtension12;
            audioSession200_11.ExtraWRS_SRSDataExtension = wrsDataExtension24;
            audioSession200_11.SpeechDLAudiogramStatus = speechDLAudiogramStatus;

            // SRT entries fill SpeechSRTAudiogram up to its Capacity, then continue in
            // ExtraSpeechSrtAudiogram from index 0. For example, with capacity C, entry C goes to
            // extra slot 0 and entry C+1 to extra slot 1.
            for (int i = 0; i < speechSrts.Count; i++)
            {
                if (i < audioSession200_11.SpeechSRTAudiogram.Capacity)
                {
                    audioSession200_11.SpeechSRTAudiogram[i] = speechSrts[i];
                }
                else
                {
                    audioSession200_11.ExtraSpeechSrtAudiogram[i - audioSession200_11.SpeechSRTAudiogram.Capacity] =
                        speechSrts[i];
                }
                // The status of curve point j of entry i is cast to TSpeechPointStatus and stored
                // at [i][j] in the status table. Overall position i is used, for entries in both
                // the main and the extra part.
                for (int j = 0; j < speechSrts[i].Curve.Count; j++)
                {
                    audioSession200_11.SpeechSRTAudiogramStatus[i][j] =
                        (TSpeechPointStatus) speechSrts[i].Curve[j].Status;
                }
            }
            // MCL entries, at most nine from the loop above, go directly to SpeechMCLAudiogram by
            // position, with their point statuses in the matching table.
            for (int i = 0; i < speechMCLs.Count; i++)
            {
                audioSession200_11.SpeechMCLAudiogram[i] = speechMCLs[i];
                for (int j = 0; j < speechMCLs[i].Curve.Count; j++)
                {
                    audioSession200_11.SpeechMCLAudiogramStatus[i][j] =
                        (TSpeechPointStatus) speechMCLs[i].Curve[j].Status;
                }
            }
            // UCL entries are placed the same way as MCL, by position with their point statuses.
            for (int i = 0; i < speechUCLs.Count; i++)
            {
                audioSession200_11.SpeechUCLAudiogram[i] = speechUCLs[i];
                for (int j = 0; j < speechUCLs[i].Curve.Count; j++)
                {
                    audioSession200_11.SpeechUCLAudiogramStatus[i][j] =
                        (TSpeechPointStatus) speechUCLs[i].Curve[j].Status;
                }
            }

            // The accumulated lists are assigned only after all four loops. They hold entries of
            // every speech type in the order DL, SRT, MCL, UCL.
            audioSession200_11.SpeechDataExtensions = speechExtensions;
            audioSession200_11.GenericSpeechAudiograms = genericSpeechs;
            audioSession200_11.SpeechAmbientNoiseExtensions = speechExtensionAmbNoises;

            audioSession200_11.ToneNotes = audioSessionXML.ToneNotes;
            audioSession200_11.SpeechNotes = audioSessionXML.SpeechNotes;
            audioSession200_11.ToneAvgCalcValues = audioSessionXML.ToneAvgCalcValues;
            audioSession200_11.DateOfEvaluation = audioSessionXML.DateOfEvaluation;

            audioSession200_11.SimpleWeber = audioSessionXML.SimpleWeber;

            // Only Value is copied back; the Standard held in the XML wrapper has no field on this
            // side.
            audioSession200_11.StengerTone = audioSessionXML.StengerTone.Value;
            audioSession200_11.StengerSpeech = audioSessionXML.StengerSpeech.Value;
            audioSession200_11.Rinne = audioSessionXML.Rinne;
            audioSession200_11.Reliability = audioSessionXML.Reliability;

            audioSession200_11.ToneDecay = audioSessionXML.ToneDecay;

            audioSession200_11.AudiometricProperty = audioSessionXML.AudiometricProperty;
        }

        #endregion

        /// <summary>
        /// This explicit interface member returns the converted Aud200_12 session through the
        /// implicit operator above.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (Aud200_12.TAudioSession)this;
        }
    }
}
