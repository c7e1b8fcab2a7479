/*
 * Turns one report placeholder into display text. It reads a "Key" attribute, parses it as a
 * ValueKeys member, and either answers it directly or looks up measurement data for it. The answer
 * can come from speech, SISI, DLI, Weber, tinnitus, transducer or loudness data, or be an XML
 * fragment built from that data. When the switch produces an empty string, the measurement model
 * is stored in _audioMeasurement and the lookup is handed to the string overload of GetValue. The
 * same file also has the speech-threshold, SRT and cell-colour helpers used for speech tables, and
 * the ViewOptions property that fills the three option fields those lookups read.
 */
#region Using Directives

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

#endregion
namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    internal partial class KeyValueProvider : IViewOptionEx, IKeyValueProvider
    {
        /// <summary>
        /// Resolves one placeholder whose attributes arrive as a two-dimensional string array.
        /// Non-empty results and null results are returned as they are. An empty result falls
        /// through to GetValue(string) with the same key text, after the measurement model has been
        /// stored.
        /// </summary>
        public string GetValue(string[,] valueKeys)
        {
            // The array is held in a field for the length of this call and cleared after the main
            // switch. The PTA returns and the null-model return come before that clearing, so they
            // leave it set.
            _valueKeys = valueKeys;
            string value = string.Empty;

            var keyValue = GetAttribute("Key");
            // The raw key text is kept in keyValue because the fallback at the end passes the
            // string, not the parsed enum.
            var valueKey = GetEnum<ValueKeys>(keyValue);

            switch (valueKey)
            {
                // The PTA keys need only the general view options, so they return before any
                // measurement lookup. They never reach the fallback, even when the multipliers are
                // missing and the answer is empty.
                case ValueKeys.PTA_AC:
                    if (_generalViewOptions != null && _generalViewOptions.PtaFrequencyMultipliersAC != null)
                    {
                        return GetPTA_freqs(_generalViewOptions.PtaFrequencyMultipliersAC);
                    }

                    return string.Empty;

                case ValueKeys.PTA_BC:
                    if (_generalViewOptions != null && _generalViewOptions.PtaFrequencyMultipliersBC != null)
                    {
                        return GetPTA_freqs(_generalViewOptions.PtaFrequencyMultipliersBC);
                    }
                    return string.Empty;
            }

            // Every key below the PTA cases needs a measurement model. Without one the result is
            // empty and no fallback is tried.
            IAudioMeasurement audioMeasurementModel = GetMeasurementData(valueKey);

            if (audioMeasurementModel == null)
            {
                return string.Empty;
            }
            int curveIndex = 0;

            // When CurveIndex is missing or not a number, TryParse leaves curveIndex at 0, so the
            // first matching curve is used.
            int.TryParse(GetAttribute("CurveIndex"), out curveIndex);

            switch (valueKey)
            {
                // Speech
                case ValueKeys.AS_SpeechThreshold:
                    // Four attributes choose the measurement and the result type. The curveIndex
                    // counts only among measurements that match them.
                    value = GetSpeechThreshold(GetEnum<AidedCondition>(GetAttribute("AidedCondition")),
                                        GetEnum<SpeechMeasurementType>(GetAttribute("SpeechMeasurementType")),
                                        GetEnum<SpeechResult>(GetAttribute("SpeechResult")),
                                        GetEnum<EarStates>(GetAttribute("EarStates")), curveIndex, audioMeasurementModel);
                    break;
                case ValueKeys.AS_SpeechScore:
                    value = GetSpeechScore(GetEnum<AidedCondition>(GetAttribute("AidedCondition")),
                                        GetEnum<SpeechMeasurementType>(GetAttribute("SpeechMeasurementType")),
                                        GetEnum<EarStates>(GetAttribute("EarStates")), curveIndex, audioMeasurementModel);
                    break;
                case ValueKeys.AS_SpeechAllCorrectScore:
                    value = GetSpeechAllCorrectScore(GetEnum<AidedCondition>(GetAttribute("AidedCondition")),
                                                        GetEnum<SpeechMeasurementType>(GetAttribute("SpeechMeasurementType")),                
                                                        GetEnum<EarStates>(GetAttribute("EarStates")), curveIndex, audioMeasurementModel);
                    break;
                case ValueKeys.AS_SpeechSn:
                    value = GetSpeechSn(GetEnum<AidedCondition>(GetAttribute("AidedCondition")),
                                        GetEnum<SpeechMeasurementType>(GetAttribute("SpeechMeasurementType")),
                                        GetEnum<EarStates>(GetAttribute("EarStates")), curveIndex, audioMeasurementModel); 
                    break;
                case ValueKeys.AS_WrsNote:
                    value = GetCommonDesrciption(GetEnum<AidedCondition>(GetAttribute("AidedCondition")),
                                        GetEnum<SpeechMeasurementType>(GetAttribute("SpeechMeasurementType")), curveIndex, audioMeasurementModel); 
                    break;

                case ValueKeys.AS_SpeechResultXML:
                    // Serializes every speech measurement of the model, whatever the ear or
                    // aiding.
                    var speechXML = SpeechXMLFormat.GetSpeechXML(audioMeasurementModel.Speech.SpeechMeasurements);
                    value = CreateXML(speechXML);
                    break;

                case ValueKeys.AS_SpeechLegendXML:
                    // The legend defaults are all views, no aided-condition filter, all tests and
                    // at most 12 rows whenever an attribute is absent.
                    var speechLegendXML = SpeechLegendTableXML.GetSpeechLegendTableXML(
                        audioMeasurementModel.Speech.SpeechMeasurements, 
                        GetAttribute("View", ViewType.All), 
                        GetAttribute("AidedCondition", AidedCondition.NotSet), 
                                    GetAttributeBool("WrsOnly", false),
                                    GetAttributeInt("MaxRows", 12));
                    value = CreateXML(speechLegendXML);
                    break;

                case ValueKeys.AT_ToneCompareLegendXML:
                    // Built from Data and _toneViewOptions instead of the measurement model. The
                    // model is still required, because of the null check above.
                    var toneCompareLegendXMl = ToneCompareLegendTableXML.GetToneCompareLegendTableXML(Data, 
                                    GetAttributeInt("MaxRows", 12), _toneViewOptions);
                    value = CreateXML(toneCompareLegendXMl);
                    break;

                //SISI
                case ValueKeys.ST_SisiFreq:
                    // Frequency is passed as raw attribute text. The EarStates attribute picks
                    // which ear's SISI audiogram curve is read.
                    value = GetSisiFrequency( GetAttribute("Frequency"),
                                             audioMeasurementModel.SisiAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Curve);
                    break;

                case ValueKeys.ST_SisiLevel:
                    value = GetSisiLevel(GetAttribute("Frequency"),
                                             audioMeasurementModel.SisiAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Curve);
                    break;

                case ValueKeys.ST_SisiScore:
                     value = GetSisiScore( GetAttribute("Frequency"),
                                             audioMeasurementModel.SisiAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Curve);
                    break;

                case ValueKeys.SISI_MeasurementConditions:
                    string sEarState = GetAttribute("EarStates");
                    var earState = GetEnum<EarStates>(sEarState);
                    // This reads the audioMeasurementModel fetched above, not _audioMeasurement.
                    // At this point the field still holds whatever an earlier call stored before
                    // its fallback. It was not assigned from this call's lookup.
                    value = getTransducerInfo(audioMeasurementModel.SisiAudiograms[earState]);
                    break;

                // Uses the same pattern as the SISI conditions case, but reads the DLI audiogram
                // of the requested ear.
                case ValueKeys.DLI_MeasurementConditions:
                    string m_sEarState = GetAttribute("EarStates");
                    var m_earState = GetEnum<EarStates>(m_sEarState);
                    value = getTransducerInfo(audioMeasurementModel.DLIAudiograms[m_earState]);
                    break;
                  
                case ValueKeys.ST_SisiComment:
                    value = audioMeasurementModel.SisiAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Comment;
                    break;

                //DLI
                case ValueKeys.ST_MFWeberResult:
                    // The Weber result reads one shared curve, so there is no EarStates lookup.
                    value = GetMFWeberResult( GetAttribute("Frequency"),
                                            audioMeasurementModel.WeberAudiogram.Curve);
                    break;

                case ValueKeys.ST_DLIFreq:
                    value = GetDLIFrequency( GetAttribute("Frequency"),
                                            audioMeasurementModel.DLIAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Curve);
                    break;

                case ValueKeys.ST_DLILevel:
                    value = GetDLILevel(GetAttribute("Frequency"),
                                            audioMeasurementModel.DLIAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Curve);
                    break;

                case ValueKeys.ST_DLIModSize:
                     value = GetDLIModSize(GetAttribute("Frequency"),
                                            audioMeasurementModel.DLIAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Curve);
                    break;

                case ValueKeys.ST_DLIComment:
                    value = audioMeasurementModel.DLIAudiograms[GetEnum<EarStates>(GetAttribute("EarStates"))].Comment;
                    break;

                //QUICKSIN
                case ValueKeys.ST_QuickSINScoreXML:
                    // An explicit cast, so QuickSinList must actually be a QuickSinXML at run time
                    // or this throws InvalidCastException.
                    QuickSinXML quickSinXML = (QuickSinXML)audioMeasurementModel.QuickSinList;
                    System.Xml.Serialization.XmlSerializer serializerQuickSinXML = new System.Xml.Serialization.XmlSerializer(quickSinXML.GetType());

                    XmlWriterSettings settingQuickSinXML = new XmlWriterSettings();
                    settingQuickSinXML.Indent = true;
                    // Leaving out the XML declaration produces a fragment that can be embedded in
                    // a larger document.
                    settingQuickSinXML.OmitXmlDeclaration = true;

                    XmlSerializerNamespaces nsQuickSinXML = new XmlSerializerNamespaces();
                    // Supplying an explicit namespace set stops XmlSerializer from adding its
                    // default xsi and xsd prefix declarations to the root element.
                    nsQuickSinXML.Add("", "http://schemas.vendor.example/lib/");


                    System.IO.StringWriter textWriterQuickSinXML = new System.IO.StringWriter();

                    // The XmlWriter is disposed before ToString is read, so all of its buffered
                    // output has reached the StringWriter.
                    using (XmlWriter xmlWriterQuickSinXML = XmlWriter.Create(textWriterQuickSinXML, settingQuickSinXML))
                    {
                        serializerQuickSinXML.Serialize(xmlWriterQuickSinXML, quickSinXML, nsQuickSinXML);
                    }

                    value = textWriterQuickSinXML.ToString();
                    textWriterQuickSinXML.Close();
                    break;

                //LipRead
                case ValueKeys.ST_LipReadScoreXML:
                    // The data comes from myAudioMeasurementRepo.LipReadList rather than from
                    // audioMeasurementModel. After that it is serialized with the same settings as
                    // the QuickSIN case.
                    LipReadXML lipReadXML = LipReadXML.GetLipReadXML(myAudioMeasurementRepo.LipReadList);
                    System.Xml.Serialization.XmlSerializer serializerLipReadXML = new System.Xml.Serialization.XmlSerializer(lipReadXML.GetType());

                    XmlWriterSettings settingLipReadXML = new XmlWriterSettings();
                    settingLipReadXML.Indent = true;
                    settingLipReadXML.OmitXmlDeclaration = true;

                    XmlSerializerNamespaces nsLipReadXML = new XmlSerializerNamespaces();
                    nsLipReadXML.Add("", "http://schemas.vendor.example/lib/");


                    System.IO.StringWriter textWriterLipReadXML = new System.IO.StringWriter();

                    using (XmlWriter xmlWriterLipReadXML = XmlWriter.Create(textWriterLipReadXML, settingLipReadXML))
                    {
                        serializerLipReadXML.Serialize(xmlWriterLipReadXML, lipReadXML, nsLipReadXML);
                    }

                    value = textWriterLipReadXML.ToString();
                    textWriterLipReadXML.Close();

                    break;

                //Tinnitus
                case ValueKeys.ST_TinnitusComment:
                    TinnitusEvalData activeEvaluation = TinnitusDataHandler.Instance.ActiveEvaluation;

                    // With no active evaluation the value is null. Because null is not
                    // string.Empty, null is returned to the caller and the fallback is not tried.
                    value = activeEvaluation == null
                                     ? null 
                                     : activeEvaluation.Note;
                    break;

                case ValueKeys.ST_TinnitusMaskability:
                    TinnitusEvalData evaluationMaskability = TinnitusDataHandler.Instance.ActiveEvaluation;
                    if (evaluationMaskability == null)
                    {
                        value = null;
                        break;
                    }
                    // The ear comes from the EarStates attribute text through EnumUtil, not
                    // through GetEnum, because the tinnitus data uses its own ear type.
                    TinnitusEar ear = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusDataHelper.ToString(evaluationMaskability[ear].Maskability);
                    break;
                case ValueKeys.ST_TinnitusInhibChar:
                    TinnitusEvalData evaluationInhibChar = TinnitusDataHandler.Instance.ActiveEvaluation;
                    if (evaluationInhibChar == null)
                    {
                        value = null;
                        break;
                    }
                    TinnitusEar earInhibChar = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusDataHelper.ToString(evaluationInhibChar[earInhibChar].InhibChar);
                    break;
                case ValueKeys.ST_TinnitusResidualInhib:
                    TinnitusEvalData evaluationResidualInhib = TinnitusDataHandler.Instance.ActiveEvaluation;
                    // The evaluation is passed to NiceString as it is, null included, with no
                    // check here.
                    TinnitusEar earResidualInhib = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusHelper.NiceString(evaluationResidualInhib, earResidualInhib, TinnitusEvalField.ResidualInhibition);
                    break;
                case ValueKeys.ST_TinnitusEvalDate:
                    TinnitusEvalData eval = TinnitusDataHandler.Instance.ActiveEvaluation;
                    // A missing evaluation gives "" here instead of null, so this key ends in the
                    // fallback lookup.
                    value = eval == null ? "" : eval.DateTime.ToShortDateString();
                    break;
                case ValueKeys.ST_TinnitusPitchMatching:
                    TinnitusEvalData evaluationPitch = TinnitusDataHandler.Instance.ActiveEvaluation;
                    TinnitusEar earPitch = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusHelper.NiceString(evaluationPitch, earPitch, TinnitusEvalField.PitchMatchingResult);
                    break;
                case ValueKeys.ST_TinnitusLoudnessMatching:
                    TinnitusEvalData evaluationLoudness = TinnitusDataHandler.Instance.ActiveEvaluation;
                    TinnitusEar earLoudness = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusHelper.NiceString(evaluationLoudness, earLoudness, TinnitusEvalField.LoudnessMatchingResult);
                    break;
                case ValueKeys.ST_TinnitusShowT:
                    TinnitusEvalData evaluationShowT = TinnitusDataHandler.Instance.ActiveEvaluation;
                    TinnitusEar earShowT = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));

                    var pitchResultT = TinnitusHelper.NiceString(evaluationShowT, earShowT, TinnitusEvalField.PitchMatchingResult);
                    var loudnessResultT = TinnitusHelper.NiceString(evaluationShowT, earShowT, TinnitusEvalField.LoudnessMatchingResult);

                    // Acts as a flag. For example, a pitch string "4 kHz" and a loudness string
                    // "10 dB" give "1". If either string is empty, the result is "", which then
                    // goes to the fallback.
                    value = !string.IsNullOrEmpty(pitchResultT) && !string.IsNullOrEmpty(loudnessResultT)
                                ? "1"
                                : "";
                    break;
                case ValueKeys.ST_TinnitusHearingThreshold:
                    TinnitusEvalData evaluationHearingThreshold = TinnitusDataHandler.Instance.ActiveEvaluation;
                    TinnitusEar earHearingThreshold = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusHelper.NiceString(evaluationHearingThreshold, earHearingThreshold, TinnitusEvalField.HearingThreshold);
                    break;
                case ValueKeys.ST_TinnitusMaskingNoiseThreshold:
                    TinnitusEvalData evaluationMaskingNoiseThreshold = TinnitusDataHandler.Instance.ActiveEvaluation;
                    TinnitusEar earMaskingNoiseThreshold = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusHelper.NiceString(evaluationMaskingNoiseThreshold, earMaskingNoiseThreshold, TinnitusEvalField.MaskingNoiseThreshold);
                    break;
                case ValueKeys.ST_TinnitusMinMaskingLevel:
                    TinnitusEvalData evaluationMinMaskingLevel = TinnitusDataHandler.Instance.ActiveEvaluation;
                    TinnitusEar earMinMaskingLevel = EnumUtil.GetTinnitusEarFrom(GetAttribute("EarStates"));
                    value = TinnitusHelper.NiceString(evaluationMinMaskingLevel, earMinMaskingLevel, TinnitusEvalField.MinimumMaskingLevel);
                    break;

            //TO
                case ValueKeys.TO_CalibrationDate:
                    // The second argument picks the short form of the calibration date;
                    // TO_CalibrationDateShort passes true.
                    value = GetCalibrationDate(audioMeasurementModel, false);
                    break;
                case ValueKeys.TO_CalibrationDateShort:
                    value = GetCalibrationDate(audioMeasurementModel, true);
                    break;
                case ValueKeys.TO_SerialNumber:
                    value = GetSerialNumber(audioMeasurementModel);
                    break;

                //LS
                case ValueKeys.LS_LoudnessScalingXML:
                    // Both graph widths default to 300 when their attributes are absent. The
                    // scaling data comes from GetLoudnessScalingData, not from the model.
                    int contourWidth = GetAttributeInt("ContourWidth", 300);
                    int functionWidth = GetAttributeInt("FunctionWidth", 300);
                    LsXml lsXml = LsXmlFactory.CreateLsXml(contourWidth, functionWidth, GetLoudnessScalingData());
                    value = CreateXML(lsXml);
                    break;

                //Pediatrc
                case ValueKeys.ST_PediatricXML:
                    // The two graph widths default to 300. The factory receives no measurement
                    // data from this method.
                    var pediatricXml = PediatricXmlFactory.CreatePediatricXml(
                        GetAttributeInt("ResponseGraphWidth", 300), GetAttributeInt("AudiogramGraphWidth", 300));
                    value = CreateXML(pediatricXml);
                    break;
            }

            _valueKeys = null;
            
            // Only an exact empty string moves on to the fallback. A null value from the tinnitus
            // cases is returned here unchanged.
            if (value != string.Empty)
            {
                return value;
            }

            // Stores this call's model for the string overload, which gets only the key text.
            _audioMeasurement = audioMeasurementModel;
            return GetValue(keyValue);


        }

        public IEnumerable<string> SupportedKeys
        {
            // Lists the name of every ValueKeys member, including keys that this switch does not
            // handle and that reach only the fallback.
            get { return System.Enum.GetNames(typeof(ValueKeys)); }
        }

        /// <summary>
        /// Computes a speech reception threshold from the selected curve and returns the threshold
        /// or masking level as text. It returns empty when no curve matches or when intensity is
        /// neither Threshold nor Masking.
        /// </summary>
        public string GetSRT(AidedCondition aidedCondition, SpeechMeasurementType speechMeasurementType, SpeechResult intensity, EarStates side, int curveIndex, IAudioMeasurement audioMeasurement, bool ignoreStatus)
        {
            var speechResult = string.Empty;

            // Measurements with empty curves are filtered out before indexing. For example, with
            // matches A (empty), B and C, curveIndex 0 gives B, 1 gives C, and 2 gives null.
            ISpeechMeasurement measurement = audioMeasurement.Speech.SpeechMeasurements.Where(m => m.Aiding == aidedCondition 
                                                                                    && m.Type == speechMeasurementType 
                                                                                    && m.Side == side 
                                                                                    && m.Curve.Count > 0).Where((m, index) => index == curveIndex).FirstOrDefault();

            if (measurement != null)
            {
                // The ignoreStatus flag is passed on to SrtCalculation. GetSpeechThreshold calls
                // this method with true.
                SpeechPoint point = SrtCalculation.Calculate(measurement.Curve, true, ignoreStatus);

                switch (intensity)
                {
                    // Reads Value from the calculated point's intensities, so the calculated point
                    // must carry the requested intensity.
                    case SpeechResult.Threshold: speechResult = ConvertIntensity(point.Intensity1.Value).ToString();
                        break;
                    case SpeechResult.Masking: speechResult = ConvertIntensity(point.Intensity2.Value).ToString();
                        break;
                }
            }

            return speechResult;
        }

        /// <summary>
        /// Returns a threshold text for one selected speech curve. A status text from
        /// UsePointStatus takes priority over any level, SRT tests are recalculated through GetSRT,
        /// and other tests use the level of the highest-scoring point.
        /// </summary>
        public string GetSpeechThreshold(AidedCondition aidedCondition, SpeechMeasurementType speechMeasurementType, SpeechResult intensity, EarStates side, int curveIndex, IAudioMeasurement audioMeasurement)
        {
            var speechThreshold = string.Empty;
            ISpeechMeasurement measurement = audioMeasurement.Speech.SpeechMeasurements.Where(m => m.Aiding == aidedCondition
                                                                                    && m.Type == speechMeasurementType
                                                                                    && m.Side == side
                                                                                    && m.Curve.Count > 0).Where((m, index) => index == curveIndex).FirstOrDefault();

            if (measurement != null)
            {
                // The highest-scoring point decides the status check for every test type. For SRT,
                // its levels are not used.
                ISpeechPoint point = measurement.Curve.HighestScorePoint;

                if (point != null)
                {
                    // UsePointStatus writes through the ref argument. When it returns true, that
                    // written text is the result and no level is computed.
                    if (UsePointStatus(intensity, point.Status, ref speechThreshold))
                    {
                        return speechThreshold;
                    }
                    // The curveIndex and filters are passed through unchanged, so GetSRT selects
                    // the same measurement again.
                    if (speechMeasurementType == SpeechMeasurementType.SRT)
                    {
                        speechThreshold = GetSRT(aidedCondition, speechMeasurementType, intensity, side, curveIndex, audioMeasurement, true);
                    }
                    else
                    {
                        switch (intensity)
                        {
                            case SpeechResult.Threshold: speechThreshold = ConvertIntensity(point.Intensity1).ToString();
                                break;
                            case SpeechResult.Masking: speechThreshold = ConvertIntensity(point.Intensity2).ToString();
                                break;
                        }
                    }
                }
            }

            return speechThreshold;
        }

        /// <summary>
        /// Returns a cell colour for a speech table. Only Discomfort, SRT and LipRead measurements
        /// that are neither UCL nor MCL get a colour from their ambient-noise status. Everything
        /// else, including no matching curve, gets white.
        /// </summary>
        public string GetSpeechThresholdColor(AidedCondition aidedCondition, SpeechMeasurementType speechMeasurementType, SpeechResult intensity, EarStates side, int curveIndex, IAudioMeasurement audioMeasurement)
        {
            ISpeechMeasurement measurement = audioMeasurement.Speech.SpeechMeasurements.Where(m => m.Aiding == aidedCondition
                                                                                    && m.Type == speechMeasurementType
                                                                                    && m.Side == side
                                                                                    && m.Curve.Count > 0).Where((m, index) => index == curveIndex).FirstOrDefault();

            if (measurement != null)
            {
                if (!MeasCondHelper.IsUcl(measurement.MeasCond) && !MeasCondHelper.IsMcl(measurement.MeasCond))
                {
                    if (speechMeasurementType == SpeechMeasurementType.Discomfort || speechMeasurementType == SpeechMeasurementType.SRT || speechMeasurementType == SpeechMeasurementType.LipRead)
                    {
                       return GetColorFromAmbientNoiseStatus(measurement);
                    }
                }
            }

            return "#FFFFFF";
        }

        /// <summary>
        /// Uses the same selection and conditions as GetSpeechThresholdColor, but returns the path
        /// of a coloured middle-cell image instead of a colour code. The white middle-cell image is
        /// the default.
        /// </summary>
        public string GetPathToGifInColor_Mid1(AidedCondition aidedCondition, SpeechMeasurementType speechMeasurementType, SpeechResult intensity, EarStates side, int curveIndex, IAudioMeasurement audioMeasurement)
        {
            ISpeechMeasurement measurement = audioMeasurement.Speech.SpeechMeasurements.Where(m => m.Aiding == aidedCondition
                                                                                    && m.Type == speechMeasurementType
                                                                                    && m.Side == side
                                                                                    && m.Curve.Count > 0).Where((m, index) => index == curveIndex).FirstOrDefault();

            if (measurement != null)
            {
                if (!MeasCondHelper.IsUcl(measurement.MeasCond) && !MeasCondHelper.IsMcl(measurement.MeasCond))
                {
                    if (speechMeasurementType == SpeechMeasurementType.Discomfort || speechMeasurementType == SpeechMeasurementType.SRT || speechMeasurementType == SpeechMeasurementType.LipRead)
                    {
                        return GetPathToColoredMid1GifFromAmbientNoiseStatus(measurement);
                    }
                }
            }

            return "../misc/table_whitecellmid1.gif";
        }

        /// <summary>
        /// Uses the same selection and conditions as the middle-cell variant, but for the
        /// corner-cell image. The white corner-cell image is the default.
        /// </summary>
        public string GetPathToGifInColor_Corner1(AidedCondition aidedCondition, SpeechMeasurementType speechMeasurementType, SpeechResult intensity, EarStates side, int curveIndex, IAudioMeasurement audioMeasurement)
        {
            ISpeechMeasurement measurement = audioMeasurement.Speech.SpeechMeasurements.Where(m => m.Aiding == aidedCondition
                                                                                    && m.Type == speechMeasurementType
                                                                                    && m.Side == side
                                                                                    && m.Curve.Count > 0).Where((m, index) => index == curveIndex).FirstOrDefault();

            if (measurement != null)
            {
                if (!MeasCondHelper.IsUcl(measurement.MeasCond) && !MeasCondHelper.IsMcl(measurement.MeasCond))
                {
                    if (speechMeasurementType == SpeechMeasurementType.Discomfort || speechMeasurementType == SpeechMeasurementType.SRT || speechMeasurementType == SpeechMeasurementType.LipRead)
                    {
                        return GetPathToColoredCorner1GifFromAmbientNoiseStatus(measurement);
                    }
                }
            }

            return "../misc/table_whitecellcorner1.gif";
        }

        public string[] OptionTypes { get; private set; }

        /// <summary>
        /// The array order is fixed as general, speech, tone. The getter builds a new array on each
        /// read, and the setter reads indexes 0 to 2, so it needs an array of at least three
        /// elements.
        /// </summary>
        public object[] ViewOptions
        {
            get { return new object[] { _generalViewOptions, _speechViewOptions, _toneViewOptions }; }
            set
            {
                // A null slot is replaced with a new default options object, so the option fields
                // used by the lookups above are set after each assignment.
                if (value[0] == null)
                {
                    _generalViewOptions = new GeneralViewOptions();
                }
                else if (value[0] is IGeneralViewOptions)
                {
                    if (!(value[0] is IGeneralViewOptions)) throw new System.ArgumentException();
                    _generalViewOptions = value[0] as IGeneralViewOptions;
                }

                if (value[1] == null)
                {
                    _speechViewOptions = new SpeechViewOptions();
                }
                else
                {
                    // A non-null slot 1 or slot 2 that does not implement the expected interface
                    // throws ArgumentException before its field is assigned. Fields from earlier
                    // slots keep the values just set.
                    if (!(value[1] is ISpeechViewOptions)) throw new System.ArgumentException();
                    _speechViewOptions = value[1] as ISpeechViewOptions;
                }

                if (value[2] == null)
                {
                    _toneViewOptions = new ToneViewOptions();
                }
                else
                {
                    if (!(value[2] is IToneViewOptions)) throw new System.ArgumentException();
                    _toneViewOptions = value[2] as IToneViewOptions;
                }
            }
        }
    }
}
