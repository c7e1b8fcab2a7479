/*
 * Maps an audiometry session between a fixed-slot session model (Aud200_11.TAudioSession) and an
 * XML-serializable form with flat, unbounded lists, in both directions through two implicit
 * operators. Going to XML, Noah2Xml rebuilds each threshold audiogram by joining, index by index,
 * the public curve, its extension, its secondary-frequency curve and its ambient-noise statuses.
 * It also concatenates the fixed-slot speech audiograms with the generic ones of the same
 * measurement type. Going back, Xml2Noah splits the same lists again: leading items fill the fixed
 * slots up to per-list caps, and their per-item data goes into extension records keyed by
 * ReferenceType and ReferenceIndex. Later items go to the generic list. XmlSerializer calls each
 * ShouldSerializeX method by naming convention, so empty members are left out of the written XML.
 */
using System.Xml.Serialization;
using Math = System.Math;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Marshal = System.Runtime.InteropServices.Marshal;
using System.Text;
using Convert = System.Convert;
using System.Linq;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;


#pragma warning disable 618
#pragma warning disable 162


namespace BriteMex.Data.Audiogram.Aud200_11XML
{
    /// <summary>
    /// Both the type and the root element use the NameSpace constant, so every element this class
    /// writes is qualified by that URN. Most properties come in pairs with a ShouldSerialize
    /// method. The backing fields start as empty objects rather than null, and those methods read
    /// them without null checks.
    /// </summary>
    [XmlTypeAttribute(Namespace = TAudioSession.NameSpace)]
    [XmlRootAttribute(Namespace = TAudioSession.NameSpace)]
    public class TAudioSession :
    IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter
    {
        #region ToneAudiogram

        /// <summary>
        /// The URN is compared when XML is read back. Changing it means documents written with the
        /// previous value no longer bind to this type.
        /// </summary>
        public const string NameSpace = "urn:schemas-jaldera-com:Aud200_11XML";

        /// <summary>
        /// Filled by GetXMLTHRAudiograms in Noah2Xml. It is read back by GetNOAHTHRAudiograms,
        /// which splits it into public, extra, extension, secondary-frequency and ambient-noise
        /// parts.
        /// </summary>
        private TToneTHRAudiograms _toneThrAudiogram = new TToneTHRAudiograms();

        [System.ComponentModel.DefaultValueAttribute(typeof(TToneTHRAudiograms), "")]

        public virtual TToneTHRAudiograms ToneTHRAudiogram
        {
            get { return _toneThrAudiogram; }

            set { _toneThrAudiogram = value; }
        }

        /// <summary>
        /// XmlSerializer finds this method by its name and writes the element only when at least
        /// one threshold audiogram exists. When reading a document without the element, the field
        /// keeps its empty initial list.
        /// </summary>
        public virtual bool ShouldSerializeToneTHRAudiogram()
        {
            return _toneThrAudiogram.Count > 0;
        }


        /// <summary>
        /// This list uses the Aud200_4XML types. GetXmlAllButTHR fills it element by element from
        /// ToneMCLAudiogramAll, and GetNOAHAllButTHR hands it to
        /// Aud200_4XML.TAudioSession.GetNOAHAudiograms to split it into fixed and extra slots.
        /// </summary>
        private Aud200_4XML.TToneMCLAudiograms _toneMclAudiogram = new Aud200_4XML.TToneMCLAudiograms();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200_4XML.TToneMCLAudiograms), "")]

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
        /// Built and read back the same way as the MCL list above, through ToneUCLAudiogramAll and
        /// GetNOAHAudiograms.
        /// </summary>
        private Aud200_4XML.TToneUCLAudiograms _toneUclAudiogram = new Aud200_4XML.TToneUCLAudiograms();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200_4XML.TToneUCLAudiograms), "")]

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
        /// Copied as a whole in both directions, with no per-item conversion.
        /// </summary>
        private Aud200.TABLBAudiogram1 _aBlbAudiogram = new Aud200.TABLBAudiogram1();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200.TABLBAudiogram1), "")]

        public virtual Aud200.TABLBAudiogram1 ABLBAudiogram
        {
            get { return _aBlbAudiogram; }

            set { _aBlbAudiogram = value; }
        }

        public virtual bool ShouldSerializeABLBAudiogram()
        {
            return _aBlbAudiogram.Count > 0;
        }


        #endregion ToneAudiogram

        #region OtherAudiograms


        private Aud200.TStengerAudiogram1 _stengerAudiogram = new Aud200.TStengerAudiogram1();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200.TStengerAudiogram1), "")]
        public virtual Aud200.TStengerAudiogram1 StengerAudiogram
        {
            get { return _stengerAudiogram; }

            set { _stengerAudiogram = value; }
        }

        public virtual bool ShouldSerializeStengerAudiogram()
        {
            return _stengerAudiogram.Count > 0;
        }


        /// <summary>
        /// This is an XML wrapper built from the model's DLI audiogram in GetXmlAllButTHR. It also
        /// carries the left and right DLI comments, which the model keeps as separate
        /// DLICommentLeft and DLICommentRight properties.
        /// </summary>
        private Aud200_6XML.TDLIAudiogram2 _dLiAudiogram = new Aud200_6XML.TDLIAudiogram2();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200_6XML.TDLIAudiogram2), "")]

        public virtual Aud200_6XML.TDLIAudiogram2 DLIAudiogram
        {
            get { return _dLiAudiogram; }

            set { _dLiAudiogram = value; }
        }

        /// <summary>
        /// The element is written when there are audiograms or either comment is non-empty, so a
        /// session holding only a comment still keeps it. Both comment strings must be non-null,
        /// because their Length is read directly.
        /// </summary>
        public virtual bool ShouldSerializeDLIAudiogram()
        {
            return _dLiAudiogram.Audiograms.Count > 0 || _dLiAudiogram.CommentLeft.Length > 0 || _dLiAudiogram.CommentRight.Length > 0;
        }


        private Aud200.TDLFAudiogram2 _dLfAudiogram = new Aud200.TDLFAudiogram2();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200.TDLFAudiogram2), "")]

        public virtual Aud200.TDLFAudiogram2 DLFAudiogram
        {
            get { return _dLfAudiogram; }

            set { _dLfAudiogram = value; }
        }

        public virtual bool ShouldSerializeDLFAudiogram()
        {
            return _dLfAudiogram.Count > 0;
        }


        /// <summary>
        /// This wrapper is constructed from the model's SiSi audiogram in the same way as the DLI
        /// one. It also holds the SISI comments that Noah2Xml copies in afterwards.
        /// </summary>
        private Aud200_6XML.TSiSiAudiogram2 _siSiAudiogram = new Aud200_6XML.TSiSiAudiogram2();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200_6XML.TSiSiAudiogram2), "")]

        public virtual Aud200_6XML.TSiSiAudiogram2 SiSiAudiogram
        {
            get { return _siSiAudiogram; }

            set { _siSiAudiogram = value; }
        }

        /// <summary>
        /// The same rule as for DLI applies: the element is written if there are audiograms or
        /// either comment has text.
        /// </summary>
        public virtual bool ShouldSerializeSiSiAudiogram()
        {
            return _siSiAudiogram.Audiograms.Count > 0 || _siSiAudiogram.CommentLeft.Length > 0 || _siSiAudiogram.CommentRight.Length > 0;
        }

        private Aud200.TDecayAudiogram2 _decayAudiogram = new Aud200.TDecayAudiogram2();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200.TDecayAudiogram2), "")]

        public virtual Aud200.TDecayAudiogram2 DecayAudiogram
        {
            get { return _decayAudiogram; }

            set { _decayAudiogram = value; }
        }

        public virtual bool ShouldSerializeDecayAudiogram()
        {
            return _decayAudiogram.Count > 0;
        }


        #endregion OtherAudiograms

        #region Speech

        /// <summary>
        /// Each item is written as a TSpeechDLAudiogram element. The list holds the fixed-slot
        /// discrimination-loss audiograms first, followed by the generic ones of that type. On the
        /// way back, position alone decides which items fill the 36 fixed slots.
        /// </summary>
        private VarList<TSpeechAudiogram> _speechDlAudiogram = new VarList<TSpeechAudiogram>();
        [XmlArrayAttribute()]
        [XmlArrayItemAttribute(typeof(TSpeechAudiogram), ElementName = "TSpeechDLAudiogram")]

        public virtual VarList<TSpeechAudiogram> SpeechDLAudiogram
        {
            get { return _speechDlAudiogram; }

            set { _speechDlAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechDLAudiogram()
        {
            return _speechDlAudiogram.Count > 0;
        }

        /// <summary>
        /// This list holds both speech reception and speech detection threshold audiograms under
        /// TSpeechSRTAudiogram item elements. On the way back, the first 18 fill fixed slots and
        /// the rest go to the generic list.
        /// </summary>
        private VarList<TSpeechAudiogram> _speechSrtAudiogram = new VarList<TSpeechAudiogram>();
        [XmlArrayAttribute()]
        [XmlArrayItemAttribute(typeof(TSpeechAudiogram), ElementName = "TSpeechSRTAudiogram")]

        public virtual VarList<TSpeechAudiogram> SpeechSRTAudiogram
        {
            get { return _speechSrtAudiogram; }

            set { _speechSrtAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechSRTAudiogram()
        {
            return _speechSrtAudiogram.Count > 0;
        }


        /// <summary>
        /// These items use the Aud200_9 speech type, which has no ambient-noise status per point.
        /// On the way back, only the first 9 fill fixed MCL slots.
        /// </summary>
        private VarList<Aud200_9.TSpeechAudiogram> _speechMclAudiogram = new VarList<Aud200_9.TSpeechAudiogram>();
        [XmlArrayAttribute()]
        [XmlArrayItemAttribute(typeof(Aud200_9.TSpeechAudiogram), ElementName = "TSpeechMCLAudiogram")]

        public virtual VarList<Aud200_9.TSpeechAudiogram> SpeechMCLAudiogram
        {
            get { return _speechMclAudiogram; }

            set { _speechMclAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechMCLAudiogram()
        {
            return _speechMclAudiogram.Count > 0;
        }


        /// <summary>
        /// This list is built and split like the MCL list: fixed slots first, then generic UCL
        /// items, with a cap of 9 fixed slots on the way back.
        /// </summary>
        private VarList<Aud200_9.TSpeechAudiogram> _speechUclAudiogram = new VarList<Aud200_9.TSpeechAudiogram>();
        [XmlArrayAttribute()]
        [XmlArrayItemAttribute(typeof(Aud200_9.TSpeechAudiogram), ElementName = "TSpeechUCLAudiogram")]

        public virtual VarList<Aud200_9.TSpeechAudiogram> SpeechUCLAudiogram
        {
            get { return _speechUclAudiogram; }

            set { _speechUclAudiogram = value; }
        }

        public virtual bool ShouldSerializeSpeechUCLAudiogram()
        {
            return _speechUclAudiogram.Count > 0;
        }


        #endregion Speech

        #region MeasNotes

        /// <summary>
        /// The same notes type serves both tone and speech. Only its four length properties decide
        /// whether the element is written.
        /// </summary>
        private Aud200.TMeasurementNotes _toneNotes = new Aud200.TMeasurementNotes();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200.TMeasurementNotes), "")]
        public virtual Aud200.TMeasurementNotes ToneNotes
        {
            get { return _toneNotes; }

            set { _toneNotes = value; }
        }

        public virtual bool ShouldSerializeToneNotes()
        {
            // The notes are written when any of the four text lengths is positive. Notes with all
            // four fields empty are omitted, whatever else the object holds.
            return _toneNotes.LenMakeModel > 0 || _toneNotes.LenSerialNo > 0 || _toneNotes.LenTestMethod > 0 || _toneNotes.LenTestReliability > 0;
        }


        private Aud200.TMeasurementNotes _speechNotes = new Aud200.TMeasurementNotes();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200.TMeasurementNotes), "")]

        public virtual Aud200.TMeasurementNotes SpeechNotes
        {
            get { return _speechNotes; }

            set { _speechNotes = value; }
        }

        public virtual bool ShouldSerializeSpeechNotes()
        {
            return _speechNotes.LenMakeModel > 0 || _speechNotes.LenSerialNo > 0 || _speechNotes.LenTestMethod > 0 || _speechNotes.LenTestReliability > 0;
        }


        private AudCommon.TToneAvgCalcValues _toneAvgCalcValues = new AudCommon.TToneAvgCalcValues();
        [System.ComponentModel.DefaultValueAttribute(typeof(AudCommon.TToneAvgCalcValues), "")]

        public virtual AudCommon.TToneAvgCalcValues ToneAvgCalcValues
        {
            get { return _toneAvgCalcValues; }

            set { _toneAvgCalcValues = value; }
        }

        public virtual bool ShouldSerializeToneAvgCalcValues()
        {
            // Tone averages are written when any of the four ear values is defined. Only when all
            // are Undefined is the element left out.
            return (_toneAvgCalcValues.LeftEar1 != AudCommon.TToneAvg.Undefined) || (_toneAvgCalcValues.LeftEar2 != AudCommon.TToneAvg.Undefined) || (_toneAvgCalcValues.RightEar1 != AudCommon.TToneAvg.Undefined) || (_toneAvgCalcValues.RightEar2 != AudCommon.TToneAvg.Undefined);
        }


        /// <summary>
        /// No DefaultValueAttribute is set, so this ShouldSerialize method alone controls omission.
        /// </summary>
        private TNOAHDateAndTime _dateOfEvaluation = new TNOAHDateAndTime();

        public virtual TNOAHDateAndTime DateOfEvaluation
        {
            get { return _dateOfEvaluation; }

            set { _dateOfEvaluation = value; }
        }

        public virtual bool ShouldSerializeDateOfEvaluation()
        {
            // The date is written only when its text form is non-null and non-empty. The wrapper
            // object itself is never checked for null.
            return !String.IsNullOrEmpty(_dateOfEvaluation.NOAHDateAndTime);
        }

        #endregion MeasNotes

        #region MiscTests

        /// <summary>
        /// The backing field of this value starts at its type's zero value, and it has no
        /// ShouldSerialize method. XmlSerializer omits the element only when the value equals the
        /// DefaultValue argument, Empty.
        /// </summary>
        private Aud200_2.WeberResult _simpleWeber;
        [System.ComponentModel.DefaultValueAttribute(Aud200_2.WeberResult.Empty)]

        public virtual Aud200_2.WeberResult SimpleWeber
        {
            get { return _simpleWeber; }

            set { _simpleWeber = value; }
        }


        /// <summary>
        /// Only Value is exchanged with the session model, in GetXmlAllButTHR and GetNOAHAllButTHR.
        /// Standard is serialized here but set by neither conversion.
        /// </summary>
        private StengerResultWithAmbientNoise _stengerTone = new StengerResultWithAmbientNoise();

        public StengerResultWithAmbientNoise StengerTone
        {
            get { return _stengerTone; }

            set { _stengerTone = value; }
        }

        public bool ShouldSerializeStengerTone()
        {
            // The element is written if either Value or Standard is nonzero. A result whose two
            // numbers are both zero is dropped.
            return _stengerTone.Value != 0 || (_stengerTone.Standard != 0);
        }


        private StengerResultWithAmbientNoise _stengerSpeech = new StengerResultWithAmbientNoise();

        public StengerResultWithAmbientNoise StengerSpeech
        {
            get { return _stengerSpeech; }

            set { _stengerSpeech = value; }
        }

        public bool ShouldSerializeStengerSpeech()
        {
            return _stengerSpeech.Value != 0 || (_stengerSpeech.Standard != 0);
        }

        /// <summary>
        /// IsNotDefault in ShouldSerializeRinne decides whether this element is written.
        /// </summary>
        private Aud200_2.Rinne _rinne = new Aud200_2.Rinne();
        [System.ComponentModel.DefaultValueAttribute(Aud200_2.RinneResult.Empty)]

        public virtual Aud200_2.Rinne Rinne
        {
            get { return _rinne; }

            set { _rinne = value; }
        }

        public virtual bool ShouldSerializeRinne()
        {
            return _rinne.IsNotDefault();
        }


        /// <summary>
        /// Like SimpleWeber, this value has no ShouldSerialize method, so omission rests only on
        /// matching the Empty default.
        /// </summary>
        private Aud200_2.ReliabilityResult _reliability;
        [System.ComponentModel.DefaultValueAttribute(Aud200_2.ReliabilityResult.Empty)]

        public virtual Aud200_2.ReliabilityResult Reliability
        {
            get { return _reliability; }

            set { _reliability = value; }
        }


        /// <summary>
        /// Whether this is written depends on ToneDecay.IsNotDefault. The object is copied as a
        /// whole in both directions.
        /// </summary>
        private Aud200_2.ToneDecay _toneDecay = new Aud200_2.ToneDecay();

        public virtual Aud200_2.ToneDecay ToneDecay
        {
            get { return _toneDecay; }

            set { _toneDecay = value; }
        }

        public virtual bool ShouldSerializeToneDecay()
        {
            return _toneDecay.IsNotDefault();
        }

        /// <summary>
        /// Written only when IsNotDefault reports a non-default value. Copied unchanged by both
        /// conversions.
        /// </summary>
        private Aud200_2.AudiometricProperty _audiometricProperty = new Aud200_2.AudiometricProperty();

        public virtual Aud200_2.AudiometricProperty AudiometricProperty
        {
            get { return _audiometricProperty; }

            set { _audiometricProperty = value; }
        }

        public virtual bool ShouldSerializeAudiometricProperty()
        {
            return _audiometricProperty.IsNotDefault();
        }


        #endregion MiscTests

        #region MLDAudiogram


        private Aud200_4.TMLDAudiogram _mldAudiogram = new Aud200_4.TMLDAudiogram();
        [System.ComponentModel.DefaultValueAttribute(typeof(Aud200_4.TMLDAudiogram), "")]
        public Aud200_4.TMLDAudiogram MLDAudiogram
        {
            get { return _mldAudiogram; }

            set { _mldAudiogram = value; }
        }

        public virtual bool ShouldSerializeMLDAudiogram()
        {
            // Validity, not emptiness, decides whether the element is written. An audiogram that
            // fails IsValid is dropped even if it holds data.
            return _mldAudiogram.IsValid();
        }

        #endregion MLDAudiogram

        #region ConversionTable

        /// <summary>
        /// This table is assigned as a whole in both directions, with no per-entry conversion.
        /// </summary>
        private Aud200_5.Int19 eraConversionTable = new Aud200_5.Int19();

        public Aud200_5.Int19 EraConversionTable
        {
            get { return eraConversionTable; }

            set { eraConversionTable = value; }
        }

        public virtual bool ShouldSerializeEraConversionTable()
        {
            // Written only when the table has entries. Unlike the newer lists below, it is read
            // through the property without a null check.
            return EraConversionTable.Count > 0;
        }

        /// <summary>
        /// The attribute only marks which value may be omitted; it does not initialize the
        /// property. An auto-property starts at the enum's zero value, so a document without this
        /// element reads back as zero, which equals None only if None is zero. The same holds for
        /// the next two properties.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(Aud200_5.ERAConversionSelection.None)]
        public Aud200_5.ERAConversionSelection ERAConversionSelection { get; set; }

        [System.ComponentModel.DefaultValueAttribute(Aud200_5.ManualEntryType.Standard)]
        public Aud200_5.ManualEntryType ManualEntryType { get; set; }

        /// <summary>
        /// If this element is absent on read, EraType keeps its zero value, which is ABR only when
        /// ABR is the enum's zero member.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(Aud200_5.ERAType.ABR)]
        public Aud200_5.ERAType EraType { get; set; }


        #endregion ConversionTable

        #region WeberAudiogram

        private Aud200_5.TWeberAudiogram weberAudiogram = new Aud200_5.TWeberAudiogram();

        public Aud200_5.TWeberAudiogram WeberAudiogram
        {
            get { return weberAudiogram; }

            set { weberAudiogram = value; }
        }

        public virtual bool ShouldSerializeWeberAudiogram()
        {
            // The Curve count is read through the property, so WeberAudiogram must not be null
            // when the object is serialized.
            return WeberAudiogram.Curve.Count > 0;
        }


        #endregion WeberAudiogram

        #region QuickSin

        private VarList<Aud200_7.QuickSin> quickSinList = new VarList<Aud200_7.QuickSin>();

        public VarList<Aud200_7.QuickSin> QuickSinList
        {
            get { return quickSinList; }

            set { quickSinList = value; }
        }

        public bool ShouldSerializeQuickSinList()
        {
            // Unlike the earlier list checks, this one tolerates a null list and simply leaves the
            // element out.
            return (quickSinList != null && quickSinList.Count != 0);
        }

        #endregion QuickSin

        #region 200_8 XML


        #region AudMethod

        private AudCommon.ToneAudiogramType audMethod;

        /// <summary>
        /// There is no ShouldSerialize method for this property. Omission relies on the value
        /// equalling Undefined.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(AudCommon.ToneAudiogramType.Undefined)]
        public AudCommon.ToneAudiogramType AudMethod
        {
            get { return audMethod; }

            set { audMethod = value; }
        }

        #endregion AudMethod

        #region Bekesy

        private Aud200_8.Bekesy bekesy = new Aud200_8.Bekesy();

        public Aud200_8.Bekesy Bekesy
        {
            get { return bekesy; }

            set { bekesy = value; }
        }


        public bool ShouldSerializeBekesy()
        {
            // Only the Curves count is checked, so a non-null Bekesy with no curves is not
            // written.
            return (bekesy != null && bekesy.Curves.Count != 0);
        }

        #endregion Bekesy

        #endregion 200_8 XML

        #region 200_9 XML

        #region Tinnitus

        private Aud200_9.Tinnitus tinnitus = new Aud200_9.Tinnitus();

        public Aud200_9.Tinnitus Tinnitus
        {
            get { return tinnitus; }

            set { tinnitus = value; }
        }

        public bool ShouldSerializeTinnitus()
        {
            // IsEmpty decides omission. A null Tinnitus is also left out instead of throwing.
            return (Tinnitus != null && !Tinnitus.IsEmpty());
        }

        #endregion Tinnitus

        #region PediatricResponse

        private Aud200_9.PediatricResponseData pediatricResponse = new Aud200_9.PediatricResponseData();

        public Aud200_9.PediatricResponseData PediatricResponse
        {
            get { return pediatricResponse; }

            set { pediatricResponse = value; }
        }

        public bool ShouldSerializePediatricResponse()
        {
            // Like Tinnitus, a null or empty pediatric response is skipped.
            return (PediatricResponse != null && !PediatricResponse.IsEmpty());
        }

        #endregion PediatricResponse

        #region Speech

        private VarList<Aud200_9.SpeechSentenceList> speechSentenceLists = new VarList<Aud200_9.SpeechSentenceList>();

        public VarList<Aud200_9.SpeechSentenceList> SpeechSentenceLists
        {
            get { return speechSentenceLists; }

            set { speechSentenceLists = value; }
        }

        public bool ShouldSerializeSpeechSentenceLists()
        {
            // These lists are also searched by GetSpeechSentenceList to find a WordListName for
            // each speech audiogram during Noah2Xml.
            return (speechSentenceLists != null && speechSentenceLists.Count != 0);
        }

        #endregion Speech

        #endregion 200_9 XML

        #region 200_10 XML

        /// <summary>
        /// Each entry joins a lip-read record with its list name. In the model, these are two
        /// separate lists linked by DateTime.
        /// </summary>
        private VarList<Aud200_10XML.LipReadExt> lipReadExtList = new VarList<Aud200_10XML.LipReadExt>();

        /// <summary>
        /// The XML names differ from the property name. The array element is LipReadList and each
        /// item is LipRead, and these names must stay the same for existing documents to read back.
        /// </summary>
        [XmlArray(ElementName = "LipReadList")]
        [XmlArrayItem(typeof(Aud200_10XML.LipReadExt), ElementName = "LipRead")]
        public VarList<Aud200_10XML.LipReadExt> LipReadExtList
        {
            get { return lipReadExtList; }

            set { lipReadExtList = value; }
        }

        public bool ShouldSerializeLipReadExtList()
        {
            return (lipReadExtList != null && lipReadExtList.Count != 0);
        }

        #endregion 200_10 XML

        #region Implicit operators

        /// <summary>
        /// Lets a model session be assigned directly to this type. A fresh XML object is always
        /// created and filled, so the source session is read and never replaced.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_11.TAudioSession audioSession)
        {
            TAudioSession result = new TAudioSession();

            Noah2Xml(audioSession, result);
            return result;
        }

        /// <summary>
        /// The threshold audiograms are converted first from four parallel model sources, then the
        /// rest through GetXmlAllButTHR, then the remaining single members.
        /// </summary>
        protected static void Noah2Xml(Aud200_11.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            TToneTHRAudiograms txmlThrAudiogram;
            // The model holds the threshold data in four parallel collections with one entry per
            // audiogram index. They are merged here into a single list of XML audiograms.
            GetXMLTHRAudiograms(audioSession.ToneTHRAudiogramAll,
                audioSession.ToneTHRAudiogramExtension,
                audioSession.SecondaryFrequencyCurves,
                audioSession.ToneTHRAmbientNoiseExtension,
                out txmlThrAudiogram);

            audioSessionXML.ToneTHRAudiogram = txmlThrAudiogram;

            GetXmlAllButTHR(audioSession, audioSessionXML);
            audioSessionXML.MLDAudiogram = audioSession.MLDAudiogram;
            audioSessionXML.EraConversionTable = audioSession.EraConversionTable;
            audioSessionXML.ERAConversionSelection = audioSession.ERAConversionSelection;
            audioSessionXML.ManualEntryType = audioSession.ManualEntryType;
            audioSessionXML.EraType = audioSession.EraType;

            audioSessionXML.WeberAudiogram = audioSession.WeberAudiogram;

            // These comments must be copied after GetXmlAllButTHR. That method replaces
            // _siSiAudiogram and _dLiAudiogram with newly constructed wrappers, and any comment
            // set earlier would be lost with the old objects.
            audioSessionXML._siSiAudiogram.CommentLeft = audioSession.SISICommentLeft;
            audioSessionXML._siSiAudiogram.CommentRight = audioSession.SISICommentRight;
            audioSessionXML._dLiAudiogram.CommentLeft = audioSession.DLICommentLeft;
            audioSessionXML._dLiAudiogram.CommentRight = audioSession.DLICommentRight;

            audioSessionXML.QuickSinList = audioSession.QuickSinList;

            audioSessionXML.AudMethod = audioSession.AudMethod;
            audioSessionXML.Bekesy = audioSession.Bekesy;

            audioSessionXML.Tinnitus = audioSession.Tinnitus;
            audioSessionXML.PediatricResponse = audioSession.PediatricResponse;
            audioSessionXML.SpeechSentenceLists = audioSession.SpeechSentenceLists;
            
            // Each lip-read record takes its name from the first LipReadListNames entry with an
            // equal DateTime. With no match, the name is an empty string. For example, records at
            // times T1 and T2 with a single name entry for T2 produce an unnamed T1 entry and a
            // named T2 entry. The search is linear per record.
            foreach (Aud200_8.LipRead lr in (VarList<Aud200_8.LipRead>)audioSession.LipReadList.Clone())
            {
                string newLipReadName = "";
                for (int i = 0; i < audioSession.LipReadListNames.Count; i++)
                {
                    Aud200_10.LipReadListName lrName = audioSession.LipReadListNames[i];
                    if (lr.DateTime.Equals(lrName.DateTime))
                    {
                        newLipReadName = lrName.ListName;
                        break;
                    }
                }
                audioSessionXML.lipReadExtList.Add(Aud200_10XML.LipReadExt.FromLipRead(lr, newLipReadName));
            }
        }


        /// <summary>
        /// For each index i, the public curve is merged with extension i's secondary curve and
        /// secondary-frequency curve i. Then each point gets its ambient-noise status, and the
        /// extended transducer types replace those in the measurement conditions. extension and
        /// secondaryFrequencyCurves may be null. ambientNoiseExtension is indexed without a check,
        /// so it must not be.
        /// </summary>
        internal static void GetXMLTHRAudiograms(IMaxList<Aud200.TToneTHRAudiogram> source, Aud200_2.TToneTHRAudiogramExtension27 extension,
            Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves, Aud200_11.TToneTHRAmbientNoiseExtension27 ambientNoiseExtension, out TToneTHRAudiograms result)
        {

            result = new TToneTHRAudiograms();
            int sourceLength = source.Count;

            for (int i = 0; i < sourceLength; i++)
            {
                // A null extension or secondary-curve collection passes null into the Aud200_4XML
                // merge, which then has no secondary data for this audiogram.
                Aud200_4XML.TToneTHRAudiogram xml4Audiogram = Aud200_4XML.TAudioSession.Merge(source[i], (extension != null ? extension[i].SecondaryCurve : null), (secondaryFrequencyCurves != null ? secondaryFrequencyCurves[i] : null));
                // The ambient-noise entry for this index may itself be null. The private Merge
                // below treats that as having no noise statuses.
                result[i] = Merge(xml4Audiogram, ambientNoiseExtension[i]);
                if (extension != null)
                {
                    // These writes happen after the merge and overwrite the transducer types it
                    // copied from the public measurement conditions. ExtractExtension is the
                    // reverse step, storing these two values from GetExtTransTypes.
                    result[i].MeasCond.TransType1 = extension[i].MeasCondExtension.TransTypeExtended1;
                    result[i].MeasCond.TransType2 = extension[i].MeasCondExtension.TransTypeExtended2;
                }

                // This runs after the extended types are set, so it always sees the final
                // transducer values, whether or not an extension was present.
                Aud200.TTransTypeHelper.EnsureStandardTransTypes(result[i].MeasCond);

            }

        }

        /// <summary>
        /// The Aud200_4XML point fields are copied into the newer point type, and each point gets
        /// the noise status at the same index. For example, an 8-point curve with a 5-entry noise
        /// curve gives points 0 to 4 their stored status, while points 5 to 7 keep TTonePoint's
        /// default.
        /// </summary>
        static private TToneTHRAudiogram Merge(Aud200_4XML.TToneTHRAudiogram xml4Audiogram, Aud200_11.TToneTHRAmbientNoiseExtension tToneTHRAmbientNoiseExtension)
        {
            TToneTHRAudiogram res = new TToneTHRAudiogram();

            res.MeasCond = xml4Audiogram.MeasCond;

            // A null extension counts as zero noise entries, so no point reads from it.
            var noOfAmbientNoiseExtension = tToneTHRAmbientNoiseExtension?.AmbientNoiseCurve.Count ?? 0;

            for (int i = 0; i < xml4Audiogram.Curve.Count; i++)
            {
                Aud200_4XML.TTonePoint p = xml4Audiogram.Curve[i];
                TTonePoint tp = new TTonePoint();

                if (i < noOfAmbientNoiseExtension)
                {
                    tp.AmbientNoiseStatus = tToneTHRAmbientNoiseExtension.AmbientNoiseCurve[i];
                }

                tp.Freq1 = p.Freq1;
                tp.Freq2 = p.Freq2;

                tp.Intensity1 = p.Intensity1;
                tp.Intensity2 = p.Intensity2;

                tp.IntensitySecondary = p.IntensitySecondary;
                tp.MaskingThreshold = p.MaskingThreshold;
                tp.SecondaryStatus = p.SecondaryStatus;
                tp.Status = p.Status;

                // Points are stored by index, so the result's curve has the same order and length
                // as the merged source curve.
                res.Curve[i] = tp;

            }
            return res;
        }


        /// <summary>
        /// This covers everything except threshold audiograms. Tone MCL and UCL are copied slot by
        /// slot, DLI and SiSi are wrapped in new XML objects, and each speech list comes from its
        /// own builder. Stenger values are copied into the Value of the existing XML wrappers.
        /// </summary>
        internal static void GetXmlAllButTHR(Aud200_11.TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            for (int i = 0; i < audioSession.ToneMCLAudiogramAll.Count; i++)
            {
                // The XML list is written by index. Its indexer must accept index positions up to
                // the model list's count.
                audioSessionXML.ToneMCLAudiogram[i] = audioSession.ToneMCLAudiogramAll[i];
            }

            for (int i = 0; i < audioSession.ToneUCLAudiogramAll.Count; i++)
            {
                audioSessionXML.ToneUCLAudiogram[i] = audioSession.ToneUCLAudiogramAll[i];
            }

            audioSessionXML.ABLBAudiogram = audioSession.ABLBAudiogram;

            audioSessionXML.StengerAudiogram = audioSession.StengerAudiogram;

            // A new wrapper is built here, which is why Noah2Xml copies the DLI comments only
            // after this method returns.
            audioSessionXML.DLIAudiogram = new Aud200_6XML.TDLIAudiogram2(audioSession.DLIAudiogram);

            audioSessionXML.DLFAudiogram = audioSession.DLFAudiogram;
            audioSessionXML.SiSiAudiogram = new Aud200_6XML.TSiSiAudiogram2(audioSession.SiSiAudiogram);
            audioSessionXML.DecayAudiogram = audioSession.DecayAudiogram;

            audioSessionXML.SpeechDLAudiogram = GetXMLSpeechDLAudiograms(audioSession);
            audioSessionXML.SpeechSRTAudiogram = GetXMLSpeechSRTAudiograms(audioSession);
            audioSessionXML.SpeechMCLAudiogram = GetXMLSpeechMCLAudiograms(audioSession);
            audioSessionXML.SpeechUCLAudiogram = GetXMLSpeechUCLAudiograms(audioSession);

            audioSessionXML.ToneNotes = audioSession.ToneNotes;
            audioSessionXML.SpeechNotes = audioSession.SpeechNotes;

            audioSessionXML.ToneAvgCalcValues = audioSession.ToneAvgCalcValues;

            audioSessionXML.DateOfEvaluation = audioSession.DateOfEvaluation;
            audioSessionXML.SimpleWeber = audioSession.SimpleWeber;
            // Only the number goes into the wrapper. Its Standard field keeps whatever it already
            // held.
            audioSessionXML.StengerTone.Value = audioSession.StengerTone;
            audioSessionXML.StengerSpeech.Value = audioSession.StengerSpeech;
            audioSessionXML.Rinne = audioSession.Rinne;
            audioSessionXML.Reliability = audioSession.Reliability;
            audioSessionXML.ToneDecay = audioSession.ToneDecay;
            audioSessionXML.AudiometricProperty = audioSession.AudiometricProperty;

        }

        /// <summary>
        /// There are two passes. First, each fixed-slot DL audiogram i gets Description, SNR and
        /// Index from WrsExtensionAll[i], point statuses from SpeechDLAudiogramStatus[i], and noise
        /// statuses from the extension whose ReferenceIndex is i. Second, the generic DL audiograms
        /// are appended, with their noise extension matched by MeasCond.Index. Fixed items always
        /// come before generic ones in the result.
        /// </summary>
        internal static VarList<TSpeechAudiogram> GetXMLSpeechDLAudiograms(Aud200_11.TAudioSession audioSession)
        {
            VarList<TSpeechAudiogram> result = new VarList<TSpeechAudiogram>();

            for (int i = 0; i < audioSession.SpeechDLAudiogramAll.Count; i++)
            {
                var speechAudiogram200_9 = new TSpeechAudiogram();
                speechAudiogram200_9.MeasCond = BriteMex.Data.Audiogram.Aud200_9.TSpeechMeasCond.FromTMeasCond(audioSession.SpeechDLAudiogramAll[i].MeasCond);

                // WrsExtensionAll must have at least as many entries as SpeechDLAudiogramAll,
                // because it is indexed with the same i.
                speechAudiogram200_9.MeasCond.Description = audioSession.WrsExtensionAll[i].CommonDescr;
                speechAudiogram200_9.MeasCond.SNR = audioSession.WrsExtensionAll[i].SNR;
                speechAudiogram200_9.MeasCond.Index = audioSession.WrsExtensionAll[i].Index;
                // The measurement type is set here, before the sentence-list lookup below, because
                // that lookup matches on it.
                speechAudiogram200_9.MeasCond.SpeechMeasurementType = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.DiscriminationLoss;

                // GetNOAHAllButTHR stores fixed-slot DL noise extensions with ReferenceIndex equal
                // to the slot position, so matching on i pairs each audiogram with its own
                // statuses. When nothing matches, a new, empty extension is used.
                var noiseExtension = audioSession.SpeechAmbientNoiseExtensions.FirstOrDefault(
                    delegate (Aud200_11.TSpeechAmbientNoiseExtension d)
                    {
                        return d.ReferenceType == AudCommon.SpeechMeasurementType.DiscriminationLoss && d.ReferenceIndex == i;
                    }
                )
                ??
                new Aud200_11.TSpeechAmbientNoiseExtension();

                for (int j = 0; j < audioSession.SpeechDLAudiogramAll[i].Curve.Count; j++)
                {
                    // The status table is indexed [audiogram][point], in parallel with the curve.
                    // The noise curve is read at the same point index j.
                    speechAudiogram200_9.Curve.Add(new TSpeechStatusPoint(audioSession.SpeechDLAudiogramAll[i].Curve[j], (AudCommon.TPointStatus)audioSession.SpeechDLAudiogramStatus[i][j], noiseExtension.AmbientNoiseCurve[j]));
                }

                int descrIndex = i;
                // FirstOrDefault returns null when no data extension has this type and slot index,
                // and that null is passed on to ApplySpeechExtension.
                Aud200_9XML.TAudioSession.ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        delegate (Aud200_9.SpeechDataExtension d)
                        {
                            return d.ReferenceType == AudCommon.SpeechMeasurementType.DiscriminationLoss && d.ReferenceIndex == descrIndex;
                        }
                    ),
                    speechAudiogram200_9.MeasCond);

                // The lookup matches on SignalOutput1, Index, Condition1 and
                // SpeechMeasurementType. It therefore has to run after Index and the measurement
                // type are set above, and after ApplySpeechExtension has had its chance to change
                // the conditions.
                var speechSentenceList = GetSpeechSentenceList(audioSession, speechAudiogram200_9.MeasCond);
                if (speechSentenceList != null)
                {
                    speechAudiogram200_9.MeasCond.WordListName = speechSentenceList.WordListName;
                }

                result.Add(speechAudiogram200_9);
            }

            // Generic audiograms of other types are skipped here and are picked up by the SRT, MCL
            // or UCL builders.
            foreach (BriteMex.Data.Audiogram.Aud200_9.TSpeechAudiogram speechAudiogram200_9 in audioSession.GenericSpeechAudiograms)
            {
                if (speechAudiogram200_9.MeasCond.SpeechMeasurementType == AudCommon.SpeechMeasurementType.DiscriminationLoss)
                {
                    Aud200_11.TSpeechAmbientNoiseExtension noiseExtension = audioSession.SpeechAmbientNoiseExtensions.FirstOrDefault(
                        delegate (Aud200_11.TSpeechAmbientNoiseExtension d)
                        {
                            // Overflow items get a noise extension whose ReferenceIndex is their
                            // own MeasCond.Index (see ExtractSpeechAudiogramAndAmbientNoise). That
                            // is why this match uses Index instead of a list position.
                            return d.ReferenceType == AudCommon.SpeechMeasurementType.DiscriminationLoss && d.ReferenceIndex == speechAudiogram200_9.MeasCond.Index;
                        }
                    );
                    if (noiseExtension == null)
                    {
                        noiseExtension = new Aud200_11.TSpeechAmbientNoiseExtension();
                    }

                    // A new XML audiogram is built so that the noise statuses can be attached. The
                    // generic list entry itself is not replaced.
                    var speechAudiogramXXX = AddAmbientNoiseStatus(speechAudiogram200_9, noiseExtension);

                    var speechSentenceList = GetSpeechSentenceList(audioSession, speechAudiogramXXX.MeasCond);
                    if (speechSentenceList != null)
                    {
                        speechAudiogramXXX.MeasCond.WordListName = speechSentenceList.WordListName;
                    }

                    result.Add(speechAudiogramXXX);
                }
            }

            return result;

        }

        /// <summary>
        /// This mirrors the DL builder, with one extra step: each fixed-slot audiogram is
        /// classified as speech reception or speech detection threshold before its extensions are
        /// matched.
        /// </summary>
        internal static VarList<TSpeechAudiogram> GetXMLSpeechSRTAudiograms(Aud200_11.TAudioSession audioSession)
        {
            VarList<TSpeechAudiogram> result = new VarList<TSpeechAudiogram>();

            for (int i = 0; i < audioSession.SpeechSRTAudiogramAll.Count; i++)
            {
                TSpeechAudiogram speechAudiogram200_9 = new TSpeechAudiogram();
                speechAudiogram200_9.MeasCond = BriteMex.Data.Audiogram.Aud200_9.TSpeechMeasCond.FromTMeasCond(audioSession.SpeechSRTAudiogramAll[i].MeasCond);

                AudCommon.SpeechMeasurementType speechMeasurementType;

                // Detection is chosen when the threshold type says so. Reception is chosen when
                // the type is SRT or the curve has points. Otherwise detection is the fallback.
                // For example, a neither-type audiogram with 3 curve points becomes a reception
                // threshold, and with 0 points it becomes a detection threshold.
                if (speechAudiogram200_9.MeasCond.SpeechThresType == AudCommon.TSpeechThresholdType.SpeechDetectionThreshold)
                {
                    speechMeasurementType = AudCommon.SpeechMeasurementType.SpeechDetectionThreshold;
                }
                else if (speechAudiogram200_9.MeasCond.SpeechThresType == AudCommon.TSpeechThresholdType.SRT || audioSession.SpeechSRTAudiogramAll[i].Curve.Count > 0)
                {
                    speechMeasurementType = AudCommon.SpeechMeasurementType.SpeechReceptionThreshold;
                }
                else
                {
                    speechMeasurementType = AudCommon.SpeechMeasurementType.SpeechDetectionThreshold;
                }

                speechAudiogram200_9.MeasCond.SpeechMeasurementType = speechMeasurementType;

                var noiseExtension = audioSession.SpeechAmbientNoiseExtensions.FirstOrDefault(
                    delegate (Aud200_11.TSpeechAmbientNoiseExtension d)
                    {
                        // Either threshold type is accepted, because the stored reference type
                        // need not match the classification above. GetNOAHAllButTHR tags every
                        // fixed SRT-list slot as SpeechReceptionThreshold.
                        return (d.ReferenceType == AudCommon.SpeechMeasurementType.SpeechReceptionThreshold || d.ReferenceType == AudCommon.SpeechMeasurementType.SpeechDetectionThreshold) && d.ReferenceIndex == i;
                    }
                )
                ??
                new Aud200_11.TSpeechAmbientNoiseExtension();

                for (int j = 0; j < audioSession.SpeechSRTAudiogramAll[i].Curve.Count; j++)
                {
                    speechAudiogram200_9.Curve.Add(new TSpeechStatusPoint(audioSession.SpeechSRTAudiogramAll[i].Curve[j], (AudCommon.TPointStatus)audioSession.SpeechSRTAudiogramStatus[i][j], noiseExtension.AmbientNoiseCurve[j]));
                }

                int descrIndex = i;
                Aud200_9XML.TAudioSession.ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        delegate (Aud200_9.SpeechDataExtension d)
                        {
                            // Only SpeechReceptionThreshold is matched here. GetNOAHAllButTHR
                            // writes that reference type for every fixed slot of this list,
                            // detection-threshold items included.
                            return d.ReferenceType == AudCommon.SpeechMeasurementType.SpeechReceptionThreshold && d.ReferenceIndex == descrIndex;
                        }
                    ),
                    speechAudiogram200_9.MeasCond);

                var speechSentenceList = GetSpeechSentenceList(audioSession, speechAudiogram200_9.MeasCond);
                if (speechSentenceList != null)
                {
                    speechAudiogram200_9.MeasCond.WordListName = speechSentenceList.WordListName;
                }

                result.Add(speechAudiogram200_9);
            }

            // Generic items of both threshold types are appended after the fixed ones. Each is
            // given noise statuses and a word-list name when a sentence list matches.
            foreach (BriteMex.Data.Audiogram.Aud200_9.TSpeechAudiogram speechAudiogram200_9 in audioSession.GenericSpeechAudiograms)
            {
                if (speechAudiogram200_9.MeasCond.SpeechMeasurementType == AudCommon.SpeechMeasurementType.SpeechReceptionThreshold
                    || speechAudiogram200_9.MeasCond.SpeechMeasurementType == AudCommon.SpeechMeasurementType.SpeechDetectionThreshold
                )
                {
                    var noiseExtension = GetNoiseExtension(audioSession, speechAudiogram200_9);

                    var speechAudiogramXXX = AddAmbientNoiseStatus(speechAudiogram200_9, noiseExtension);

                    var speechSentenceList = GetSpeechSentenceList(audioSession, speechAudiogramXXX.MeasCond);
                    if (speechSentenceList != null)
                    {
                        speechAudiogramXXX.MeasCond.WordListName = speechSentenceList.WordListName;
                    }

                    result.Add(speechAudiogramXXX);
                }
            }

            return result;

        }

        /// <summary>
        /// Finds the noise extension for a generic threshold audiogram by its MeasCond.Index,
        /// accepting either threshold reference type. The first match wins, and a new, empty
        /// extension is returned when none is found.
        /// </summary>
        private static Aud200_11.TSpeechAmbientNoiseExtension GetNoiseExtension(Aud200_11.TAudioSession audioSession, Aud200_9.TSpeechAudiogram speechAudiogram200_9)
        {
            var match = audioSession.SpeechAmbientNoiseExtensions.FirstOrDefault(
                delegate (Aud200_11.TSpeechAmbientNoiseExtension noiseExtension)
                {
                    return (noiseExtension.ReferenceType == AudCommon.SpeechMeasurementType.SpeechReceptionThreshold
                        ||
                        noiseExtension.ReferenceType == AudCommon.SpeechMeasurementType.SpeechDetectionThreshold)
                        && noiseExtension.ReferenceIndex == speechAudiogram200_9.MeasCond.Index;
                }
            );

            if (match != null)
            {
                return match;
            }

            return new Aud200_11.TSpeechAmbientNoiseExtension();
        }

        /// <summary>
        /// Builds an XML speech audiogram with the source's measurement conditions and points,
        /// adding the noise status at each point's index. The noise curve is read for every source
        /// point, including indexes beyond any stored status.
        /// </summary>
        private static TSpeechAudiogram AddAmbientNoiseStatus(Aud200_9.TSpeechAudiogram speechAudiogram200_9, Aud200_11.TSpeechAmbientNoiseExtension ambientNoiseExtension)
        {
            var r = new TSpeechAudiogram();
            r.MeasCond = speechAudiogram200_9.MeasCond;

            int len = speechAudiogram200_9.Curve.Count;
            for (int i = 0; i < len; i++)
            {
                var a = speechAudiogram200_9.Curve[i];

                r.Curve.Add(new TSpeechStatusPoint()
                {
                    Intensity1 = a.Intensity1,
                    Intensity2 = a.Intensity2,
                    ScorePct = a.ScorePct,
                    Status = a.Status,
                    Words = a.Words,
                    AmbientNoiseStatus = ambientNoiseExtension.AmbientNoiseCurve[i]
                });

            }
            return r;
        }

        /// <summary>
        /// Returns the first sentence list whose output, index, condition and measurement type all
        /// equal those in measCond, or null if none does. Callers check for null and copy only the
        /// WordListName.
        /// </summary>
        private static BriteMex.Data.Audiogram.Aud200_9.SpeechSentenceList GetSpeechSentenceList(Aud200_9.TAudioSession audioSession, BriteMex.Data.Audiogram.Aud200_9.TSpeechMeasCond measCond)
        {
            return audioSession.SpeechSentenceLists.FirstOrDefault(
                delegate (BriteMex.Data.Audiogram.Aud200_9.SpeechSentenceList x)
                {
                    return x.SignalOutput1 == measCond.SignalOutput1 && x.Index == measCond.Index && x.Condition1 == measCond.Condition1 && x.SpeechMeasurementType == measCond.SpeechMeasurementType;
                }
            );
        }

        /// <summary>
        /// Fixed MCL slots are converted with their point statuses and any matching data extension,
        /// and typed as MCL. Generic MCL items are then appended as the same objects, not as
        /// copies. No ambient-noise data exists for MCL.
        /// </summary>
        internal static VarList<Aud200_9.TSpeechAudiogram> GetXMLSpeechMCLAudiograms(Aud200_9.TAudioSession audioSession)
        {
            VarList<Aud200_9.TSpeechAudiogram> result = new VarList<Aud200_9.TSpeechAudiogram>();

            for (int i = 0; i < audioSession.SpeechMCLAudiogram.Count; i++)
            {
                Aud200_9.TSpeechAudiogram r = new Aud200_9.TSpeechAudiogram();

                r.MeasCond = Aud200_9.TSpeechMeasCond.FromTMeasCond(audioSession.SpeechMCLAudiogram[i].MeasCond);

                // The type is forced to MCL before the sentence-list lookup, which matches on it.
                r.MeasCond.SpeechMeasurementType = AudCommon.SpeechMeasurementType.MCL;

                for (int j = 0; j < audioSession.SpeechMCLAudiogram[i].Curve.Count; j++)
                {
                    r.Curve.Add(new Aud200_4XML.TSpeechStatusPoint(audioSession.SpeechMCLAudiogram[i].Curve[j], (AudCommon.TPointStatus)audioSession.SpeechMCLAudiogramStatus[i][j]));
                }

                int descrIndex = i;
                Aud200_9XML.TAudioSession.ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        delegate (Aud200_9.SpeechDataExtension d)
                        {
                            return d.ReferenceType == AudCommon.SpeechMeasurementType.MCL && d.ReferenceIndex == descrIndex;
                        }
                    ),
                    r.MeasCond);

                var speechSentenceList = GetSpeechSentenceList(audioSession, r.MeasCond);
                if (speechSentenceList != null)
                {
                    r.MeasCond.WordListName = speechSentenceList.WordListName;
                }

                result.Add(r);

            }

            foreach (Aud200_9.TSpeechAudiogram speechAudiogram200_9 in audioSession.GenericSpeechAudiograms)
            {
                if (speechAudiogram200_9.MeasCond.SpeechMeasurementType == AudCommon.SpeechMeasurementType.MCL)
                {
                    // This item is added without the WordListName lookup that the fixed slots get
                    // above.
                    result.Add(speechAudiogram200_9);
                }
            }

            return result;
        }

        /// <summary>
        /// Built the same way as the MCL list, with the type forced to UCL and generic UCL items
        /// appended unchanged.
        /// </summary>
        internal static VarList<Aud200_9.TSpeechAudiogram> GetXMLSpeechUCLAudiograms(Aud200_9.TAudioSession audioSession)
        {
            VarList<Aud200_9.TSpeechAudiogram> result = new VarList<Aud200_9.TSpeechAudiogram>();

            for (int i = 0; i < audioSession.SpeechUCLAudiogram.Count; i++)
            {
                Aud200_9.TSpeechAudiogram speechAudiogram200_9 = new Aud200_9.TSpeechAudiogram();

                speechAudiogram200_9.MeasCond = Aud200_9.TSpeechMeasCond.FromTMeasCond(audioSession.SpeechUCLAudiogram[i].MeasCond);
                speechAudiogram200_9.MeasCond.SpeechMeasurementType = AudCommon.SpeechMeasurementType.UCL;

                for (int j = 0; j < audioSession.SpeechUCLAudiogram[i].Curve.Count; j++)
                {
                    speechAudiogram200_9.Curve.Add(new Aud200_4XML.TSpeechStatusPoint(audioSession.SpeechUCLAudiogram[i].Curve[j], (AudCommon.TPointStatus)audioSession.SpeechUCLAudiogramStatus[i][j]));
                }

                int descrIndex = i;
                Aud200_9XML.TAudioSession.ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        delegate (Aud200_9.SpeechDataExtension d)
                        {
                            return d.ReferenceType == AudCommon.SpeechMeasurementType.UCL && d.ReferenceIndex == descrIndex;
                        }
                    ),
                    speechAudiogram200_9.MeasCond);

                var speechSentenceList = GetSpeechSentenceList(audioSession, speechAudiogram200_9.MeasCond);
                if (speechSentenceList != null)
                {
                    speechAudiogram200_9.MeasCond.WordListName = speechSentenceList.WordListName;
                }

                result.Add(speechAudiogram200_9);
            }

            foreach (BriteMex.Data.Audiogram.Aud200_9.TSpeechAudiogram speechAudiogram200_9 in audioSession.GenericSpeechAudiograms)
            {
                if (speechAudiogram200_9.MeasCond.SpeechMeasurementType == AudCommon.SpeechMeasurementType.UCL)
                {
                    result.Add(speechAudiogram200_9);
                }

            }

            return result;

        }

        /// <summary>
        /// Converts the XML form back into a new model session, so the model can be assigned
        /// directly from a deserialized object.
        /// </summary>
        public static implicit operator Aud200_11.TAudioSession(TAudioSession audioSessionXML)
        {
            Aud200_11.TAudioSession result = new Aud200_11.TAudioSession();
            Xml2Noah(audioSessionXML, result);
            return result;
        }

        /// <summary>
        /// The threshold audiograms are split first, then the rest goes through GetNOAHAllButTHR,
        /// then the remaining single members are copied. GetNOAHAllButTHR modifies some of the XML
        /// object's speech audiograms in place.
        /// </summary>
        protected static void Xml2Noah(TAudioSession audioSessionXML, Aud200_11.TAudioSession audioSession200_11)
        {

            Aud200.TToneTHRAudiogram18 publicData;
            Aud200_2.TToneTHRAudiogram9 extraAudiograms;
            Aud200_2.TToneTHRAudiogramExtension27 thrExtensions;
            Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves;
            Aud200_11.TToneTHRAmbientNoiseExtension27 ambientNoiseExtensions;

            // One XML list becomes five parallel model collections, all indexed by the same
            // audiogram position.
            GetNOAHTHRAudiograms(audioSessionXML.ToneTHRAudiogram,
                out publicData, out extraAudiograms, out thrExtensions, out secondaryFrequencyCurves, out ambientNoiseExtensions);

            audioSession200_11.ToneTHRAudiogram = publicData;
            audioSession200_11.ExtraToneThrAudiogram = extraAudiograms;
            audioSession200_11.ToneTHRAudiogramExtension = thrExtensions;
            audioSession200_11.SecondaryFrequencyCurves = secondaryFrequencyCurves;
            audioSession200_11.ToneTHRAmbientNoiseExtension = ambientNoiseExtensions;

            GetNOAHAllButTHR(audioSessionXML, audioSession200_11);
            audioSession200_11.MLDAudiogram = audioSessionXML.MLDAudiogram;
            audioSession200_11.EraConversionTable = audioSessionXML.EraConversionTable;
            audioSession200_11.ERAConversionSelection = audioSessionXML.ERAConversionSelection;
            audioSession200_11.ManualEntryType = audioSessionXML.ManualEntryType;
            audioSession200_11.EraType = audioSessionXML.EraType;

            audioSession200_11.WeberAudiogram = audioSessionXML.WeberAudiogram;

            // The comments come from the XML wrappers, which hold them next to the audiograms. The
            // model keeps them as separate string properties.
            audioSession200_11.SISICommentLeft = audioSessionXML._siSiAudiogram.CommentLeft;
            audioSession200_11.SISICommentRight = audioSessionXML._siSiAudiogram.CommentRight;
            audioSession200_11.DLICommentLeft = audioSessionXML._dLiAudiogram.CommentLeft;
            audioSession200_11.DLICommentRight = audioSessionXML._dLiAudiogram.CommentRight;

            audioSession200_11.QuickSinList = audioSessionXML.QuickSinList;

            audioSession200_11.AudMethod = audioSessionXML.AudMethod;
            audioSession200_11.Bekesy = audioSessionXML.Bekesy;

            audioSession200_11.Tinnitus = audioSessionXML.Tinnitus;
            audioSession200_11.PediatricResponse = audioSessionXML.PediatricResponse;
            audioSession200_11.SpeechSentenceLists = audioSessionXML.SpeechSentenceLists;

            // Each entry is split into a lip-read record and a name record with the same DateTime,
            // so Noah2Xml can join them again. A name record is added even when ListName is empty.
            foreach (Aud200_10XML.LipReadExt lr in audioSessionXML.LipReadExtList)
            {
                audioSession200_11.LipReadList.Add(lr.ToLipRead());
                audioSession200_11.LipReadListNames.Add(new Aud200_10.LipReadListName() { DateTime = lr.DateTime, ListName = lr.ListName });
            }
        }


        /// <summary>
        /// When the source is empty, all five outputs are new and empty. Otherwise the first
        /// NoOfPublics audiograms go to publicData and the rest go to extraAudiograms, starting at
        /// index 0. For example, if NoOfPublics gave 4 and there were 6 audiograms, items 4 and 5
        /// would go to extra slots 0 and 1. Extensions, secondary curves and noise statuses are
        /// produced for every index, across both groups.
        /// </summary>
        internal static void GetNOAHTHRAudiograms(TToneTHRAudiograms source,
            out Aud200.TToneTHRAudiogram18 publicData, out Aud200_2.TToneTHRAudiogram9 extraAudiograms,
            out Aud200_2.TToneTHRAudiogramExtension27 thrExtensions, out Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves,
            out Aud200_11.TToneTHRAmbientNoiseExtension27 ambientNoiseExtensions)
        {
            publicData = new Aud200.TToneTHRAudiogram18();
            extraAudiograms = new Aud200_2.TToneTHRAudiogram9();
            thrExtensions = new Aud200_2.TToneTHRAudiogramExtension27();
            secondaryFrequencyCurves = new Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurves();
            ambientNoiseExtensions = new Aud200_11.TToneTHRAmbientNoiseExtension27();
            
            int len = source.Count;
            if (len <= 0)
            {
                return;
            }

            // The split point depends on the runtime type of the first audiogram, not on the
            // declared list type.
            int noPublics = Aud200_2.Constants.NoOfPublics(source[0].GetType());

            {
                int lenPub = Math.Min(len, noPublics);
                for (int i = 0; i < lenPub; i++)
                {
                    publicData[i] = ExtractPublic(source[i]);
                }
            }
            {
                int lenExtra = len - noPublics;//this will be negative if there are no extra.
                for (int i = 0; i < lenExtra; i++)
                {
                    extraAudiograms[i] = ExtractPublic(source[i + noPublics]);
                }
            }

            // These collections are indexed over the whole source list, not separately for the
            // public and extra parts. This matches how GetXMLTHRAudiograms indexes them with a
            // single i.
            for (int i = 0; i < len; i++)
            {
                thrExtensions[i] = ExtractExtension(source[i], out Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve tToneTHRAudiogramSecondaryFrequencyCurve);
                secondaryFrequencyCurves[i] = tToneTHRAudiogramSecondaryFrequencyCurve;
            }

            for (int i = 0; i < len; i++)
            {
                ambientNoiseExtensions[i] = ExtractAmbientNoiseExtension(source[i]);
            }
        }

        /// <summary>
        /// Copies each point's ambient-noise status to the same index, so the extension's curve has
        /// one entry per curve point.
        /// </summary>
        internal static Aud200_11.TToneTHRAmbientNoiseExtension ExtractAmbientNoiseExtension(TToneTHRAudiogram tToneTHRAudiogram)
        {
            var r = new Aud200_11.TToneTHRAmbientNoiseExtension();

            int len = tToneTHRAudiogram.Curve.Count;
            for (int i = 0; i < len; i++)
            {
                Aud200_11.TAmbientNoiseStatus p = tToneTHRAudiogram.Curve[i].AmbientNoiseStatus;
                r.AmbientNoiseCurve[i] = p;
            }

            return r;
        }

        /// <summary>
        /// The speech version of the step above, used by GetNOAHAllButTHR for the fixed DL and SRT
        /// slots.
        /// </summary>
        internal static Aud200_11.TSpeechAmbientNoiseExtension ExtractAmbientNoiseExtension(TSpeechAudiogram tSpeechAudiogram)
        {
            var r = new Aud200_11.TSpeechAmbientNoiseExtension();

            int len = tSpeechAudiogram.Curve.Count;
            for (int i = 0; i < len; i++)
            {
                Aud200_11.TAmbientNoiseStatus p = tSpeechAudiogram.Curve[i].AmbientNoiseStatus;
                r.AmbientNoiseCurve[i] = p;
            }

            return r;
        }


        /// <summary>
        /// Only public points whose Intensity1 is not -32767 and that pass IsValid are kept. The
        /// public curve can therefore be shorter than the XML curve. For example, 5 points with the
        /// second one rejected give a 4-point curve, and the later points move up one position.
        /// </summary>
        internal static Aud200.TToneTHRAudiogram ExtractPublic(TToneTHRAudiogram tToneTHRAudiogram)
        {
            Aud200.TToneTHRAudiogram publicTHRAudiogram = new Aud200.TToneTHRAudiogram();

            publicTHRAudiogram.MeasCond = tToneTHRAudiogram.MeasCond;

            int len = tToneTHRAudiogram.Curve.Count;
            for (int i = 0; i < len; i++)
            {
                TTonePoint tp = tToneTHRAudiogram.Curve[i];

                AudCommon.TTonePoint p = tp.PublicPoint;
                // Points are appended, not assigned by index, so a dropped point leaves no gap.
                if (p.Intensity1 != -32767 && p.IsValid())
                {
                    publicTHRAudiogram.Curve.Add(p);
                }
            }

            return publicTHRAudiogram;
        }

        /// <summary>
        /// A point's secondary data is added only when it passes its own IsValid. Each kept
        /// secondary point is paired with the Freq1 of the point it came from, so the two
        /// collections stay the same length and in the same order.
        /// </summary>
        internal static Aud200_2.TToneTHRAudiogramExtension ExtractExtension(TToneTHRAudiogram tToneTHRAudiogram, out Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencies)
        {
            Aud200_2.TToneTHRAudiogramExtension extension = new Aud200_2.TToneTHRAudiogramExtension();
            secondaryFrequencies = new Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve();

            {
                int curveLen = tToneTHRAudiogram.Curve.Count;
                for (int i = 0; i < curveLen; i++)
                {
                    Aud200_2.TToneSecondaryPoint p = tToneTHRAudiogram.Curve[i].SecondaryPoint;
                    if (p.IsValid())
                    {
                        extension.SecondaryCurve.Add(p);
                        secondaryFrequencies.Add(new Aud200_3.SecondaryFrequency(tToneTHRAudiogram.Curve[i].Freq1));
                    }
                }
            }
            // This is the reverse of the override in GetXMLTHRAudiograms: the extended transducer
            // types are derived from the measurement conditions and kept in the extension.
            System.Tuple<AudCommon.TTransType, AudCommon.TTransType> extTransTypes = Aud200.TTransTypeHelper.GetExtTransTypes(tToneTHRAudiogram.MeasCond);
            extension.MeasCondExtension.TransTypeExtended1 = extTransTypes.Item1;
            extension.MeasCondExtension.TransTypeExtended2 = extTransTypes.Item2;

            return extension;
        }

        /// <summary>
        /// The speech lists are split by position into capped fixed slots (36 DL, 18 SRT, 9 MCL, 9
        /// UCL) and a single generic list for everything past the caps. The fixed slots get data
        /// extensions, plus noise extensions for DL and SRT, keyed by their slot position. Overflow
        /// items keep their own data and are keyed by MeasCond.Index instead.
        /// </summary>
        internal static void GetNOAHAllButTHR(TAudioSession audioSessionXML, Aud200_11.TAudioSession audioSession200_11)
        {
            // Tone
            Aud200_4XML.TAudioSession.GetNOAHAudiograms<Aud200.TToneMCLAudiogram6, Aud200_2.TToneMCLAudiogram3>(audioSessionXML.ToneMCLAudiogram,
                out Aud200.TToneMCLAudiogram6 toneMclAudiogram, out Aud200_2.TToneMCLAudiogram3 extraToneMclAudiogram);
            // Tone MCL and UCL are split into fixed and extra collections by the shared
            // Aud200_4XML helper.
            audioSession200_11.ToneMCLAudiogram = toneMclAudiogram;
            audioSession200_11.ExtraToneMclAudiogram = extraToneMclAudiogram;

            Aud200_4XML.TAudioSession.GetNOAHAudiograms<Aud200.TToneUCLAudiogram6, Aud200_2.TToneUCLAudiogram3>(audioSessionXML.ToneUCLAudiogram,
                out Aud200.TToneUCLAudiogram6 toneUclAudiogram, out Aud200_2.TToneUCLAudiogram3 extraToneUclAudiogram);
            audioSession200_11.ToneUCLAudiogram = toneUclAudiogram;
            audioSession200_11.ExtraToneUclAudiogram = extraToneUclAudiogram;

            audioSession200_11.ABLBAudiogram = audioSessionXML.ABLBAudiogram;

            // Other
            audioSession200_11.StengerAudiogram = audioSessionXML.StengerAudiogram;

            // Explicit conversions turn the XML wrappers back into model audiograms. The comments
            // are copied separately in Xml2Noah.
            audioSession200_11.DLIAudiogram = (Aud200.TDLIAudiogram2)audioSessionXML.DLIAudiogram;
            audioSession200_11.DLFAudiogram = audioSessionXML.DLFAudiogram;
            audioSession200_11.SiSiAudiogram = (Aud200.TSiSiAudiogram2)audioSessionXML.SiSiAudiogram;
            audioSession200_11.DecayAudiogram = audioSessionXML.DecayAudiogram;

            // Speech
            var speechDLAudiogram200_9 = new VarList<Aud200_9.TSpeechAudiogram>();
            // Data extensions for every fixed speech slot, of any type, are collected here.
            // ReferenceType and ReferenceIndex let the XML builders find each one again.
            var speechDataExtensions = new VarList<Aud200_9.SpeechDataExtension>();
            var speechAmbientNoiseExtensions = new VarList<Aud200_11.TSpeechAmbientNoiseExtension>();

            // speechDLAudiogram200_9, declared just above, collects overflow from all four speech
            // lists, not only DL. It ends up as GenericSpeechAudiograms.
            var speechDLAudiogram = new List<Aud200_4XML.TSpeechDLAudiogram>();

            int speechDLHitCount = 0;
            foreach (BriteMex.Data.Audiogram.Aud200_11XML.TSpeechAudiogram xmlSpeechAudiogram in audioSessionXML.SpeechDLAudiogram)
            {
                // Fixed DL slots are filled in list order until 36 are taken. ReferenceIndex is
                // the slot position, which GetXMLSpeechDLAudiograms matches against its loop
                // index.
                if (speechDLAudiogram.Count < 36)
                {
                    var speechDataExtension = new Aud200_9.SpeechDataExtension()
                    {
                        Index = xmlSpeechAudiogram.MeasCond.Index,
                        SNR = xmlSpeechAudiogram.MeasCond.SNR,
                        Description = xmlSpeechAudiogram.MeasCond.Description,
                        SignalType1Ext = xmlSpeechAudiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = xmlSpeechAudiogram.MeasCond.SignalType2Ext,
                        ReferenceIndex = speechDLHitCount,
                        ReferenceType = AudCommon.SpeechMeasurementType.DiscriminationLoss

                    };

                    speechDataExtensions.Add(speechDataExtension);


                    // The noise statuses come off the XML points here, because the fixed-slot DL
                    // conversion below carries no ambient-noise data.
                    var ambientNoiseExtension = ExtractAmbientNoiseExtension(xmlSpeechAudiogram);
                    ambientNoiseExtension.ReferenceIndex = speechDLHitCount;
                    ambientNoiseExtension.ReferenceType = AudCommon.SpeechMeasurementType.DiscriminationLoss;
                    speechAmbientNoiseExtensions.Add(ambientNoiseExtension);

                    // These writes change the caller's XML audiogram in place. After this point,
                    // the original Description, Index and SNR exist only in the data extension
                    // built above.
                    xmlSpeechAudiogram.MeasCond.Description = "";
                    xmlSpeechAudiogram.MeasCond.Index = -32767;
                    xmlSpeechAudiogram.MeasCond.SNR = -32767;

                    speechDLAudiogram.Add(xmlSpeechAudiogram.ToTSpeechDLAudiogram());

                    speechDLHitCount++;

                }
                else
                {
                    Aud200_9.TSpeechAudiogram speechAudiogram200_9;
                    Aud200_11.TSpeechAmbientNoiseExtension ambientNoiseExtension;
                    // Past the cap, the item keeps its full measurement conditions. Its noise
                    // extension is keyed by MeasCond.Index, which GetXMLSpeechDLAudiograms uses
                    // when it reads generic items.
                    ExtractSpeechAudiogramAndAmbientNoise(xmlSpeechAudiogram, AudCommon.SpeechMeasurementType.DiscriminationLoss, out speechAudiogram200_9, out ambientNoiseExtension);
                    speechDLAudiogram200_9.Add(speechAudiogram200_9);
                    speechAmbientNoiseExtensions.Add(ambientNoiseExtension);
                }

            }

            var speechSRTAudiogram = new List<Aud200_4XML.TSpeechSRTAudiogram>();

            int speechSRTHitCount = 0;
            foreach (BriteMex.Data.Audiogram.Aud200_11XML.TSpeechAudiogram xmlSpeechAudiogram in audioSessionXML.SpeechSRTAudiogram)
            {
                // Fixed SRT slots are capped at 18. Every fixed slot is tagged
                // SpeechReceptionThreshold in its extensions, even when the audiogram is a
                // detection threshold.
                if (speechSRTAudiogram.Count < 18)
                {
                    var speechDataExtension = new Aud200_9.SpeechDataExtension()
                    {
                        Index = xmlSpeechAudiogram.MeasCond.Index,
                        SNR = xmlSpeechAudiogram.MeasCond.SNR,
                        Description = xmlSpeechAudiogram.MeasCond.Description,
                        SignalType1Ext = xmlSpeechAudiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = xmlSpeechAudiogram.MeasCond.SignalType2Ext,
                        ReferenceIndex = speechSRTHitCount,
                        ReferenceType = AudCommon.SpeechMeasurementType.SpeechReceptionThreshold
                    };

                    speechDataExtensions.Add(speechDataExtension);

                    var ambientNoiseExtension = ExtractAmbientNoiseExtension(xmlSpeechAudiogram);
                    ambientNoiseExtension.ReferenceIndex = speechSRTHitCount;
                    ambientNoiseExtension.ReferenceType = AudCommon.SpeechMeasurementType.SpeechReceptionThreshold;
                    speechAmbientNoiseExtensions.Add(ambientNoiseExtension);

                    // Unlike the DL branch, Description, Index and SNR are left unchanged on the
                    // XML item before conversion.
                    speechSRTAudiogram.Add(xmlSpeechAudiogram.ToTSpeechSRTAudiogram());

                    speechSRTHitCount++;

                }
                else
                {
                    Aud200_9.TSpeechAudiogram speechAudiogram200_9;
                    Aud200_11.TSpeechAmbientNoiseExtension ambientNoiseExtension;
                    ExtractSpeechAudiogramAndAmbientNoise(xmlSpeechAudiogram, AudCommon.SpeechMeasurementType.SpeechReceptionThreshold, out speechAudiogram200_9, out ambientNoiseExtension);
                    // Overflow SRT items join the same generic list as the DL overflow. Their
                    // measurement type stays in MeasCond, which is what the SRT builder filters on
                    // later.
                    speechDLAudiogram200_9.Add(speechAudiogram200_9);
                    speechAmbientNoiseExtensions.Add(ambientNoiseExtension);

                }
            }

            var speechMCLAudiogram = new List<Aud200_4XML.TSpeechMCLAudiogram>();

            int speechMCLHitCount = 0;
            foreach (BriteMex.Data.Audiogram.Aud200_9.TSpeechAudiogram xmlSpeechAudiogram in audioSessionXML.SpeechMCLAudiogram)
            {
                // MCL has no ambient-noise data, so only a data extension is recorded for each of
                // the first 9 items.
                if (speechMCLAudiogram.Count < 9)
                {
                    var speechDataExtension = new Aud200_9.SpeechDataExtension()
                    {
                        Index = xmlSpeechAudiogram.MeasCond.Index,
                        SNR = xmlSpeechAudiogram.MeasCond.SNR,
                        Description = xmlSpeechAudiogram.MeasCond.Description,
                        ReferenceIndex = speechMCLHitCount,
                        ReferenceType = AudCommon.SpeechMeasurementType.MCL,
                        SignalType1Ext = xmlSpeechAudiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = xmlSpeechAudiogram.MeasCond.SignalType2Ext,
                    };

                    speechDataExtensions.Add(speechDataExtension);

                    speechMCLAudiogram.Add(xmlSpeechAudiogram.ToTSpeechMCLAudiogram());

                    speechMCLHitCount++;

                }
                else
                {
                    // Overflow MCL items are added to the generic list as they are, with no
                    // conversion.
                    speechDLAudiogram200_9.Add(xmlSpeechAudiogram);
                }

            }

            var speechUCLAudiogram = new List<Aud200_4XML.TSpeechUCLAudiogram>();

            int speechUCLHitCount = 0;
            foreach (BriteMex.Data.Audiogram.Aud200_9.TSpeechAudiogram xmlSpeechAudiogram in audioSessionXML.SpeechUCLAudiogram)
            {
                // UCL is handled the same way as MCL: 9 fixed slots with data extensions, and the
                // rest go to the generic list unchanged.
                if (speechUCLAudiogram.Count < 9)
                {
                    var speechDataExtension = new Aud200_9.SpeechDataExtension()
                    {
                        Index = xmlSpeechAudiogram.MeasCond.Index,
                        SNR = xmlSpeechAudiogram.MeasCond.SNR,
                        Description = xmlSpeechAudiogram.MeasCond.Description,
                        ReferenceIndex = speechUCLHitCount,
                        ReferenceType = AudCommon.SpeechMeasurementType.UCL,
                        SignalType1Ext = xmlSpeechAudiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = xmlSpeechAudiogram.MeasCond.SignalType2Ext,
                    };

                    speechDataExtensions.Add(speechDataExtension);

                    speechUCLAudiogram.Add(xmlSpeechAudiogram.ToTSpeechUCLAudiogram());
                    speechUCLHitCount++;
                }
                else
                {
                    speechDLAudiogram200_9.Add(xmlSpeechAudiogram);
                }

            }

            {
                Aud200.TSpeechDLAudiogram12 publicData;
                Aud200_2.TSpeechDLAudiogram24 extra;
                Aud200_2.TWrsDataExtension12 wrsDataExtension12;
                Aud200_2.TWrsDataExtension24 wrsDataExtensionExtra;
                Aud200_3.TSpeechDLAudiogramStatus speechDLAudiogramStatus;

                // The shared helper splits the fixed DL list into the public slots, the extra
                // slots, their two WRS/SRS extension tables and a combined status table.
                Aud200_4XML.TAudioSession.GetNOAHSpeechDLAudiograms(speechDLAudiogram, out publicData, out extra, out wrsDataExtension12, out wrsDataExtensionExtra, out speechDLAudiogramStatus);

                audioSession200_11.SpeechDLAudiogram = publicData;
                audioSession200_11.ExtraSpeechDLAudiogram = extra;
                audioSession200_11.WRS_SRSDataExtension = wrsDataExtension12;
                audioSession200_11.ExtraWRS_SRSDataExtension = wrsDataExtensionExtra;
                audioSession200_11.SpeechDLAudiogramStatus = speechDLAudiogramStatus;

            }

            // Items below the fixed list's Capacity go to the main slots, and the rest go to the
            // extra slots from index 0. For example, with a capacity of C, item C lands in extra
            // slot 0. The status table is indexed by the combined position i for both groups.
            for (int i = 0; i < speechSRTAudiogram.Count; i++)
            {
                if (i < audioSession200_11.SpeechSRTAudiogram.Capacity)
                {
                    audioSession200_11.SpeechSRTAudiogram[i] = (Aud200.TSpeechSRTAudiogram)speechSRTAudiogram[i];
                }
                else
                {
                    audioSession200_11.ExtraSpeechSrtAudiogram[i - audioSession200_11.SpeechSRTAudiogram.Capacity] = (Aud200.TSpeechSRTAudiogram)speechSRTAudiogram[i];
                }

                for (int j = 0; j < speechSRTAudiogram[i].Curve.Count; j++)
                {
                    // Statuses are kept apart from the converted curve, one per point, under the
                    // same [audiogram][point] indexing that the XML builders read.
                    audioSession200_11.SpeechSRTAudiogramStatus[i][j] = (Aud200_3.TSpeechPointStatus)speechSRTAudiogram[i].Curve[j].Status;
                }
            }

            for (int i = 0; i < speechMCLAudiogram.Count; i++)
            {
                // There is no capacity split here, so the fixed MCL collection must accept indexes
                // up to 8, the highest index the cap of 9 allows.
                audioSession200_11.SpeechMCLAudiogram[i] = (Aud200.TSpeechMCLAudiogram)speechMCLAudiogram[i];

                for (int j = 0; j < speechMCLAudiogram[i].Curve.Count; j++)
                {
                    audioSession200_11.SpeechMCLAudiogramStatus[i][j] = (Aud200_3.TSpeechPointStatus)speechMCLAudiogram[i].Curve[j].Status;
                }
            }

            for (int i = 0; i < speechUCLAudiogram.Count; i++)
            {
                audioSession200_11.SpeechUCLAudiogram[i] = (Aud200.TSpeechUCLAudiogram)speechUCLAudiogram[i];

                for (int j = 0; j < speechUCLAudiogram[i].Curve.Count; j++)
                {
                    audioSession200_11.SpeechUCLAudiogramStatus[i][j] = (Aud200_3.TSpeechPointStatus)speechUCLAudiogram[i].Curve[j].Status;
                }
            }

            audioSession200_11.SpeechDataExtensions = speechDataExtensions;
            // Overflow from all four speech lists becomes the generic list in the order it was
            // collected: DL, then SRT, then MCL, then UCL.
            audioSession200_11.GenericSpeechAudiograms = speechDLAudiogram200_9;

            audioSession200_11.SpeechAmbientNoiseExtensions = speechAmbientNoiseExtensions;

            audioSession200_11.ToneNotes = audioSessionXML.ToneNotes;
            audioSession200_11.SpeechNotes = audioSessionXML.SpeechNotes;

            audioSession200_11.ToneAvgCalcValues = audioSessionXML.ToneAvgCalcValues;

            audioSession200_11.DateOfEvaluation = audioSessionXML.DateOfEvaluation;
            audioSession200_11.SimpleWeber = audioSessionXML.SimpleWeber;
            // Only the number crosses over. The wrapper's Standard value is not stored in the
            // model.
            audioSession200_11.StengerTone = audioSessionXML.StengerTone.Value ;
            audioSession200_11.StengerSpeech = audioSessionXML.StengerSpeech.Value;
            audioSession200_11.Rinne = audioSessionXML.Rinne;
            audioSession200_11.Reliability = audioSessionXML.Reliability;
            audioSession200_11.ToneDecay = audioSessionXML.ToneDecay;
            audioSession200_11.AudiometricProperty = audioSessionXML.AudiometricProperty;
        }


        /// <summary>
        /// Converts an overflow speech audiogram into the Aud200_9 form without noise statuses,
        /// which go into a separate extension instead. ReferenceIndex is MeasCond.Index, the key
        /// GetXMLSpeechDLAudiograms and GetNoiseExtension use to find the extension again.
        /// </summary>
        internal static void ExtractSpeechAudiogramAndAmbientNoise(BriteMex.Data.Audiogram.Aud200_11XML.TSpeechAudiogram source, AudCommon.SpeechMeasurementType speechMeasurementType, out Aud200_9.TSpeechAudiogram speechAudiogram200_9, out Aud200_11.TSpeechAmbientNoiseExtension ambientNoiseExtension)
        {
            speechAudiogram200_9 = new BriteMex.Data.Audiogram.Aud200_9.TSpeechAudiogram();
            ambientNoiseExtension = new BriteMex.Data.Audiogram.Aud200_11.TSpeechAmbientNoiseExtension();

            ambientNoiseExtension.ReferenceType = speechMeasurementType;
            ambientNoiseExtension.ReferenceIndex = source.MeasCond.Index;

            // The whole measurement-condition object is taken over, so Description, Index and SNR
            // remain on the generic audiogram.
            speechAudiogram200_9.MeasCond = source.MeasCond;

            int len = source.Curve.Count;
            for (int i = 0; i < len; i++)
            {
                speechAudiogram200_9.Curve.Add(new Aud200_4XML.TSpeechStatusPoint()
                {
                    Intensity1 = source.Curve[i].Intensity1,
                    Intensity2 = source.Curve[i].Intensity2,
                    ScorePct = source.Curve[i].ScorePct,
                    Words = source.Curve[i].Words,
                    Status = source.Curve[i].Status

                });

                // Each noise status is written at its point's index, so the extension curve lines
                // up with the copied points.
                ambientNoiseExtension.AmbientNoiseCurve[i] = source.Curve[i].AmbientNoiseStatus;
            }
        }

        #endregion Implicit operators


        #region IFriendlyConverter Members

        /// <summary>
        /// Runs the implicit conversion to the model and returns the result boxed as object.
        /// </summary>
        object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
        {
            return (Aud200_11.TAudioSession)this;
        }

        #endregion


    }

}
