/*
 * Defines an XML-serializable audio session and converts it both ways with the Aud200_2 session.
 * The two implicit operators handle the tone-threshold audiograms separately, then call a shared
 * "all but THR" helper that assigns the other members one by one. Toward XML, the public and
 * extension lists are rejoined by index: THR curves are merged point by point with their secondary
 * curves, and speech audiograms regain their WRS fields. Toward Aud200_2, each combined list is
 * split at a count from Constants.NoOfPublics into a public list and an extra list, and the
 * per-index extension data is split off again. The ShouldSerialize methods let the XML serializer
 * leave out empty parts.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using Aud200_2TAudioSession = BriteMex.Data.Audiogram.Aud200_2.TAudioSession;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.AudCommon;
using TWRSMeasCond = BriteMex.Data.Audiogram.Aud200_4XML.TWRSMeasCond;

namespace BriteMex.Data.Audiogram.Aud200_2XML
{
    /// <summary>
    /// The type and the root element share one namespace, so the element names are qualified the
    /// same way whether the session is serialized on its own or nested in another document.
    /// </summary>
    [XmlType(Namespace = nameSpace), XmlRoot(Namespace = nameSpace)]
    public class TAudioSession : IFriendlyConverter
    {
        #region Class Variables

        /// <summary>
        /// Namespace used by the XmlType and XmlRoot attributes above.
        /// </summary>
        public const string nameSpace = "urn:schemas-jaldera-com:aud200_2XML";
        /// <summary>
        /// These four result values have no initializer, so a new session starts with each type's
        /// default value.
        /// </summary>
        private WeberResult simpleWeber;
        private StengerResult stengerTone;
        private StengerResult stengerSpeech;
        private ReliabilityResult reliability;

        /// <summary>
        /// Every field from here down starts as a new instance, because the ShouldSerialize methods
        /// read Count, Len* fields or IsNotDefault without a null check. Any value given to the
        /// setters must therefore be non-null, or serialization will throw.
        /// </summary>
        private TToneTHRAudiograms toneTHRAudiogram = new TToneTHRAudiograms();
        private TToneMCLAudiograms toneMCLAudiogram = new TToneMCLAudiograms();
        private TToneUCLAudiograms toneUCLAudiogram = new TToneUCLAudiograms();
        private TABLBAudiogram1 aBLBAudiogram = new TABLBAudiogram1();
        private TStengerAudiogram1 stengerAudiogram = new TStengerAudiogram1();
        private TDLIAudiogram2 dLIAudiogram = new TDLIAudiogram2();
        private TDLFAudiogram2 dLFAudiogram = new TDLFAudiogram2();
        private TSiSiAudiogram2 siSiAudiogram = new TSiSiAudiogram2();
        private TDecayAudiogram2 decayAudiogram = new TDecayAudiogram2();
        private TSpeechDLAudiograms speechDLAudiogram = new TSpeechDLAudiograms();
        private TSpeechSRTAudiograms speechSRTAudiogram = new TSpeechSRTAudiograms();
        private TSpeechMCLAudiogram12 speechMCLAudiogram = new TSpeechMCLAudiogram12();
        private TSpeechUCLAudiogram12 speechUCLAudiogram = new TSpeechUCLAudiogram12();
        private TMeasurementNotes toneNotes = new TMeasurementNotes();
        private TMeasurementNotes speechNotes = new TMeasurementNotes();
        private TToneAvgCalcValues toneAvgCalcValues = new TToneAvgCalcValues();
        private TNOAHDateAndTime _DateOfEvaluation = new TNOAHDateAndTime();
        private Rinne rinne = new Rinne();
        private ToneDecay toneDecay = new ToneDecay();
        private AudiometricProperty audiometricProperty = new AudiometricProperty();

        #endregion
        /// <summary>
        /// A public parameterless constructor is what XmlSerializer needs, and both conversion
        /// operators also begin from it.
        /// </summary>
        public TAudioSession() { }

        #region Public Property
        [DefaultValue(typeof(TToneTHRAudiograms), "")]
        public virtual TToneTHRAudiograms ToneTHRAudiogram
        {
            get { return toneTHRAudiogram; }
            set { toneTHRAudiogram = value; }
        }

        /// <summary>
        /// XmlSerializer calls a ShouldSerialize method with the property's name to decide whether
        /// to write it, so an empty THR list produces no element at all.
        /// </summary>
        public virtual bool ShouldSerializeToneTHRAudiogram()
        {
            return toneTHRAudiogram.Count > 0;
        }

        [DefaultValue(typeof(TToneMCLAudiogram6), "")]
        public virtual TToneMCLAudiograms ToneMCLAudiogram
        {
            get { return toneMCLAudiogram; }
            set { toneMCLAudiogram = value; }
        }

        public virtual bool ShouldSerializeToneMCLAudiogram() { return toneMCLAudiogram.Count > 0; }

        [DefaultValue(typeof(TToneUCLAudiogram6), "")]
        public virtual TToneUCLAudiograms ToneUCLAudiogram
        {
            get { return toneUCLAudiogram; }
            set { toneUCLAudiogram = value; }
        }
        public virtual bool ShouldSerializeToneUCLAudiogram() { return toneUCLAudiogram.Count > 0; }

        [DefaultValue(typeof(TABLBAudiogram1), "")]
        public virtual TABLBAudiogram1 ABLBAudiogram
        {
            get { return aBLBAudiogram; }
            set { aBLBAudiogram = value; }
        }
        public virtual bool ShouldSerializeABLBAudiogram() { return aBLBAudiogram.Count > 0; }

        [DefaultValue(typeof(TStengerAudiogram1), "")]
        public virtual TStengerAudiogram1 StengerAudiogram
        {
            get { return stengerAudiogram; }
            set { stengerAudiogram = value; }
        }
        public virtual bool ShouldSerializeStengerAudiogram() { return stengerAudiogram.Count > 0; }

        [DefaultValue(typeof(TDLIAudiogram2), "")]
        public virtual TDLIAudiogram2 DLIAudiogram
        {
            get { return dLIAudiogram; }
            set { dLIAudiogram = value; }
        }
        public virtual bool ShouldSerializeDLIAudiogram() { return dLIAudiogram.Count > 0; }

        [DefaultValue(typeof(TDLFAudiogram2), "")]
        public virtual TDLFAudiogram2 DLFAudiogram
        {
            get { return dLFAudiogram; }
            set { dLFAudiogram = value; }
        }
        public virtual bool ShouldSerializeDLFAudiogram() { return dLFAudiogram.Count > 0; }

        [DefaultValue(typeof(TSiSiAudiogram2), "")]
        public virtual TSiSiAudiogram2 SiSiAudiogram
        {
            get { return siSiAudiogram; }
            set { siSiAudiogram = value; }
        }
        public virtual bool ShouldSerializeSiSiAudiogram() { return siSiAudiogram.Count > 0; }

        [DefaultValue(typeof(TDecayAudiogram2), "")]
        public virtual TDecayAudiogram2 DecayAudiogram
        {
            get { return decayAudiogram; }
            set { decayAudiogram = value; }
        }
        public virtual bool ShouldSerializeDecayAudiogram() { return decayAudiogram.Count > 0; }

        [DefaultValue(typeof(TSpeechDLAudiograms), "")]
        public virtual TSpeechDLAudiograms SpeechDLAudiogram
        {
            get { return speechDLAudiogram; }
            set { speechDLAudiogram = value; }
        }
        public virtual bool ShouldSerializeSpeechDLAudiogram() { return speechDLAudiogram.Count > 0; }

        [DefaultValue(typeof(TSpeechSRTAudiograms), "")]
        public virtual TSpeechSRTAudiograms SpeechSRTAudiogram
        {
            get { return speechSRTAudiogram; }
            set { speechSRTAudiogram = value; }
        }
        public virtual bool ShouldSerializeSpeechSRTAudiogram() { return speechSRTAudiogram.Count > 0; }

        [DefaultValue(typeof(TSpeechMCLAudiogram12), "")]
        public virtual TSpeechMCLAudiogram12 SpeechMCLAudiogram
        {
            get { return speechMCLAudiogram; }
            set { speechMCLAudiogram = value; }
        }
        public virtual bool ShouldSerializeSpeechMCLAudiogram() { return speechMCLAudiogram.Count > 0; }

        [DefaultValue(typeof(TSpeechUCLAudiogram12), "")]
        public virtual TSpeechUCLAudiogram12 SpeechUCLAudiogram
        {
            get { return speechUCLAudiogram; }
            set { speechUCLAudiogram = value; }
        }
        public virtual bool ShouldSerializeSpeechUCLAudiogram() { return speechUCLAudiogram.Count > 0; }

        [DefaultValue(typeof(TMeasurementNotes), "")]
        public virtual TMeasurementNotes ToneNotes
        {
            get { return toneNotes; }
            set { toneNotes = value; }
        }
        /// <summary>
        /// Tone notes are written only when at least one of the four length fields is positive; a
        /// notes object with every length at zero is left out.
        /// </summary>
        public virtual bool ShouldSerializeToneNotes()
        {
            return toneNotes.LenMakeModel > 0 ||
                toneNotes.LenSerialNo > 0 ||
                toneNotes.LenTestMethod > 0 ||
                toneNotes.LenTestReliability > 0;
        }

        [DefaultValue(typeof(TMeasurementNotes), "")]
        public virtual TMeasurementNotes SpeechNotes
        {
            get { return speechNotes; }
            set { speechNotes = value; }
        }
        /// <summary>
        /// Uses the same four-length rule as ToneNotes, applied to the speech notes.
        /// </summary>
        public virtual bool ShouldSerializeSpeechNotes()
        {
            return speechNotes.LenMakeModel > 0 ||
                speechNotes.LenSerialNo > 0 ||
                speechNotes.LenTestMethod > 0 ||
                speechNotes.LenTestReliability > 0;
        }

        /// <summary>
        /// There is no ShouldSerialize method here, unlike the collections around it, so whether
        /// this member is written depends only on the serializer's handling of the DefaultValue
        /// attribute.
        /// </summary>
        [DefaultValue(typeof(TToneAvgCalcValues), "")]
        public virtual TToneAvgCalcValues ToneAvgCalcValues
        {
            get { return toneAvgCalcValues; }
            set { toneAvgCalcValues = value; }
        }

        public virtual TNOAHDateAndTime DateOfEvaluation
        {
            get { return _DateOfEvaluation; }
            set { _DateOfEvaluation = value; }
        }

        /// <summary>
        /// The date is written only when its NOAHDateAndTime string is neither null nor empty.
        /// </summary>
        public virtual bool ShouldSerializeDateOfEvaluation()
        {
            return !string.IsNullOrEmpty(_DateOfEvaluation.NOAHDateAndTime);
        }

        [DefaultValue(WeberResult.Empty)]
        public virtual WeberResult SimpleWeber { get { return simpleWeber; } set { simpleWeber = value; } }
        [DefaultValue(StengerResult.Empty)]
        public virtual StengerResult StengerTone { get { return stengerTone; } set { stengerTone = value; } }

        [DefaultValue(StengerResult.Empty)]
        public virtual StengerResult StengerSpeech { get { return stengerSpeech; } set { stengerSpeech = value; } }

        [DefaultValue(RinneResult.Empty)]
        public virtual Rinne Rinne
        {
            get { return rinne; }
            set { rinne = value; }
        }
        /// <summary>
        /// The Rinne member is written only when its own IsNotDefault check reports a value that
        /// differs from the default.
        /// </summary>
        public virtual bool ShouldSerializeRinne()
        {
            return rinne.IsNotDefault();
        }

        [DefaultValue(ReliabilityResult.Empty)]
        public virtual ReliabilityResult Reliability { get { return reliability; } set { reliability = value; } }

        public virtual ToneDecay ToneDecay
        {
            get { return toneDecay; }
            set { toneDecay = value; }
        }
        public virtual bool ShouldSerializeToneDecay()
        {
            return toneDecay.IsNotDefault();
        }

        public virtual AudiometricProperty AudiometricProperty
        {
            get { return audiometricProperty; }
            set { audiometricProperty = value; }
        }
        public virtual bool ShouldSerializeAudiometricProperty()
        {
            return audiometricProperty.IsNotDefault();
        }
        #endregion

        #region Implicit Operator 200->XML
        /// <summary>
        /// Returns the Aud200_2 form by going through the XML-to-Aud200_2 implicit operator below.
        /// </summary>
        object IFriendlyConverter.Convert() { return (Aud200_2TAudioSession)this; }
        /// <summary>
        /// The THR lists are converted first because they need a curve merge. Everything else is
        /// then filled in by GetXmlAllButTHR on the same new instance.
        /// </summary>
        public static implicit operator TAudioSession(Aud200_2TAudioSession audioSession)
        {
            TAudioSession audioSessionXML = new TAudioSession();

            GetXMLTHRAudiograms(audioSession.ToneTHRAudiogramAll, audioSession.ToneTHRAudiogramExtension, out TToneTHRAudiograms d200ThrXML);

            audioSessionXML.ToneTHRAudiogram = d200ThrXML;
            GetXmlAllButTHR(audioSession, audioSessionXML);

            return audioSessionXML;
        }

        /// <summary>
        /// Convert all subdata E200 - XML except THR which cannot just be copied because of curve merge
        /// </summary>
        /// <param name="audioSession">New E200 CH.3 data</param>
        /// <param name="audioSessionXML">New XML data</param>
        internal static void GetXmlAllButTHR(Aud200_2TAudioSession audioSession, TAudioSession audioSessionXML)
        {
            // MCL, UCL and SRT are copied element by element from the combined lists. Speech DL
            // needs its extension list as well, so it goes through its own helper. The remaining
            // members are assigned directly.
            GetXMLAudiograms(audioSession.ToneMCLAudiogramAll, out TToneMCLAudiograms d200MsiXML);
            audioSessionXML.ToneMCLAudiogram = d200MsiXML;
            GetXMLAudiograms(audioSession.ToneUCLAudiogramAll, out TToneUCLAudiograms d200UclXML);
            audioSessionXML.ToneUCLAudiogram = d200UclXML;

            audioSessionXML.ABLBAudiogram = audioSession.ABLBAudiogram;
            audioSessionXML.StengerAudiogram = audioSession.StengerAudiogram;
            audioSessionXML.DLIAudiogram = audioSession.DLIAudiogram;
            audioSessionXML.DLFAudiogram = audioSession.DLFAudiogram;
            audioSessionXML.SiSiAudiogram = audioSession.SiSiAudiogram;
            audioSessionXML.DecayAudiogram = audioSession.DecayAudiogram;
            GetXMLSpeechDLAudiograms(audioSession.SpeechDLAudiogramAll, audioSession.WrsExtensionAll, out TSpeechDLAudiograms wrsXML);
            audioSessionXML.SpeechDLAudiogram = wrsXML;
            GetXMLAudiograms(audioSession.SpeechSRTAudiogramAll, out TSpeechSRTAudiograms srtXML);
            audioSessionXML.SpeechSRTAudiogram = srtXML;
            audioSessionXML.SpeechMCLAudiogram = audioSession.SpeechMCLAudiogram;
            audioSessionXML.SpeechUCLAudiogram = audioSession.SpeechUCLAudiogram;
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
            audioSessionXML.AudiometricProperty = audioSession.AudiometricProperty;
        }

        /// <summary>
        /// Elements pass through the non-generic IList indexer as object, so no user-defined
        /// conversion runs here; CT receives the ET instances themselves. The list is filled by
        /// index rather than Add, so CT's indexer must accept every position from 0 up to the
        /// source count.
        /// </summary>
        private static void GetXMLAudiograms<ET, CT>(IMaxList<ET> source, out CT result) where CT : System.Collections.IList, new()
        {
            result = new CT();

            int len = source.Count;
            for (int i = 0; i < len; i++)
            {
                result[i] = source[i];
            }
        }

        /// <summary>
        /// extension[i] is paired with source[i] for every index of the combined list. The
        /// extension must therefore hold an entry for each audiogram in the source.
        /// </summary>
        private static void GetXMLTHRAudiograms(
            IMaxList<Aud200.TToneTHRAudiogram> source,
            TToneTHRAudiogramExtension27 extension,
            out TToneTHRAudiograms result)
        {
            result = new TToneTHRAudiograms();

            int len = source.Count;
            for (int i = 0; i < len; i++)
            {
                result[i] = Merge(source[i], extension[i].SecondaryCurve);
                // The extended transmitter types replace the ones carried in from the public
                // measurement condition, and only after that is the condition passed to
                // EnsureStandardTransTypes. Changing the order would hand the helper the public
                // values instead of the extended ones.
                result[i].MeasCond.TransType1 = extension[i].MeasCondExtension.TransTypeExtended1;
                result[i].MeasCond.TransType2 = extension[i].MeasCondExtension.TransTypeExtended2;
                TTransTypeHelper.EnsureStandardTransTypes(result[i].MeasCond);
            }
        }

        /// <summary>
        /// Builds one XML audiogram whose curve has one TTonePoint per primary point, pairing
        /// primary point i with secondary entry i. The loop length comes from the primary curve
        /// only, so the secondary curve must cover at least as many indices. For example, a primary
        /// curve of 11 points produces 11 merged points and uses secondary entries 0 to 10.
        /// </summary>
        private static TToneTHRAudiogram Merge(Aud200.TToneTHRAudiogram toneTHRAudiogram, TToneTHRAudiogramSecondaryCurve toneTHRAudiogramSecondaryCurve)
        {
            TToneTHRAudiogram toneTHRAudiogramtemp = new TToneTHRAudiogram();
            // The measurement condition is assigned from the primary audiogram, not rebuilt;
            // GetXMLTHRAudiograms then overwrites its two transmitter types on the result.
            toneTHRAudiogramtemp.MeasCond = toneTHRAudiogram.MeasCond;

            int len = toneTHRAudiogram.Curve.Count;

            for (int i = 0; i < len; i++)
            {
                toneTHRAudiogramtemp.Curve.Add(new TTonePoint(toneTHRAudiogram.Curve[i], toneTHRAudiogramSecondaryCurve[i]));
            }
            return toneTHRAudiogramtemp;
        }

        /// <summary>
        /// Each public speech audiogram is cast to the XML type. Its measurement condition then
        /// gets CommonDescr, SNR and Index from the extension entry at the same index, so the
        /// extension list must be at least as long as the public one.
        /// </summary>
        private static void GetXMLSpeechDLAudiograms(
            IMaxList<Aud200.TSpeechDLAudiogram> publicSource,
            IMaxList<Aud200_2.TWrsDataExtension> extensionSource,
            out TSpeechDLAudiograms result)
        {
            result = new TSpeechDLAudiograms();

            var len = publicSource.Count;

            for (int i = 0; i < len; i++)
            {
                result[i] = (TSpeechDLAudiogram)publicSource[i];
                result[i].MeasCond.CommonDescr = extensionSource[i].CommonDescr;
                result[i].MeasCond.SNR = extensionSource[i].SNR;
                result[i].MeasCond.Index = extensionSource[i].Index;
            }
        }
        #endregion

        #region Implicit Operator XML->200
        /// <summary>
        /// The reverse of the operator above. The THR list is split into the public list, the extra
        /// list and the per-index extensions, and then GetNOAHAllButTHR fills everything else.
        /// </summary>
        public static implicit operator Aud200_2TAudioSession(TAudioSession audioSessionXML)
        {
            Aud200_2TAudioSession audioSession200_2 = new Aud200_2TAudioSession();

            GetNOAHTHRAudiograms(audioSessionXML.ToneTHRAudiogram, out TToneTHRAudiogram18 thrPublicData, out TToneTHRAudiogram9 thrPublicExtraData, out TToneTHRAudiogramExtension27 thrExtensions);
            audioSession200_2.ToneTHRAudiogram = thrPublicData;
            audioSession200_2.ExtraToneThrAudiogram = thrPublicExtraData;
            audioSession200_2.ToneTHRAudiogramExtension = thrExtensions;
            GetNOAHAllButTHR(audioSessionXML, audioSession200_2);

            return audioSession200_2;
        }

        /// <summary>
        /// Convert all subdata XML -> E200 except THR which cannot just be copied because of curve split
        /// </summary>
        /// <param name="audioSessionXML">Source XML data</param>
        /// <param name="audioSession200_2">Target E200 CH.3 data</param>
        internal static void GetNOAHAllButTHR(TAudioSession audioSessionXML, Aud200_2TAudioSession audioSession200_2)
        {
            // The two type arguments pick the public list type and the extra list type that
            // GetNOAHAudiograms creates for the split.
            GetNOAHAudiograms<TToneMCLAudiogram6, TToneMCLAudiogram3>(audioSessionXML.ToneMCLAudiogram, out TToneMCLAudiogram6 d6, out TToneMCLAudiogram3 d5DatasetMSL);
            audioSession200_2.ToneMCLAudiogram = d6;
            audioSession200_2.ExtraToneMclAudiogram = d5DatasetMSL;
            GetNOAHAudiograms<TToneUCLAudiogram6, TToneUCLAudiogram3>(audioSessionXML.ToneUCLAudiogram, out TToneUCLAudiogram6 d11, out TToneUCLAudiogram3 d10DatasetMSL);
            audioSession200_2.ToneUCLAudiogram = d11;
            audioSession200_2.ExtraToneUclAudiogram = d10DatasetMSL;

            audioSession200_2.ABLBAudiogram = audioSessionXML.ABLBAudiogram;
            audioSession200_2.StengerAudiogram = audioSessionXML.StengerAudiogram;
            audioSession200_2.DLIAudiogram = audioSessionXML.DLIAudiogram;
            audioSession200_2.DLFAudiogram = audioSessionXML.DLFAudiogram;
            audioSession200_2.SiSiAudiogram = audioSessionXML.SiSiAudiogram;
            audioSession200_2.DecayAudiogram = audioSessionXML.DecayAudiogram;
            // Speech DL is split two ways at once: into public and extra audiograms, and into the
            // matching public and extra WRS extension lists. This reverses
            // GetXMLSpeechDLAudiograms.
            GetNOAHSpeechDLAudiograms(audioSessionXML.SpeechDLAudiogram, out TSpeechDLAudiogram12 publSP, out TSpeechDLAudiogram24 extrSP, out TWrsDataExtension12 publExtSP, out TWrsDataExtension24 extrExtSP);
            audioSession200_2.SpeechDLAudiogram = publSP;
            audioSession200_2.ExtraSpeechDLAudiogram = extrSP;
            audioSession200_2.WRS_SRSDataExtension = publExtSP;
            audioSession200_2.ExtraWRS_SRSDataExtension = extrExtSP;
            GetNOAHAudiograms<TSpeechSRTAudiogram12, TSpeechSRTAudiogram6>(audioSessionXML.SpeechSRTAudiogram, out TSpeechSRTAudiogram12 d56, out TSpeechSRTAudiogram6 d55);
            audioSession200_2.SpeechSRTAudiogram = d56;
            audioSession200_2.ExtraSpeechSrtAudiogram = d55;
            audioSession200_2.SpeechMCLAudiogram = audioSessionXML.SpeechMCLAudiogram;
            audioSession200_2.SpeechUCLAudiogram = audioSessionXML.SpeechUCLAudiogram;
            audioSession200_2.ToneNotes = audioSessionXML.ToneNotes;
            audioSession200_2.SpeechNotes = audioSessionXML.SpeechNotes;
            audioSession200_2.ToneAvgCalcValues = audioSessionXML.ToneAvgCalcValues;
            audioSession200_2.DateOfEvaluation = audioSessionXML.DateOfEvaluation;
            audioSession200_2.SimpleWeber = audioSessionXML.SimpleWeber;
            audioSession200_2.StengerTone = audioSessionXML.StengerTone;
            audioSession200_2.StengerSpeech = audioSessionXML.stengerSpeech;
            audioSession200_2.Rinne = audioSessionXML.Rinne;
            audioSession200_2.Reliability = audioSessionXML.Reliability;
            audioSession200_2.ToneDecay = audioSessionXML.ToneDecay;
            audioSession200_2.AudiometricProperty = audioSessionXML.AudiometricProperty;
        }


        /// <summary>
        /// Splits one combined list at the public count: the first part goes to publicData and any
        /// rest goes to extensionData, starting at index 0. As with GetXMLAudiograms, elements are
        /// passed as object, so the target lists receive the source instances unchanged.
        /// </summary>
        private static void GetNOAHAudiograms<PU, PR>(System.Collections.IList source, out PU publicData, out PR extensionData)
            where PU : ListHelperBase, System.Collections.IList, new()
            where PR : ListHelperBase, System.Collections.IList, new()
        {
            publicData = new PU();
            extensionData = new PR();

            int len = source.Count;
            // The early return is needed because the next step reads source[0]. An empty source
            // yields two new, empty lists.
            if (len <= 0)
            {
                return;
            }

            // The public count is looked up from the runtime type of the first element only, so
            // every element is assumed to share the split count that belongs to that type.
            int noOfPublicAudiogram = Constants.NoOfPublics(source[0].GetType());

            // Move all public audiogram part
            int publicCount = System.Math.Min(len, noOfPublicAudiogram);
            for (int i = 0; i < publicCount; i++)
            {
                publicData[i] = source[i];
            }

            // Move all purely extension data
            int extensionInxOffset = len - noOfPublicAudiogram;
            // When len is at most the public count, this bound is zero or negative and the loop
            // does not run. For example, with len 8 and a public count of 6, extensionData[0]
            // receives source[6] and extensionData[1] receives source[7].
            for (int i = 0; i < extensionInxOffset; i++)
            {
                extensionData[i] = source[i + noOfPublicAudiogram];
            }
        }

        /// <summary>
        /// Public and extra audiograms are split exactly as in GetNOAHAudiograms. The extension
        /// list, however, is indexed over the whole combined list, which is the layout
        /// GetXMLTHRAudiograms reads back.
        /// </summary>
        private static void GetNOAHTHRAudiograms(
            TToneTHRAudiograms source,
            out TToneTHRAudiogram18 publicData,
            out TToneTHRAudiogram9 extraAudiograms,
            out TToneTHRAudiogramExtension27 thrExtensions)
        {
            publicData = new TToneTHRAudiogram18();
            extraAudiograms = new TToneTHRAudiogram9();
            thrExtensions = new TToneTHRAudiogramExtension27();

            int len = source.Count;
            if (len <= 0) { return; }

            int noOfPublicAudiogram = Constants.NoOfPublics(source[0].GetType());

            // Move all public audiogram part
            int publicCount = System.Math.Min(len, noOfPublicAudiogram);
            for (int i = 0; i < publicCount; i++)
            {
                publicData[i] = source[i].PublicAudiogram;
            }

            // Move all purely extension data
            int extensionInxOffset = len - noOfPublicAudiogram;
            for (int i = 0; i < extensionInxOffset; i++)
            {
                extraAudiograms[i] = source[i + noOfPublicAudiogram].PublicAudiogram;
            }

            // This runs for all len entries, not just the public ones, so thrExtensions[i] stays
            // aligned with source[i] across the public and extra split.
            for (int i = 0; i < len; i++)
            {
                thrExtensions[i].SecondaryCurve = source[i].SecondaryAudiogram;

                // The two extended transmitter types come back from the helper as a pair. Storing
                // them here reverses the assignment GetXMLTHRAudiograms makes from
                // MeasCondExtension.
                var transTypes = TTransTypeHelper.GetExtTransTypes(source[i].MeasCond);
                thrExtensions[i].MeasCondExtension.TransTypeExtended1 = transTypes.Item1;
                thrExtensions[i].MeasCondExtension.TransTypeExtended2 = transTypes.Item2;
            }
        }

        private static void GetNOAHSpeechDLAudiograms(
            System.Collections.IList source,
            out TSpeechDLAudiogram12 publicSpeechDL,
            out TSpeechDLAudiogram24 extraSpeechDL,
            out TWrsDataExtension12 wrsPublicExtension,
            out TWrsDataExtension24 wrsExtraExtension)
        {
            publicSpeechDL = new TSpeechDLAudiogram12();
            wrsPublicExtension = new TWrsDataExtension12();

            int len = source.Count;
            // The public count comes from the static XML type rather than from source[0], so no
            // empty guard is needed. With len 0 none of the loops run, and all four outputs are
            // returned empty.
            int noOfPublicAudiogram = Constants.NoOfPublics(typeof(TSpeechDLAudiogram));

            int publicCount = System.Math.Min(len, noOfPublicAudiogram);
            for (int i = 0; i < publicCount; i++)
            {
                // Each source entry is written twice: once as its public audiogram and once as its
                // WRS extension, both at the same index.
                publicSpeechDL[i] = PublicOf((TSpeechDLAudiogram)source[i]);
                wrsPublicExtension[i] = ExtensionOf((TSpeechDLAudiogram)source[i]);
            }

            extraSpeechDL = new TSpeechDLAudiogram24();
            wrsExtraExtension = new TWrsDataExtension24();

            // The extra entries start at the public count. For example, with len 14 and a public
            // count of 12, the extra lists receive source entries 12 and 13 at indices 0 and 1.
            int extraCount = len - noOfPublicAudiogram;
            for (int i = 0; i < extraCount; i++)
            {
                extraSpeechDL[i] = PublicOf((TSpeechDLAudiogram)source[i + noOfPublicAudiogram]);
                wrsExtraExtension[i] = ExtensionOf((TSpeechDLAudiogram)source[i + noOfPublicAudiogram]);
            }

        }

        /// <summary>
        /// The curve object is assigned as it is, not rebuilt. The measurement condition is reduced
        /// to its public form by the overload below.
        /// </summary>
        private static Aud200.TSpeechDLAudiogram PublicOf(TSpeechDLAudiogram xml)
        {
            return new Audiogram.Aud200.TSpeechDLAudiogram()
            {
                Curve = xml.Curve,
                MeasCond = PublicOf(xml.MeasCond)
            };
        }


        /// <summary>
        /// Collects the three WRS values that travel in the extension list instead of the public
        /// measurement condition. This reverses the assignments made in GetXMLSpeechDLAudiograms.
        /// </summary>
        private static Aud200_2.TWrsDataExtension ExtensionOf(TSpeechDLAudiogram xml)
        {
            return new Audiogram.Aud200_2.TWrsDataExtension()
            {
                CommonDescr = xml.MeasCond.CommonDescr,
                Index = xml.MeasCond.Index,
                SNR = xml.MeasCond.SNR
            };
        }

        /// <summary>
        /// Returns the XML condition typed as the public TMeasCond. CommonDescr, Index and SNR
        /// reach Aud200_2 through ExtensionOf instead.
        /// </summary>
        private static Aud200.TMeasCond PublicOf(TWRSMeasCond xml) => xml;
        #endregion
    }
}
