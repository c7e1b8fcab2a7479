/*
 * Builds the display strings for a printout's tone, speech and Weber values, and reads typed print
 * attributes, for a partial provider class whose other members are defined elsewhere. The tone
 * lookups scan the measurement's audiogram list in order, matching on the first signal output and,
 * for masking and BSA values, on the requested frequency. Intensities are divided by DB10 and
 * rendered as text. The attribute helpers read raw strings from the shared _valueKeys collection
 * and fall back to the caller's default when a value is blank or cannot be parsed. Missing data
 * yields an empty string rather than an exception, except when TransducerTypeString gets a null
 * condition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram_100;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    internal partial class KeyValueProvider : IViewOptionEx, IKeyValueProvider
    {
        public enum SpeechResult
        {
            Threshold, Masking
        }

        /// <summary>
        /// Filters the speech measurements by aiding, type and a non-empty curve, and only then
        /// applies curveIndex, so the index counts matches alone. For example, if only positions 0
        /// and 2 match, curveIndex 1 selects position 2. A negative or too-large index returns an
        /// empty string. A blank description is replaced by the speech object's default
        /// description.
        /// </summary>
        public static string GetCommonDesrciption(AidedCondition aidedCondition,
            SpeechMeasurementType speechMeasurementType, int curveIndex, IAudioMeasurement audioMeasurement)
        {
            string result = string.Empty;
            var item = audioMeasurement.Speech.SpeechMeasurements
                .Where(m => m.Aiding == aidedCondition && m.Type == speechMeasurementType && m.Curve.Count > 0)
                .Where((m, index) => index == curveIndex).FirstOrDefault();
            if (item != null)
            {
                result = string.IsNullOrEmpty(item.Description) ?
                        audioMeasurement.Speech.GetDefaultDescription(item) :
                        item.Description;
            }
            return result;
        }

        /// <summary>
        /// Returns a transducer label only for the headphone and bone-conduction outputs tested
        /// below; empty measurements and other outputs give an empty string.
        /// </summary>
        private static string getTransducerInfo(IIsEmptyAndMeascond im)
        {
            if (im == null)
                return string.Empty;

            string transducer = string.Empty;
            if (im.IsEmpty == false)
            {
                if (im.MeasCond.SignalOutput1 == TSignalOutput.SoHpLeft
                    || im.MeasCond.SignalOutput1 == TSignalOutput.SoHpRight
                    || im.MeasCond.SignalOutput1 == TSignalOutput.SoBc
                    || im.MeasCond.SignalOutput1 == TSignalOutput.SoBCAltL
                    || im.MeasCond.SignalOutput1 == TSignalOutput.SoBCAltR
                    || im.MeasCond.SignalOutput1 == TSignalOutput.SoBCAltMastoid)
                {
                    // Masking is excluded here, so the result is either empty or starts with the
                    // ", " separator that TransducerTypeString prepends, which the next step
                    // strips.
                    transducer = TransducerTypeString(ResourceProvider.ACShort, im.MeasCond, false);
                    if (transducer != string.Empty && transducer.Substring(0, 2) == ", ")
                    {
                        transducer = transducer.Remove(0, 2);
                    }
                }
            }
            return transducer;
        }

        /// <summary>
        /// A frequency string that is not an integer, or a frequency missing from the Weber curve,
        /// gives an empty string instead of throwing.
        /// </summary>
        private string GetMFWeberResult(string frequency, WeberPointSortedList weberCurve)
        {
            int freq = 0;
            if (!int.TryParse(frequency, out freq))
            {
                return string.Empty;
            }
            if (!weberCurve.ContainsKey(freq))
            {
                return string.Empty;
            }
            return getWeberResult(weberCurve[freq].Result);
        }

        private string GetCalibrationDate(IAudioMeasurement meas, bool shortFormat)
        {
            return DeviceDataProvider.Instance.GetCalibrationDate(meas, shortFormat);
        }

        private string GetSerialNumber(IAudioMeasurement meas)
        {
            return DeviceDataProvider.Instance.GetSerialNumber(meas);
        }

        /// <summary>
        /// Throws ArgumentException, not ArgumentNullException, when measCond is null. If the first
        /// transducer has no label, the result is empty even when a masking transducer exists.
        /// Example: with an Insert main transducer and a Circumaural masker, the result is ", " +
        /// type + Insert label + " [" + Circumaural label + "]".
        /// </summary>
        public static string TransducerTypeString(
            string type,
            IMeasCond measCond,
            bool includeMasking)
        {
            if (measCond == null)
              throw new ArgumentException(
                StringResource.CannotBeNull,
                "measCond");

            string result = string.Empty;
            string transducer1 = TransducerString(measCond.TransType1);
            if (!string.IsNullOrEmpty(transducer1))
            {
                result = ", "
                  + type
                  + transducer1;

                // The bracketed masking transducer is added only when the second output is active,
                // its type differs from the first, the caller asked for masking, and its label is
                // non-empty.
                if (measCond.SignalOutput2
                  != TSignalOutput.SoOff
                  && measCond.TransType2
                  != measCond.TransType1
                  && includeMasking)
                {
                    string transducer2 = TransducerString(measCond.TransType2);
                    if (!string.IsNullOrEmpty(transducer2))
                    {
                        result += " [" + transducer2 + "]";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Several transducer types share one label. ttNone gives an empty string, which makes
        /// TransducerTypeString drop the whole entry. ttBoneVibrator and any type not listed fall
        /// through to the generic enum-to-string conversion.
        /// </summary>
        private static string TransducerString(TTransType transType)
        {
            switch (transType)
            {
                case TTransType.ttNone:
                    return string.Empty;

                case TTransType.ttHeadSet:
                case TTransType.ttHighFrequencyCircumAural:
                case TTransType.ttExtendedHumanSpeechHeadPhone:
                    return StringResource.Circumaural;

                case TTransType.ttCircumAural:
                case TTransType.ttSupraAural:
                case TTransType.ttSpeaker:
                    return StringResource.Supraaural;

                case TTransType.ttInsert:
                case TTransType.ttExtendedHumanSpeechInSert:
                    return StringResource.Insert;

                case TTransType.ttUserDefined1:
                    return StringResource.UserDefined1;

                case TTransType.ttUserDefined2:
                    return StringResource.UserDefined2;

                case TTransType.ttUserDefined3:
                    return StringResource.UserDefined3;

                case TTransType.ttBoneVibrator:
                default:
                    return EnumTypeConverter.ConvertToString(transType);
            }
        }

        private string GetMaskingLevelTone(IAudioMeasurement audioMeasurement, TSignalOutput transducer, int frequency)
        {
            // With the masking table placed on both sides, the masking level is read from the
            // opposite side's audiogram.
            TSignalOutput signalOutput = _toneViewOptions.MaskingTablePlacement == MaskingTablePlacement.BothSides
                ? EnumUtil.GetOtherSide(transducer)
                : transducer;
            return GetMaskingLevel(audioMeasurement, signalOutput, frequency);
        }

        /// <summary>
        /// Returns on the first audiogram in list order whose output matches, even if its curve has
        /// no point at that frequency. In that case the result is empty and later audiograms are
        /// not checked.
        /// </summary>
        private string GetMaskingLevel(IAudioMeasurement audioMeasurement, TSignalOutput transducer, int frequency)
        {
            foreach (var item in audioMeasurement.Tone.AudiogramList)
            {
                switch (item.MeasCond.SignalOutput1)
                {
                    // An alternate left or right bone-conduction audiogram also serves a request
                    // for the headphone of the same side.
                    case TSignalOutput.SoBCAltL:
                        if (transducer == TSignalOutput.SoHpLeft)
                            return GetMaskingLevel(item.Curve, frequency);
                        break;

                    case TSignalOutput.SoBCAltR:
                        if (transducer == TSignalOutput.SoHpRight)
                            return GetMaskingLevel(item.Curve, frequency);
                        break;
                }
                if (item.MeasCond.SignalOutput1 == transducer)
                    return GetMaskingLevel(item.Curve, frequency);
            }
            return string.Empty;
        }

        private string GetMaskingLevel(IList<ITonePoint> curve, int frequency)
        {
            foreach (var toneResult in curve)
            {
                // Points whose Intensity2 equals -32767 are skipped. The division is integer
                // division and truncates toward zero.
                if (toneResult.Freq1 == frequency && toneResult.Intensity2 != -32767)
                {
                    int ret = toneResult.Intensity2 / DB10;
                    return (ret).ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike the masking lookup, this keeps scanning later audiograms until one yields a
        /// non-empty value at the frequency.
        /// </summary>
        private string GetBsa(IAudioMeasurement audioMeasurement, TSignalOutput transducer, int frequency)
        {
            foreach (var toneAudiogram in audioMeasurement.Tone.AudiogramList)
            {
                string result = GetBsa(toneAudiogram, transducer, frequency);
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }
            return string.Empty;
        }

        private string GetBsa(IToneAudiogram toneAudiogram, TSignalOutput transducer, int frequency)
        {
            var so1 = toneAudiogram.MeasCond.SignalOutput1;
            // Whether an audiogram's output fits the requested transducer is left entirely to the
            // BSA predicate provider.
            if (!_bsaPredicateProvider.ShouldWeCallGetBsa(so1, transducer))
            {
                return string.Empty;
            }
            return GetBsa(toneAudiogram.Curve, frequency);
        }

        private static string GetBsa(IEnumerable<BriteMex.Plugin.Aud.ITonePoint> curve, int frequency)
        {
            foreach (var toneResult in curve)
            {
                // Reads MaskingThreshold rather than Intensity2. It skips points equal to -32767
                // and truncates like the masking level.
                if (toneResult.Freq1 == frequency && toneResult.MaskingThreshold != -32767)
                {
                    int ret = toneResult.MaskingThreshold / DB10;
                    return (ret).ToString();
                }
            }
            return string.Empty;
        }

        private string getToneDecay(ToneDecayResult toneDecay)
        {
            // UnDef maps to an empty string, and every other result is shown by its enum name.
            if (toneDecay != ToneDecayResult.UnDef)
            {
                return toneDecay.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Accepts HiUnaided, Unaided or PhoneMic, so aided conditions are excluded from these tone
        /// audiogram lookups.
        /// </summary>
        private bool MatchPtaSiiCondition(THICondition condition)
        {
            return (condition == THICondition.HiUnaided || condition == THICondition.Unaided || condition == THICondition.PhoneMic);
        }

        /// <summary>
        /// Accepts either of the two outputs, such as an AC and an IP output for one side. The loop
        /// does not break, so the last qualifying audiogram in the list wins. The result is null
        /// when none qualifies or when any link in the measurement chain is null.
        /// </summary>
        private IToneAudiogram GetToneAudiogram(IAudioMeasurement audioMeasurement, TSignalOutput signalOutputAC, TSignalOutput signalOutputIP)
        {
            IToneAudiogram ret = null;
            if (audioMeasurement != null && audioMeasurement.Tone != null && audioMeasurement.Tone.AudiogramList != null)
            {
                foreach (IToneAudiogram toneAudiogram in audioMeasurement.Tone.AudiogramList)
                {
                    if (toneAudiogram.MeasCond.SignalOutput1 == signalOutputAC || toneAudiogram.MeasCond.SignalOutput1 == signalOutputIP)
                    {
                        if (MatchPtaSiiCondition(toneAudiogram.MeasCond.Condition1)
                          && (toneAudiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.Audiogram))
                        {
                            ret = toneAudiogram;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same selection as the two-output overload, restricted to one output, and again the last
        /// match in list order is returned.
        /// </summary>
        private IToneAudiogram GetToneAudiogram(IAudioMeasurement audioMeasurement, TSignalOutput signalOutput)
        {
            IToneAudiogram ret = null;
            if (audioMeasurement != null && audioMeasurement.Tone != null && audioMeasurement.Tone.AudiogramList != null)
            {
                foreach (IToneAudiogram toneAudiogram in audioMeasurement.Tone.AudiogramList)
                {
                    if (toneAudiogram.MeasCond.SignalOutput1 == signalOutput)
                    {
                        if (MatchPtaSiiCondition(toneAudiogram.MeasCond.Condition1)
                          && (toneAudiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.Audiogram))
                        {
                            ret = toneAudiogram;
                        }
                    }
                }
            }
            return ret;
        }

        private T GetEnum<T>(string name)
        {
            return Utility.GetEnum<T>(name);
        }

        /// <summary>
        /// A blank value or a value Boolean.TryParse rejects falls back to defaultValue. TryParse
        /// accepts only "true" or "false" in any letter case, so "1" or "yes" also fall back.
        /// </summary>
        private bool GetAttributeBool(string name, bool defaultValue)
        {
            string val = Utility.GetAttribute(name, _valueKeys);
            if (string.IsNullOrWhiteSpace(val))
            {
                return defaultValue;
            }
            bool parsedVal;
            if (Boolean.TryParse(val, out parsedVal)) 
            {
                return parsedVal;
            }
            return defaultValue;
        }

        /// <summary>
        /// A blank value or a non-integer value falls back to defaultValue. Parsing uses
        /// int.TryParse with the current culture.
        /// </summary>
        private int GetAttributeInt(string name, int defaultValue)
        {
            string val = Utility.GetAttribute(name, _valueKeys);
            if (string.IsNullOrWhiteSpace(val))
            {
                return defaultValue;
            }
            int parsedVal;
            if (int.TryParse(val, out parsedVal))
            {
                return parsedVal;
            }
            return defaultValue;
        }

        /// <summary>
        /// The raw attribute string is converted to an enum by the shared Utility helper, which
        /// receives defaultValue for the fallback.
        /// </summary>
        private T GetAttribute<T>(string name, T defaultValue)
        {
            return Utility.GetEnum<T>(Utility.GetAttribute(name, _valueKeys), defaultValue);
        }

        private string GetAttribute(string name)
        {
            return Utility.GetAttribute(name, _valueKeys);
        }

        /// <summary>
        /// Serializes any object to indented XML text without an XML declaration. This suits
        /// embedding the result inside another document.
        /// </summary>
        private string CreateXML(object o)
        {
            string outXml;

            System.Xml.Serialization.XmlSerializer serial = new System.Xml.Serialization.XmlSerializer(o.GetType());

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;

            System.Xml.Serialization.XmlSerializerNamespaces xmlserialnamspace = new System.Xml.Serialization.XmlSerializerNamespaces();
            // Mapping the empty prefix to a namespace makes the serializer write it as the default
            // namespace, instead of adding its usual xsi and xsd declarations.
            xmlserialnamspace.Add("", "http://schemas.vendor.example/lib/");

            StringWriter textWriter = new StringWriter();
            // The XmlWriter must be disposed before the StringWriter is read, because disposing
            // flushes the buffered output into it.
            using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
            {
                serial.Serialize(xmlWriter, o, xmlserialnamspace);
            }
            outXml = textWriter.ToString();
            textWriter.Close();
            return outXml;
        }
    }
}
