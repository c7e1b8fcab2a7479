/*
 * Converts an audiometric session between the Aud200_9.TAudioSession model and an XML-serializable
 * form, in both directions, through two implicit conversion operators. Each serialized property is
 * backed by a field that starts as an empty object. Its ShouldSerialize method lets XmlSerializer
 * skip the element while that object holds no data, and on reading, an omitted element leaves the
 * field at that initial empty object. Noah2Xml converts threshold curves through Aud200_4XML
 * helpers, lets GetXmlAllButTHR copy the other audiograms and rebuild the four speech lists, then
 * copies the later fields and the DLI and SISI comments. Xml2Noah runs the same steps in reverse,
 * splitting each speech list into the model's fixed slots, an overflow list and extension records.
 */
#pragma warning disable 1591

namespace BriteMex.Data.Audiogram.Aud200_9XML {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Serialization;
    using NorsaVel.BinarySerializer;
    using IxbeVel.XmlActionSerializer.Interface;
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Data.Common;
    using TSpeechPointStatus = BriteMex.Data.Audiogram.Aud200_3.TSpeechPointStatus;

    /// <summary> New Xml Aud200_9_XML for generic audiometric data</summary>
    [XmlType(Namespace = NameSpace),
     XmlRoot(Namespace = NameSpace)]
    public class TAudioSession : IFriendlyConverter {
        /// <summary>
        /// XML namespace shared by the type and the root element. XmlSerializer matches elements by
        /// namespace, so changing this string stops documents written with the old value from
        /// reading back into this class.
        /// </summary>
        public const string NameSpace =
            "urn:schemas-jaldera-com:Aud200_9XML";

        [DefaultValue(typeof (Aud200_4XML.TToneTHRAudiograms), "")]
        public virtual Aud200_4XML.TToneTHRAudiograms ToneTHRAudiogram {
            get { return _toneThrAudiogram; }
            set { _toneThrAudiogram = value; }
        }


        /// <summary>
        /// XmlSerializer calls a method named ShouldSerialize plus the property name; returning
        /// false leaves the ToneTHRAudiogram element out, which happens whenever the collection has
        /// zero entries.
        /// </summary>
        public virtual bool ShouldSerializeToneTHRAudiogram() {
            return _toneThrAudiogram.Count > 0;
        }


        /// <summary>
        /// Starts as an empty collection so the getter has an object for the Count check above; a
        /// caller must not assign null, because that check reads Count without testing for null.
        /// </summary>
        Aud200_4XML.TToneTHRAudiograms _toneThrAudiogram =
            new Aud200_4XML.TToneTHRAudiograms();

        [DefaultValue(typeof (Aud200_4XML.TToneMCLAudiograms), "")]
        public virtual Aud200_4XML.TToneMCLAudiograms ToneMCLAudiogram {
            get { return _toneMclAudiogram; }
            set { _toneMclAudiogram = value; }
        }


        /// <summary>
        /// Same pattern as the threshold curves: the MCL element is written only when at least one
        /// entry exists.
        /// </summary>
        public virtual bool ShouldSerializeToneMCLAudiogram() {
            return _toneMclAudiogram.Count > 0;
        }


        Aud200_4XML.TToneMCLAudiograms _toneMclAudiogram =
            new Aud200_4XML.TToneMCLAudiograms();

        [DefaultValue(typeof (Aud200_4XML.TToneUCLAudiograms), "")]
        public virtual Aud200_4XML.TToneUCLAudiograms ToneUCLAudiogram {
            get { return _toneUclAudiogram; }
            set { _toneUclAudiogram = value; }
        }


        /// <summary>
        /// UCL element is written only when the collection holds at least one entry.
        /// </summary>
        public virtual bool ShouldSerializeToneUCLAudiogram() {
            return _toneUclAudiogram.Count > 0;
        }


        Aud200_4XML.TToneUCLAudiograms _toneUclAudiogram =
            new Aud200_4XML.TToneUCLAudiograms();

        [DefaultValue(typeof (Aud200.TABLBAudiogram1), "")]
        public virtual Aud200.TABLBAudiogram1 ABLBAudiogram {
            get { return _aBlbAudiogram; }
            set { _aBlbAudiogram = value; }
        }


        /// <summary>
        /// ABLB data is omitted from the XML while its collection is empty.
        /// </summary>
        public virtual bool ShouldSerializeABLBAudiogram() {
            return _aBlbAudiogram.Count > 0;
        }


        Aud200.TABLBAudiogram1 _aBlbAudiogram = new Aud200.TABLBAudiogram1();

        [DefaultValue(typeof (Aud200.TStengerAudiogram1), "")]
        public virtual Aud200.TStengerAudiogram1 StengerAudiogram {
            get { return _stengerAudiogram; }
            set { _stengerAudiogram = value; }
        }


        /// <summary>
        /// Stenger audiogram element is written only when its collection has entries.
        /// </summary>
        public virtual bool ShouldSerializeStengerAudiogram() {
            return _stengerAudiogram.Count > 0;
        }


        Aud200.TStengerAudiogram1 _stengerAudiogram =
            new Aud200.TStengerAudiogram1();

        [DefaultValue(typeof (Aud200_6XML.TDLIAudiogram2), "")]
        public virtual Aud200_6XML.TDLIAudiogram2 DLIAudiogram {
            get { return _dLiAudiogram; }
            set { _dLiAudiogram = value; }
        }


        /// <summary>
        /// DLI data is written when there are audiograms or when either ear's comment has text, so
        /// a session holding only comments still produces the element. Both comments must be
        /// non-null strings, since Length is read directly.
        /// </summary>
        public virtual bool ShouldSerializeDLIAudiogram() {
            return ((_dLiAudiogram.Audiograms.Count > 0)
                    || (_dLiAudiogram.CommentLeft.Length > 0)
                    || (_dLiAudiogram.CommentRight.Length > 0));
        }


        /// <summary>
        /// Noah2Xml writes the DLI comments straight into this field after GetXmlAllButTHR has
        /// replaced it, and Xml2Noah reads them back from it.
        /// </summary>
        Aud200_6XML.TDLIAudiogram2 _dLiAudiogram =
            new Aud200_6XML.TDLIAudiogram2();

        [DefaultValue(typeof (Aud200.TDLFAudiogram2), "")]
        public virtual Aud200.TDLFAudiogram2 DLFAudiogram {
            get { return _dLfAudiogram; }
            set { _dLfAudiogram = value; }
        }


        public virtual bool ShouldSerializeDLFAudiogram() {
            // DLF element is written only when its collection has entries.
            return _dLfAudiogram.Count > 0;
        }


        Aud200.TDLFAudiogram2 _dLfAudiogram = new Aud200.TDLFAudiogram2();

        [DefaultValue(typeof (Aud200_6XML.TSiSiAudiogram2), "")]
        public virtual Aud200_6XML.TSiSiAudiogram2 SiSiAudiogram {
            get { return _siSiAudiogram; }
            set { _siSiAudiogram = value; }
        }


        /// <summary>
        /// Same three-way test as DLI: audiograms, left comment or right comment each make the SISI
        /// element worth writing.
        /// </summary>
        public virtual bool ShouldSerializeSiSiAudiogram() {
            return ((_siSiAudiogram.Audiograms.Count > 0)
                    || (_siSiAudiogram.CommentLeft.Length > 0)
                    || (_siSiAudiogram.CommentRight.Length > 0));
        }


        /// <summary>
        /// Receives the SISI comments directly from Noah2Xml and hands them back in Xml2Noah,
        /// bypassing the property.
        /// </summary>
        Aud200_6XML.TSiSiAudiogram2 _siSiAudiogram =
            new Aud200_6XML.TSiSiAudiogram2();

        [DefaultValue(typeof (Aud200.TDecayAudiogram2), "")]
        public virtual Aud200.TDecayAudiogram2 DecayAudiogram {
            get { return _decayAudiogram; }
            set { _decayAudiogram = value; }
        }


        public virtual bool ShouldSerializeDecayAudiogram() {
            // Decay element is written only when its collection has entries.
            return _decayAudiogram.Count > 0;
        }


        Aud200.TDecayAudiogram2 _decayAudiogram = new Aud200.TDecayAudiogram2();


        #region Aud200_9 SpeechAudiogram42 changes

        /// <summary>
        /// Written as a wrapper element holding one TSpeechDLAudiogram element per entry. The four
        /// speech lists share one item type and differ only in wrapper and element names, so on
        /// reading, the wrapper an item sits in decides which list it joins.
        /// </summary>
        [XmlArray, XmlArrayItem(typeof (Aud200_9.TSpeechAudiogram),
             ElementName = "TSpeechDLAudiogram")]
        public virtual VarList<Aud200_9.TSpeechAudiogram> SpeechDLAudiogram {
            get { return _speechDlAudiogram; }
            set { _speechDlAudiogram = value; }
        }


        /// <summary>
        /// Each speech list is left out of the XML when it has no entries.
        /// </summary>
        public virtual bool ShouldSerializeSpeechDLAudiogram() {
            return _speechDlAudiogram.Count > 0;
        }


        VarList<Aud200_9.TSpeechAudiogram> _speechDlAudiogram =
            new VarList<Aud200_9.TSpeechAudiogram>();

        /// <summary>
        /// Holds both SRT and SIS entries, because GetXMLSpeechSRTAudiograms fills this list with
        /// either measurement type.
        /// </summary>
        [XmlArray, XmlArrayItem(typeof (Aud200_9.TSpeechAudiogram),
             ElementName = "TSpeechSRTAudiogram")]
        public virtual VarList<Aud200_9.TSpeechAudiogram> SpeechSRTAudiogram {
            get { return _speechSrtAudiogram; }
            set { _speechSrtAudiogram = value; }
        }


        public virtual bool ShouldSerializeSpeechSRTAudiogram() {
            return _speechSrtAudiogram.Count > 0;
        }


        VarList<Aud200_9.TSpeechAudiogram> _speechSrtAudiogram =
            new VarList<Aud200_9.TSpeechAudiogram>();

        /// <summary>
        /// Filled by GetXMLSpeechMCLAudiograms from the fixed MCL slots plus any overflow entries
        /// typed MCL.
        /// </summary>
        [XmlArray, XmlArrayItem(typeof (Aud200_9.TSpeechAudiogram),
             ElementName = "TSpeechMCLAudiogram")]
        public virtual VarList<Aud200_9.TSpeechAudiogram> SpeechMCLAudiogram {
            get { return _speechMclAudiogram; }
            set { _speechMclAudiogram = value; }
        }


        public virtual bool ShouldSerializeSpeechMCLAudiogram() {
            return _speechMclAudiogram.Count > 0;
        }


        VarList<Aud200_9.TSpeechAudiogram> _speechMclAudiogram =
            new VarList<Aud200_9.TSpeechAudiogram>();

        /// <summary>
        /// Filled by GetXMLSpeechUCLAudiograms from the fixed UCL slots plus any overflow entries
        /// typed UCL.
        /// </summary>
        [XmlArray, XmlArrayItem(typeof (Aud200_9.TSpeechAudiogram),
             ElementName = "TSpeechUCLAudiogram")]
        public virtual VarList<Aud200_9.TSpeechAudiogram> SpeechUCLAudiogram {
            get { return _speechUclAudiogram; }
            set { _speechUclAudiogram = value; }
        }


        public virtual bool ShouldSerializeSpeechUCLAudiogram() {
            return _speechUclAudiogram.Count > 0;
        }


        VarList<Aud200_9.TSpeechAudiogram> _speechUclAudiogram =
            new VarList<Aud200_9.TSpeechAudiogram>();

        #endregion

        [DefaultValue(typeof (Aud200.TMeasurementNotes), "")]
        public virtual Aud200.TMeasurementNotes ToneNotes {
            get { return _toneNotes; }
            set { _toneNotes = value; }
        }


        public virtual bool ShouldSerializeToneNotes() {
            // Notes are written when any of the four length counters is above zero; with all four
            // at zero the notes object counts as empty.
            return ((_toneNotes.LenMakeModel > 0)
                    || (_toneNotes.LenSerialNo > 0)
                    || (_toneNotes.LenTestMethod > 0)
                    || (_toneNotes.LenTestReliability > 0));
        }


        Aud200.TMeasurementNotes _toneNotes = new Aud200.TMeasurementNotes();


        [DefaultValue(typeof (Aud200.TMeasurementNotes), "")]
        public virtual Aud200.TMeasurementNotes SpeechNotes {
            get { return _speechNotes; }
            set { _speechNotes = value; }
        }


        public virtual bool ShouldSerializeSpeechNotes() {
            // Same four length checks as ToneNotes, applied to the speech measurement notes.
            return ((_speechNotes.LenMakeModel > 0)
                    || (_speechNotes.LenSerialNo > 0)
                    || (_speechNotes.LenTestMethod > 0)
                    || (_speechNotes.LenTestReliability > 0));
        }


        Aud200.TMeasurementNotes _speechNotes = new Aud200.TMeasurementNotes();

        [DefaultValue(typeof (TToneAvgCalcValues), "")]
        public virtual TToneAvgCalcValues ToneAvgCalcValues {
            get { return _toneAvgCalcValues; }
            set { _toneAvgCalcValues = value; }
        }


        /// <summary>
        /// Average settings are written when any one of the four ear selections differs from Off.
        /// If all four are Off, the whole element is omitted.
        /// </summary>
        public virtual bool ShouldSerializeToneAvgCalcValues() {
            return ((_toneAvgCalcValues.LeftEar1 != TToneAvg.Off)
                    || (_toneAvgCalcValues.LeftEar2 != TToneAvg.Off)
                    || (_toneAvgCalcValues.RightEar1 != TToneAvg.Off)
                    || (_toneAvgCalcValues.RightEar2 != TToneAvg.Off));
        }


        TToneAvgCalcValues _toneAvgCalcValues = new TToneAvgCalcValues();

        public virtual TNOAHDateAndTime DateOfEvaluation {
            get { return _dateOfEvaluation; }
            set { _dateOfEvaluation = value; }
        }


        public virtual bool ShouldSerializeDateOfEvaluation() {
            // The date is written only when its NOAHDateAndTime text is non-null and non-empty.
            return !string.IsNullOrEmpty(_dateOfEvaluation.NOAHDateAndTime);
        }


        TNOAHDateAndTime _dateOfEvaluation = new TNOAHDateAndTime();

        /// <summary>
        /// No ShouldSerialize method exists for this property, so only the DefaultValue attribute
        /// can make XmlSerializer omit it, which happens when the value equals Empty.
        /// </summary>
        [DefaultValue(Aud200_2.WeberResult.Empty)]
        public virtual Aud200_2.WeberResult SimpleWeber {
            get { return _simpleWeber; }
            set { _simpleWeber = value; }
        }


        /// <summary>
        /// Not initialised, so it holds the enum's zero value until a conversion or caller sets it.
        /// </summary>
        Aud200_2.WeberResult _simpleWeber;

        /// <summary>
        /// Like SimpleWeber, omission relies only on the DefaultValue attribute.
        /// </summary>
        [DefaultValue(Aud200_2.StengerResult.Empty)]
        public virtual Aud200_2.StengerResult StengerTone {
            get { return _stengerTone; }
            set { _stengerTone = value; }
        }


        Aud200_2.StengerResult _stengerTone;

        /// <summary>
        /// Speech Stenger result follows the same DefaultValue-only rule as StengerTone.
        /// </summary>
        [DefaultValue(Aud200_2.StengerResult.Empty)]
        public virtual Aud200_2.StengerResult StengerSpeech {
            get { return _stengerSpeech; }
            set { _stengerSpeech = value; }
        }


        Aud200_2.StengerResult _stengerSpeech;

        [DefaultValue(Aud200_2.RinneResult.Empty)]
        public virtual Aud200_2.Rinne Rinne {
            get { return _rinne; }
            set { _rinne = value; }
        }


        public virtual bool ShouldSerializeRinne() {
            // Rinne data is written only when IsNotDefault reports that the object differs from
            // its default state.
            return _rinne.IsNotDefault();
        }


        Aud200_2.Rinne _rinne = new Aud200_2.Rinne();

        /// <summary>
        /// Reliability has no ShouldSerialize method; the DefaultValue attribute alone governs
        /// omission.
        /// </summary>
        [DefaultValue(Aud200_2.ReliabilityResult.Empty)]
        public virtual Aud200_2.ReliabilityResult Reliability {
            get { return _reliability; }
            set { _reliability = value; }
        }


        Aud200_2.ReliabilityResult _reliability;

        public virtual Aud200_2.ToneDecay ToneDecay {
            get { return _toneDecay; }
            set { _toneDecay = value; }
        }


        public virtual bool ShouldSerializeToneDecay() {
            // Tone decay is written only when IsNotDefault returns true.
            return _toneDecay.IsNotDefault();
        }


        Aud200_2.ToneDecay _toneDecay = new Aud200_2.ToneDecay();

        public virtual Aud200_2.AudiometricProperty AudiometricProperty {
            get { return _audiometricProperty; }
            set { _audiometricProperty = value; }
        }


        public virtual bool ShouldSerializeAudiometricProperty() {
            // Audiometric property data is written only when IsNotDefault returns true.
            return _audiometricProperty.IsNotDefault();
        }


        Aud200_2.AudiometricProperty _audiometricProperty =
            new Aud200_2.AudiometricProperty();

        [DefaultValue(typeof (Aud200_4.TMLDAudiogram), "")]
        public Aud200_4.TMLDAudiogram MLDAudiogram {
            get { return _mldAudiogram; }
            set { _mldAudiogram = value; }
        }


        public virtual bool ShouldSerializeMLDAudiogram() {
            // Whatever IsValid rejects is left out of the XML entirely. On reading, the field then
            // keeps the empty object created below, and Xml2Noah passes that object on.
            return _mldAudiogram.IsValid();
        }


        Aud200_4.TMLDAudiogram _mldAudiogram = new Aud200_4.TMLDAudiogram();

        #region NOAH 5.0 and later...

        /// <summary> The ERA threshold conversion table used in calculation
        /// </summary>
        public Aud200_5.Int19 EraConversionTable {
            get { return eraConversionTable; }
            set { eraConversionTable = value; }
        }


        public virtual bool ShouldSerializeEraConversionTable() {
            // Goes through the property rather than the field; both refer to the same table.
            return EraConversionTable.Count > 0;
        }


        Aud200_5.Int19 eraConversionTable = new Aud200_5.Int19();

        /// <summary> Which table above to use when calculating </summary>
        [DefaultValue(Aud200_5.ERAConversionSelection.None)]
        public Aud200_5.ERAConversionSelection ERAConversionSelection
        { get; set; }

        /// <summary> Standard or Interpeak </summary>
        [DefaultValue(Aud200_5.ManualEntryType.Standard)]
        public Aud200_5.ManualEntryType ManualEntryType { get; set; }

        /// <summary> ABR or ECochG </summary>
        [DefaultValue(Aud200_5.ERAType.ABR)]
        public Aud200_5.ERAType EraType { get; set; }

        /// <summary>
        /// Weber audiogram introduced with the NOAH 5 fields; it has no DefaultValue, so the
        /// ShouldSerialize method below is its only omission rule.
        /// </summary>
        public Aud200_5.TWeberAudiogram WeberAudiogram {
            get { return weberAudiogram; }
            set { weberAudiogram = value; }
        }


        public virtual bool ShouldSerializeWeberAudiogram() {
            // Written only when the Curve holds at least one point; nothing else on the object is
            // consulted.
            return WeberAudiogram.Curve.Count > 0;
        }


        Aud200_5.TWeberAudiogram weberAudiogram = new Aud200_5.TWeberAudiogram();

        public VarList<Aud200_7.QuickSin> QuickSinList {
            get { return quickSinList; }
            set { quickSinList = value; }
        }


        public bool ShouldSerializeQuickSinList() {
            // Checks for null first, so a list set to null is simply omitted instead of throwing.
            return ((quickSinList != null) && (quickSinList.Count != 0));
        }


        VarList<Aud200_7.QuickSin> quickSinList =
            new VarList<Aud200_7.QuickSin>();

        public VarList<Aud200_8.LipRead> LipReadList {
            get { return lipReadList; }
            set { lipReadList = value; }
        }


        public bool ShouldSerializeLipReadList() {
            // Null-safe like the QuickSin check: a null or empty lip-reading list produces no
            // element.
            return ((lipReadList != null) && (lipReadList.Count != 0));
        }


        VarList<Aud200_8.LipRead> lipReadList = new VarList<Aud200_8.LipRead>();

        /// <summary>
        /// No ShouldSerialize method; XmlSerializer omits the element when the value equals
        /// Conventional.
        /// </summary>
        [DefaultValue(ToneAudiogramType.Conventional)]
        public ToneAudiogramType AudMethod {
            get { return audMethod; }
            set { audMethod = value; }
        }

        public Aud200_8.Bekesy Bekesy {
            get { return bekesy; }
            set { bekesy = value; }
        }


        public bool ShouldSerializeBekesy() {
            // Null-safe; a Bekesy object is written only when it has at least one curve.
            return ((bekesy != null) && (bekesy.Curves.Count != 0));
        }


        Aud200_8.Bekesy bekesy = new Aud200_8.Bekesy();
        /// <summary>
        /// Backing field for AudMethod, declared here after the Bekesy field; it holds the enum's
        /// zero value until set.
        /// </summary>
        ToneAudiogramType audMethod;

        public Aud200_9.Tinnitus Tinnitus {
            get { return tinnitus; }
            set { tinnitus = value; }
        }


        public bool ShouldSerializeTinnitus() {
            // Uses the property and tests for null before calling IsEmpty, so a null Tinnitus is
            // skipped.
            return (Tinnitus != null) && !Tinnitus.IsEmpty();
        }


        /// <summary>
        /// Pediatric response data
        /// </summary>
        public Aud200_9.PediatricResponseData PediatricResponse {
            get { return pediatricResponse; }
            set { pediatricResponse = value; }
        }


        public bool ShouldSerializePediatricResponse() {
            // Same null-then-IsEmpty test as Tinnitus, applied to pediatric response data.
            return (PediatricResponse != null) && !PediatricResponse.IsEmpty();
        }


        Aud200_9.Tinnitus tinnitus = new Aud200_9.Tinnitus();

        Aud200_9.PediatricResponseData pediatricResponse =
            new Aud200_9.PediatricResponseData();

        public VarList<Aud200_9.SpeechSentenceList> SpeechSentenceLists {
            get { return speechSentenceLists; }
            set { speechSentenceLists = value; }
        }


        public bool ShouldSerializeSpeechSentenceLists() {
            // Null-safe count check for the sentence lists.
            return ((speechSentenceLists != null) &&
                    (speechSentenceLists.Count != 0));
        }


        VarList<Aud200_9.SpeechSentenceList> speechSentenceLists =
            new VarList<Aud200_9.SpeechSentenceList>();

        #endregion

        #region NOAH to XML

        /// <summary>
        /// Builds the XML DL speech list. It first converts every fixed DL slot of the model,
        /// pairing it with its WRS extension, point status and optional extension record. It then
        /// appends the overflow audiograms typed Speech that GetNOAHAllButTHR stored beyond the
        /// 36-entry cap.
        /// </summary>
        internal static VarList<Aud200_9.TSpeechAudiogram>
            GetXMLSpeechDLAudiograms(Aud200_9.TAudioSession audioSession) {
            var audiograms42 = new VarList<Aud200_9.TSpeechAudiogram>();

            // Reads WrsExtensionAll[i] and SpeechDLAudiogramStatus[i] for each index, so those
            // collections must have at least as many entries as SpeechDLAudiogramAll.
            for (int i = 0; i < audioSession.SpeechDLAudiogramAll.Count; i++) {
                var audiogram42 = new Aud200_9.TSpeechAudiogram();

                audiogram42.MeasCond = Aud200_9.TSpeechMeasCond.
                    FromTMeasCond(
                        audioSession.
                            SpeechDLAudiogramAll[i].MeasCond
                    );

                // Description, SNR and Index come first from the WRS extension at the same
                // position; ApplySpeechExtension below overwrites them when a matching extension
                // record exists.
                audiogram42.MeasCond.Description =
                    audioSession.WrsExtensionAll[i].CommonDescr;
                audiogram42.MeasCond.SNR = audioSession.WrsExtensionAll[i].SNR;
                audiogram42.MeasCond.Index = audioSession.WrsExtensionAll[i].
                    Index;
                // The measurement type is set explicitly because the list an entry belongs to is
                // decided by this field when the model is rebuilt.
                audiogram42.MeasCond.SpeechMeasurementType =
                    SpeechMeasurementType.Speech;

                for (int j = 0;
                     j < audioSession.SpeechDLAudiogramAll[i].Curve.Count; j++) {
                    // Each curve point is paired with its status by the same two indexes, so
                    // status row i must have an entry for every point j of curve i.
                    audiogram42.Curve.Add(
                        new Aud200_4XML.TSpeechStatusPoint(
                            audioSession.SpeechDLAudiogramAll[i].Curve[j],
                            (TPointStatus)audioSession.SpeechDLAudiogramStatus
                                [i][j]
                        )
                    );
                }

                // Copies the loop index into a local for the lookup predicate.
                int i1 = i;
                // Takes the first extension typed Speech whose ReferenceIndex equals this slot.
                // For example, a record with ReferenceIndex 2 applies to the third DL audiogram.
                // With no match, null is passed and the WRS values stay.
                ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        d => d.ReferenceType == SpeechMeasurementType.Speech &&
                            d.ReferenceIndex == i1
                    ),
                    audiogram42.MeasCond);


                audiograms42.Add(audiogram42);
            }

            // Overflow audiograms come back whole, with their own MeasCond, and are appended after
            // the fixed slots in stored order; no extension lookup is made for them.
            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSession.GenericSpeechAudiograms) {
                if (audiogram.MeasCond.SpeechMeasurementType ==
                    SpeechMeasurementType.Speech) {
                    audiograms42.Add(audiogram);
                }
            }

            return audiograms42;
        }


        /// <summary>
        /// Builds the XML SRT list, which carries both SRT and SIS measurements; unlike DL, no WRS
        /// extension is read.
        /// </summary>
        static VarList<Aud200_9.TSpeechAudiogram>
            GetXMLSpeechSRTAudiograms(Aud200_9.TAudioSession audioSession) {
            var audiograms42 = new VarList<Aud200_9.TSpeechAudiogram>();

            for (int i = 0;
                 i < audioSession.SpeechSRTAudiogramAll.Count;
                 i++) {
                var audiogram42 = new Aud200_9.TSpeechAudiogram();

                audiogram42.MeasCond = Aud200_9.TSpeechMeasCond.FromTMeasCond(
                    audioSession.SpeechSRTAudiogramAll[i].MeasCond);

                // The threshold type picks the measurement type. For example, a slot whose
                // SpeechThresType is SRT becomes SRT, and any other threshold type becomes SIS.
                var st =
                    audiogram42.MeasCond.SpeechThresType ==
                    TSpeechThresholdType.SRT
                        ? SpeechMeasurementType.SRT
                        : SpeechMeasurementType.SIS;

                audiogram42.MeasCond.SpeechMeasurementType = st;
                for (int k = 0;
                     k < audioSession.SpeechSRTAudiogramAll[i].Curve.Count;
                     k++) {
                    audiogram42.Curve.Add(
                        new Aud200_4XML.TSpeechStatusPoint(
                            audioSession.SpeechSRTAudiogramAll[i].Curve[k],
                            (TPointStatus)audioSession.SpeechSRTAudiogramStatus
                                [i][k]));
                }

                int i1 = i;
                // The lookup uses ReferenceType SRT even for SIS entries, matching
                // GetNOAHAllButTHR, which records every entry of the SRT list with type SRT.
                ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        d => d.ReferenceType == SpeechMeasurementType.SRT &&
                            d.ReferenceIndex == i1
                    ),
                    audiogram42.MeasCond);

                audiograms42.Add(audiogram42);
            }

            // Both SRT and SIS overflow entries belong in this list, so both types are accepted
            // here.
            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSession.GenericSpeechAudiograms) {
                if ((audiogram.MeasCond.SpeechMeasurementType ==
                        SpeechMeasurementType.SRT)
                    ||
                    (audiogram.MeasCond.SpeechMeasurementType ==
                        SpeechMeasurementType.SIS)) {
                    audiograms42.Add(audiogram);
                }
            }

            return audiograms42;
        }


        /// <summary>
        /// Copies all five extension values onto the measurement condition, replacing whatever
        /// FromTMeasCond or the WRS data had put there.
        /// </summary>
        internal static void ApplySpeechExtension(
            Aud200_9.SpeechDataExtension extension,
            Aud200_9.TSpeechMeasCond mc)
        {
            // A missing extension record leaves the condition unchanged.
            if (extension == null) return;
            mc.Description = extension.Description;
            mc.Index = extension.Index;
            mc.SNR = extension.SNR;
            mc.SignalType1Ext = extension.SignalType1Ext;
            mc.SignalType2Ext = extension.SignalType2Ext;
        }

        /// <summary>
        /// Builds the XML MCL list from SpeechMCLAudiogram and its status rows, then appends
        /// overflow entries typed MCL.
        /// </summary>
        static VarList<Aud200_9.TSpeechAudiogram>
            GetXMLSpeechMCLAudiograms(Aud200_9.TAudioSession audioSession)
        {
            var audiograms42 = new VarList<Aud200_9.TSpeechAudiogram>();

            // Iterates SpeechMCLAudiogram itself; this list has no All or Extra counterpart in the
            // shown code.
            for (int i = 0;
                 i < audioSession.SpeechMCLAudiogram.Count;
                 i++) {
                var audiogram42 = new Aud200_9.TSpeechAudiogram();

                audiogram42.MeasCond =
                    Aud200_9.TSpeechMeasCond.FromTMeasCond(
                        audioSession.SpeechMCLAudiogram[i].MeasCond);

                audiogram42.MeasCond.SpeechMeasurementType =
                    SpeechMeasurementType.MCL;

                for (int j = 0;
                     j < audioSession.SpeechMCLAudiogram[i].Curve.Count; j++) {
                    audiogram42.Curve.Add(
                        new Aud200_4XML.TSpeechStatusPoint(
                            audioSession.SpeechMCLAudiogram[i].Curve[j],
                            (TPointStatus)audioSession.SpeechMCLAudiogramStatus
                                [i][j]));
                }

                int i1 = i;
                ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        d => d.ReferenceType == SpeechMeasurementType.MCL &&
                            d.ReferenceIndex == i1
                    ),
                    audiogram42.MeasCond);

                audiograms42.Add(audiogram42);
            }

            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSession.GenericSpeechAudiograms) {
                if (audiogram.MeasCond.SpeechMeasurementType ==
                    SpeechMeasurementType.MCL) {
                    audiograms42.Add(audiogram);
                }
            }

            return audiograms42;
        }


        /// <summary>
        /// Mirrors the MCL builder for UCL: fixed slots with statuses and extension records first,
        /// then overflow entries typed UCL.
        /// </summary>
        static VarList<Aud200_9.TSpeechAudiogram>
            GetXMLSpeechUCLAudiograms(Aud200_9.TAudioSession audioSession) {
            var audiograms42 = new VarList<Aud200_9.TSpeechAudiogram>();

            for (int i = 0;
                 i < audioSession.SpeechUCLAudiogram.Count;
                 i++) {
                var audiogram42 = new Aud200_9.TSpeechAudiogram();

                audiogram42.MeasCond =
                    Aud200_9.TSpeechMeasCond.FromTMeasCond(
                        audioSession.SpeechUCLAudiogram[i].MeasCond);

                audiogram42.MeasCond.SpeechMeasurementType =
                    SpeechMeasurementType.UCL;
                for (int j = 0;
                     j < audioSession.SpeechUCLAudiogram[i].Curve.Count; j++) {
                    audiogram42.Curve.Add(
                        new Aud200_4XML.TSpeechStatusPoint(
                            audioSession.SpeechUCLAudiogram[i].Curve[j],
                            (TPointStatus)audioSession.SpeechUCLAudiogramStatus
                                [i][j]));
                }

                int i1 = i;
                ApplySpeechExtension(
                    audioSession.SpeechDataExtensions.FirstOrDefault(
                        d => d.ReferenceType == SpeechMeasurementType.UCL &&
                            d.ReferenceIndex == i1
                    ),
                    audiogram42.MeasCond);

                audiograms42.Add(audiogram42);
            }

            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSession.GenericSpeechAudiograms) {
                if (audiogram.MeasCond.SpeechMeasurementType ==
                    SpeechMeasurementType.UCL) {
                    audiograms42.Add(audiogram);
                }
            }

            return audiograms42;
        }


        /// <summary>
        /// Fills every XML field except the threshold curves and the NOAH 5 and later fields, which
        /// Noah2Xml handles around this call.
        /// </summary>
        internal static void GetXmlAllButTHR(Aud200_9.TAudioSession audioSession,
                                             TAudioSession audioSessionXML) {
            // Copies by position through the XML collection's indexer; positions run from zero to
            // the model's MCL count.
            for (int i = 0;
                 i < audioSession.ToneMCLAudiogramAll.Count;
                 i++) {
                audioSessionXML.ToneMCLAudiogram[i] =
                    audioSession.ToneMCLAudiogramAll[i];
            }

            for (int i = 0;
                 i < audioSession.ToneUCLAudiogramAll.Count;
                 i++) {
                audioSessionXML.ToneUCLAudiogram[i] =
                    audioSession.ToneUCLAudiogramAll[i];
            }

            audioSessionXML.ABLBAudiogram = audioSession.ABLBAudiogram;
            audioSessionXML.StengerAudiogram = audioSession.StengerAudiogram;
            // DLI and SISI are wrapped in new XML objects built from the model. Any comments
            // already on the XML fields are therefore discarded, which is why Noah2Xml sets the
            // comments after this call.
            audioSessionXML.DLIAudiogram =
                new Aud200_6XML.TDLIAudiogram2(audioSession.DLIAudiogram);
            audioSessionXML.DLFAudiogram = audioSession.DLFAudiogram;
            audioSessionXML.SiSiAudiogram =
                new Aud200_6XML.TSiSiAudiogram2(audioSession.SiSiAudiogram);
            audioSessionXML.DecayAudiogram = audioSession.DecayAudiogram;

            // The four speech lists are replaced, not merged, with lists built from the model's
            // fixed slots and overflow entries.
            audioSessionXML.SpeechDLAudiogram =
                GetXMLSpeechDLAudiograms(audioSession);
            audioSessionXML.SpeechSRTAudiogram =
                GetXMLSpeechSRTAudiograms(audioSession);
            audioSessionXML.SpeechMCLAudiogram =
                GetXMLSpeechMCLAudiograms(audioSession);
            audioSessionXML.SpeechUCLAudiogram =
                GetXMLSpeechUCLAudiograms(audioSession);
            // The remaining values are assigned directly; for reference types, both sessions then
            // refer to the same objects.
            audioSessionXML.ToneNotes = audioSession.ToneNotes;
            audioSessionXML.SpeechNotes = audioSession.SpeechNotes;
            audioSessionXML.ToneAvgCalcValues = audioSession.ToneAvgCalcValues;
            audioSessionXML.DateOfEvaluation = audioSession.DateOfEvaluation;
            audioSessionXML.SimpleWeber = audioSession.SimpleWeber;
            audioSessionXML.StengerTone = audioSession.StengerTone;
            audioSessionXML.StengerSpeech = audioSession.StengerSpeech;
            audioSessionXML.Rinne = audioSession.Rinne;
            audioSessionXML.Reliability = audioSession.Reliability;
            audioSessionXML.ToneDecay = audioSession.ToneDecay;
            audioSessionXML.AudiometricProperty = audioSession.
                AudiometricProperty;
        } // GetXmlAllButTHR

        #endregion

        #region XML to NOAH

        /// <summary>
        /// Fills the model from XML for everything except threshold curves. Each speech list is
        /// capped to the model's fixed slots: 36 DL, 18 SRT, 9 MCL and 9 UCL. Anything beyond the
        /// cap goes to GenericSpeechAudiograms. Each kept entry's description, index, SNR and
        /// signal types are recorded as a SpeechDataExtension.
        /// </summary>
        internal static void GetNOAHAllButTHR(TAudioSession audioSessionXML,
                                              Aud200_9.TAudioSession
                                                  audioSession200_9) {
            Aud200.TToneMCLAudiogram6 mcl6;
            Aud200_2.TToneMCLAudiogram3 extraMcl;
            // Splits the XML MCL collection into the model's main block and its extra block; UCL
            // below is split the same way.
            Aud200_4XML.TAudioSession.GetNOAHAudiograms(
                audioSessionXML.ToneMCLAudiogram,
                out mcl6,
                out extraMcl
            );

            audioSession200_9.ToneMCLAudiogram = mcl6;
            audioSession200_9.ExtraToneMclAudiogram = extraMcl;

            Aud200.TToneUCLAudiogram6 ucl6;
            Aud200_2.TToneUCLAudiogram3 extraUcl;
            Aud200_4XML.TAudioSession.GetNOAHAudiograms(
                audioSessionXML.ToneUCLAudiogram,
                out ucl6,
                out extraUcl
            );

            audioSession200_9.ToneUCLAudiogram = ucl6;
            audioSession200_9.ExtraToneUclAudiogram = extraUcl;
            audioSession200_9.ABLBAudiogram = audioSessionXML.ABLBAudiogram;
            audioSession200_9.StengerAudiogram = audioSessionXML.
                StengerAudiogram;
            // The XML DLI and SISI objects are cast back to the model types; the comments are
            // transferred separately in Xml2Noah.
            audioSession200_9.DLIAudiogram =
                (Aud200.TDLIAudiogram2)audioSessionXML.DLIAudiogram;
            audioSession200_9.DLFAudiogram = audioSessionXML.DLFAudiogram;
            audioSession200_9.SiSiAudiogram =
                (Aud200.TSiSiAudiogram2)audioSessionXML.SiSiAudiogram;
            audioSession200_9.DecayAudiogram = audioSessionXML.DecayAudiogram;

            // Collects overflow from all four speech lists. For example, 40 DL entries leave
            // entries 37 to 40 here, and 20 SRT entries leave the last two.
            var xmlAllSpeechAudiogramMinusDl =
                new VarList<Aud200_9.TSpeechAudiogram>();
            // Extension records for every kept speech entry. Their ReferenceType and
            // ReferenceIndex are exactly what the GetXMLSpeech methods look up.
            var extraDescrs = new VarList<Aud200_9.SpeechDataExtension>();

            var dlList = new List<Aud200_4XML.TSpeechDLAudiogram>();
            // Counts kept entries per list and is reset before each list. It therefore equals the
            // entry's slot position, which is the i that the conversion back to XML matches
            // against.
            int index = 0;

            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSessionXML.SpeechDLAudiogram) {
                if (dlList.Count < 36) {
                    // Captures the condition's values before they are overwritten below; moving
                    // this after the overwrites would record -32767 and an empty description
                    // instead.
                    var descriptionExt = new Aud200_9.SpeechDataExtension() {
                        Index = audiogram.MeasCond.Index,
                        SNR = audiogram.MeasCond.SNR,
                        Description = audiogram.MeasCond.Description,
                        SignalType1Ext = audiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = audiogram.MeasCond.SignalType2Ext,
                        ReferenceIndex = index,
                        ReferenceType = SpeechMeasurementType.Speech
                    };

                    extraDescrs.Add(descriptionExt);

                    // These writes change the MeasCond of the audiogram inside the XML session's
                    // own list, since it is not copied. The same XML session therefore reads back
                    // differently after conversion.
                    audiogram.MeasCond.Description = "";
                    audiogram.MeasCond.Index = -32767;
                    audiogram.MeasCond.SNR = -32767;
                    // Only DL entries have these three values overwritten before conversion; SRT,
                    // MCL and UCL entries keep them in their MeasCond.
                    dlList.Add(audiogram.ToTSpeechDLAudiogram());
                    index++;
                }
                else {
                    xmlAllSpeechAudiogramMinusDl.Add(audiogram);
                }
            }

            var srtList = new List<Aud200_4XML.TSpeechSRTAudiogram>();
            index = 0;
            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSessionXML.SpeechSRTAudiogram) {
                if (srtList.Count < 18) {

                    var descriptionExt = new Aud200_9.SpeechDataExtension() {
                        Index = audiogram.MeasCond.Index,
                        SNR = audiogram.MeasCond.SNR,
                        Description = audiogram.MeasCond.Description,
                        SignalType1Ext = audiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = audiogram.MeasCond.SignalType2Ext,
                        ReferenceIndex = index,
                        ReferenceType = SpeechMeasurementType.SRT
                    };

                    extraDescrs.Add(descriptionExt);

                    // SIS entries travel in this list too and are distinguished again only through
                    // SpeechThresType when converted back.
                    srtList.Add(audiogram.ToTSpeechSRTAudiogram());
                    index++;
                }
                else {
                    xmlAllSpeechAudiogramMinusDl.Add(audiogram);
                }
            }

            var mclList = new List<Aud200_4XML.TSpeechMCLAudiogram>();
            index = 0;
            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSessionXML.SpeechMCLAudiogram) {
                // MCL and UCL keep at most 9 entries each; the tenth and later go to the overflow
                // list.
                if (mclList.Count < 9) {
                    var descriptionExt = new Aud200_9.SpeechDataExtension() {
                        Index = audiogram.MeasCond.Index,
                        SNR = audiogram.MeasCond.SNR,
                        Description = audiogram.MeasCond.Description,
                        ReferenceIndex = index,
                        ReferenceType = SpeechMeasurementType.MCL,
                        SignalType1Ext = audiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = audiogram.MeasCond.SignalType2Ext,
                    };

                    extraDescrs.Add(descriptionExt);

                    mclList.Add(audiogram.ToTSpeechMCLAudiogram());
                    index++;
                }
                else {
                    xmlAllSpeechAudiogramMinusDl.Add(audiogram);
                }
            }

            var uclList = new List<Aud200_4XML.TSpeechUCLAudiogram>();
            index = 0;
            foreach (Aud200_9.TSpeechAudiogram audiogram in audioSessionXML.SpeechUCLAudiogram) {
                if (uclList.Count < 9) {
                    var descriptionExt = new Aud200_9.SpeechDataExtension() {
                        Index = audiogram.MeasCond.Index,
                        SNR = audiogram.MeasCond.SNR,
                        Description = audiogram.MeasCond.Description,
                        ReferenceIndex = index,
                        ReferenceType = SpeechMeasurementType.UCL,
                        SignalType1Ext = audiogram.MeasCond.SignalType1Ext,
                        SignalType2Ext = audiogram.MeasCond.SignalType2Ext,
                    };

                    extraDescrs.Add(descriptionExt);

                    uclList.Add(audiogram.ToTSpeechUCLAudiogram());
                    index++;
                }
                else {
                    xmlAllSpeechAudiogramMinusDl.Add(audiogram);
                }
            }

            Aud200.TSpeechDLAudiogram12 dlAudiogram;
            Aud200_2.TSpeechDLAudiogram24 extraDlAudiogram;
            Aud200_2.TWrsDataExtension12 wrs12;
            Aud200_2.TWrsDataExtension24 wrs24;
            Aud200_3.TSpeechDLAudiogramStatus status;
            // Splits the kept DL entries into the model's main and extra DL blocks, the two WRS
            // extension blocks and the point status table.
            Aud200_4XML.TAudioSession.GetNOAHSpeechDLAudiograms(
                dlList,
                out dlAudiogram,
                out extraDlAudiogram,
                out wrs12,
                out wrs24,
                out status);

            audioSession200_9.SpeechDLAudiogram = dlAudiogram;
            audioSession200_9.ExtraSpeechDLAudiogram = extraDlAudiogram;
            audioSession200_9.WRS_SRSDataExtension = wrs12;
            audioSession200_9.ExtraWRS_SRSDataExtension = wrs24;
            audioSession200_9.SpeechDLAudiogramStatus = status;


            for (int i = 0; i < srtList.Count; i++) {
                // Entries below the main block's Capacity go there; later ones go to the extra
                // block at i minus Capacity. For example, if Capacity were 12, i = 14 would land
                // in extra slot 2.
                if (i < audioSession200_9.SpeechSRTAudiogram.Capacity) {
                    audioSession200_9.SpeechSRTAudiogram[i] = srtList[i];
                }
                else {
                    audioSession200_9.ExtraSpeechSrtAudiogram[
                        i - audioSession200_9.SpeechSRTAudiogram.Capacity
                    ] = srtList[i];
                }

                // Status rows are indexed by the overall position i, whether the audiogram landed
                // in the main or the extra block.
                for (int j = 0; j < srtList[i].Curve.Count; j++) {
                    audioSession200_9.SpeechSRTAudiogramStatus[i][j] =
                        (TSpeechPointStatus)srtList[i].Curve[j].Status;
                }
            }

            // Written by position with no capacity split, relying on the 9-entry cap above to keep
            // i within the model's slots.
            for (int i = 0; i < mclList.Count; i++) {
                audioSession200_9.SpeechMCLAudiogram[i] = mclList[i];
                for (int j = 0; j < mclList[i].Curve.Count; j++) {
                    audioSession200_9.SpeechMCLAudiogramStatus[i][j] =
                        (TSpeechPointStatus)mclList[i].Curve[j].Status;
                }
            }

            for (int i = 0; i < uclList.Count; i++) {
                // Same direct positional write as MCL, bounded by the 9-entry cap.
                audioSession200_9.SpeechUCLAudiogram[i] = uclList[i];
                for (int j = 0; j < uclList[i].Curve.Count; j++) {
                    audioSession200_9.SpeechUCLAudiogramStatus[i][j] =
                        (TSpeechPointStatus)uclList[i].Curve[j].Status;
                }
            }

            // Replaces any existing extension records rather than adding to them.
            audioSession200_9.SpeechDataExtensions = extraDescrs;
            // Overflow from all four lists is stored together; each GetXMLSpeech method later
            // picks out its own types by SpeechMeasurementType.
            audioSession200_9.GenericSpeechAudiograms =
                xmlAllSpeechAudiogramMinusDl;
            // The remaining values are assigned directly, mirroring GetXmlAllButTHR.
            audioSession200_9.ToneNotes = audioSessionXML.ToneNotes;
            audioSession200_9.SpeechNotes = audioSessionXML.SpeechNotes;
            audioSession200_9.ToneAvgCalcValues = audioSessionXML.
                ToneAvgCalcValues;
            audioSession200_9.DateOfEvaluation = audioSessionXML.
                DateOfEvaluation;
            audioSession200_9.SimpleWeber = audioSessionXML.SimpleWeber;
            audioSession200_9.StengerTone = audioSessionXML.StengerTone;
            audioSession200_9.StengerSpeech = audioSessionXML._stengerSpeech;
            audioSession200_9.Rinne = audioSessionXML.Rinne;
            audioSession200_9.Reliability = audioSessionXML.Reliability;
            audioSession200_9.ToneDecay = audioSessionXML.ToneDecay;
            audioSession200_9.AudiometricProperty = audioSessionXML.
                AudiometricProperty;
        } // void GetNOAHAllButTHR

        #endregion

        #region NOAH to XML

        /// <summary> Noah to Xml</summary>
        public static implicit operator TAudioSession
            (Aud200_9.TAudioSession audioSession) {
            // Builds an empty XML session first, so any field Noah2Xml does not set keeps its
            // initialised empty object.
            var audioSessionXML = new TAudioSession();
            Noah2Xml(audioSession, audioSessionXML);
            return audioSessionXML;
        } // implicit operator TAudioSession


        /// <summary>
        /// The order matters. The threshold curves go first, then GetXmlAllButTHR, then NOAH 5 and
        /// later fields, and last the DLI and SISI comments, written onto the objects
        /// GetXmlAllButTHR has just created.
        /// </summary>
        protected static void Noah2Xml(Aud200_9.TAudioSession audioSession,
                                       TAudioSession audioSessionXML) {
            Aud200_4XML.TToneTHRAudiograms toneThrAudiogram;
            // Merges the model's threshold curves, their extension and the secondary frequency
            // curves into one XML collection through the Aud200_4XML helper.
            Aud200_4XML.TAudioSession.GetXMLTHRAudiograms(
                audioSession.ToneTHRAudiogramAll,
                audioSession.ToneTHRAudiogramExtension,
                audioSession.SecondaryFrequencyCurves,
                out toneThrAudiogram);
            audioSessionXML.ToneTHRAudiogram = toneThrAudiogram;


            GetXmlAllButTHR(audioSession, audioSessionXML);

            audioSessionXML.MLDAudiogram = audioSession.MLDAudiogram;
            audioSessionXML.EraConversionTable =
                audioSession.EraConversionTable;
            audioSessionXML.ERAConversionSelection = audioSession.
                ERAConversionSelection;
            audioSessionXML.ManualEntryType = audioSession.ManualEntryType;
            audioSessionXML.EraType = audioSession.EraType;
            audioSessionXML.WeberAudiogram = audioSession.WeberAudiogram;

            // Written through the backing fields after GetXmlAllButTHR. Setting them any earlier
            // would lose them when that method replaces the DLI and SISI objects.
            audioSessionXML._siSiAudiogram.CommentLeft = audioSession.
                SISICommentLeft;
            audioSessionXML._siSiAudiogram.CommentRight = audioSession.
                SISICommentRight;
            audioSessionXML._dLiAudiogram.CommentLeft = audioSession.
                DLICommentLeft;
            audioSessionXML._dLiAudiogram.CommentRight = audioSession.
                DLICommentRight;

            // QuickSinList is assigned by reference, so both sessions share one list. LipReadList
            // instead receives the result of Clone cast back to VarList.
            audioSessionXML.QuickSinList = audioSession.QuickSinList;
            audioSessionXML.LipReadList =
                (VarList<Aud200_8.LipRead>)audioSession.LipReadList.Clone();
            audioSessionXML.AudMethod = audioSession.AudMethod;
            audioSessionXML.Bekesy = audioSession.Bekesy;
            audioSessionXML.Tinnitus = audioSession.Tinnitus;
            audioSessionXML.PediatricResponse = audioSession.PediatricResponse;
            audioSessionXML.SpeechSentenceLists = audioSession.
                SpeechSentenceLists;
        } // Noah2Xml

        #endregion

        #region XML to NOAH

        /// <summary> XML to NOAH </summary>
        public static implicit operator Aud200_9.TAudioSession
            (TAudioSession audioSessionXML) {
            // Starts from a new model object; fields that Xml2Noah never sets keep whatever that
            // constructor gives them.
            var audioSession200_9 = new Aud200_9.TAudioSession();
            Xml2Noah(audioSessionXML, audioSession200_9);
            return audioSession200_9;
        }

        /// <summary>
        /// Reverses Noah2Xml: threshold curves first, then GetNOAHAllButTHR, then NOAH 5 and later
        /// fields, the DLI and SISI comments and the remaining lists.
        /// </summary>
        protected static void Xml2Noah(TAudioSession audioSessionXML,
                                       Aud200_9.TAudioSession
                                           audioSession200_9)
        {
            Aud200.TToneTHRAudiogram18 toneTHRAudiogram;
            Aud200_2.TToneTHRAudiogram9 extraToneTHRAudiogram;
            Aud200_2.TToneTHRAudiogramExtension27 toneTHRAudiogramExtension;
            Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurves
                secondaryFrequencyCurves;
            // Splits the single XML threshold collection into the model's main block, extra block,
            // extension and secondary frequency curves.
            Aud200_4XML.TAudioSession.GetNOAHTHRAudiograms(
                audioSessionXML.ToneTHRAudiogram,
                out toneTHRAudiogram,
                out extraToneTHRAudiogram,
                out toneTHRAudiogramExtension,
                out secondaryFrequencyCurves);

            audioSession200_9.ToneTHRAudiogram = toneTHRAudiogram;
            audioSession200_9.ExtraToneThrAudiogram = extraToneTHRAudiogram;
            audioSession200_9.ToneTHRAudiogramExtension =
                toneTHRAudiogramExtension;
            audioSession200_9.SecondaryFrequencyCurves =
                secondaryFrequencyCurves;
            // Also modifies the DL audiograms inside audioSessionXML, clearing their description
            // and setting index and SNR to -32767.
            GetNOAHAllButTHR(audioSessionXML, audioSession200_9);

            audioSession200_9.MLDAudiogram = audioSessionXML.MLDAudiogram;
            audioSession200_9.EraConversionTable =
                audioSessionXML.EraConversionTable;
            audioSession200_9.ERAConversionSelection = audioSessionXML.
                ERAConversionSelection;
            audioSession200_9.ManualEntryType = audioSessionXML.ManualEntryType;
            audioSession200_9.EraType = audioSessionXML.EraType;
            audioSession200_9.WeberAudiogram = audioSessionXML.WeberAudiogram;

            // Comments are read from the XML backing fields and stored in the model's separate
            // comment properties.
            audioSession200_9.SISICommentLeft = audioSessionXML._siSiAudiogram.
                CommentLeft;
            audioSession200_9.SISICommentRight = audioSessionXML._siSiAudiogram.
                CommentRight;
            audioSession200_9.DLICommentLeft =
                audioSessionXML._dLiAudiogram.CommentLeft;
            audioSession200_9.DLICommentRight =
                audioSessionXML._dLiAudiogram.CommentRight;

            // Unlike Noah2Xml, LipReadList is passed over without cloning, as are the other lists
            // here.
            audioSession200_9.QuickSinList = audioSessionXML.QuickSinList;
            audioSession200_9.LipReadList = audioSessionXML.LipReadList;
            audioSession200_9.AudMethod = audioSessionXML.AudMethod;
            audioSession200_9.Bekesy = audioSessionXML.Bekesy;
            audioSession200_9.Tinnitus = audioSessionXML.Tinnitus;
            audioSession200_9.PediatricResponse = audioSessionXML.
                PediatricResponse;
            audioSession200_9.SpeechSentenceLists = audioSessionXML.
                SpeechSentenceLists;
        } // Xml2Noah

        #endregion


        /// <summary>
        /// Returns the model form through the implicit XML-to-model operator, so it runs the full
        /// Xml2Noah conversion on each call.
        /// </summary>
        object IFriendlyConverter.Convert() {
            return (Aud200_9.TAudioSession)this;
        }
    }
}
