/*
 * Builds flat, XML-serializable rows that describe speech test results for printed tables. There
 * are two static factories: one works from a measurement condition alone, the other from a stored
 * speech measurement. Both fill the shared columns first through FillSpMeasXMLWithMc. The static
 * lookup arrays turn enum values into display strings by numeric position, so their order has to
 * match the enums they index. The measurement overload then adds levels, status, scores and an
 * optional description taken from the first curve point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.D3DBase;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech;
using BriteMex.Plugin.Aud.UI.Speech.View;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class SpeechMeasurementXML
    {
        /// <summary>
        /// Marks a score or level that was not measured; such levels print as empty text and such
        /// scores are not filled.
        /// </summary>
        private const int NotTestedValue = -32767;

        /// <summary>
        /// Maps an ear side to the color name of a level column, with bone and none getting
        /// Transparent. A side that is not among these five keys makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        static SortedList<EarStates, string> colorConverter = new SortedList<EarStates, string>
        {
            {EarStates.None, "Transparent"},
            {EarStates.Bone, "Transparent"},
            {EarStates.Left, "Blue"},
            {EarStates.Right, "Red"},
            {EarStates.Both, "Black"}
        };
        /// <summary>
        /// Indexed by the numeric transducer value; a value outside 0 to 4 throws
        /// IndexOutOfRangeException.
        /// </summary>
        static String[] transducerConverter = new string[5]
        {
            StringResource.AirConductor,
            StringResource.AirConductor,
            StringResource.AirConductor,
            StringResource.BoneConductor,
            StringResource.SoundField
        };
        /// <summary>
        /// Indexed by the numeric aided condition: position 0 prints nothing, and the next two
        /// print 1 and 2.
        /// </summary>
        static String[] aidingConverter = new string[3]
        {
            "",
            "1",
            "2"
        };
        /// <summary>
        /// Indexed by the numeric speech measurement type; the sixth position prints an empty test
        /// name.
        /// </summary>
        static String[] testTypeConverter = new string[6]
        {
            StringResource.SDT,
            StringResource.SRT,
            StringResource.MostComfortableLevel,
            StringResource.UnComfortableLevel,
            StringResource.WRS,
            ""
        };
        /// <summary>
        /// Turns ear flags into short side texts; only left, right and both have entries.
        /// </summary>
        static GenericEnumFlag2TextConverter SideConverter = new GenericEnumFlag2TextConverter
        {
            Texts = new Dictionary<int, object>
            {
                {(int)EarStates.Left, StringResource.EarL},
                {(int)EarStates.Right, StringResource.EarR},
                {(int)EarStates.Both, StringResource.EarB}
            }
        };


        [XmlAttribute]
        public int Index { get; set; }
        [XmlAttribute]
        public int StoreIndex { get; set; }
        [XmlAttribute]
        public string Test { get; set; }
        [XmlAttribute]
        public EarStates Ear { get; set; }
        [XmlAttribute]
        public string EarText { get; set; }
        [XmlAttribute]
        public string Score { get; set; }
        [XmlAttribute]
        public string LeftLevel { get; set; }
        [XmlAttribute]
        public string LeftLevelColor { get; set; }
        [XmlAttribute]
        public string RightLevel { get; set; }
        [XmlAttribute]
        public string RightLevelColor { get; set; }
        [XmlAttribute]
        public string SNR { get; set; }
        [XmlAttribute]
        public TPointStatus PointStatus { get; set; }
        [XmlAttribute]
        public Status AmbientNoiseStatusStatus { get; set; }
        [XmlAttribute]
        public string Transducer { get; set; }
        [XmlAttribute]
        public string Aided { get; set; }
        [XmlAttribute]
        public string Info { get; set; }
        [XmlAttribute]
        public string WordsScore { get; set; }

        public SpeechMeasurementXML()
        {
        }
        

        /// <summary>
        /// Creates a row for a condition with no measured point, so only the shared columns are
        /// filled; isEmpty is passed on, inverted, to the legend text.
        /// </summary>
        public static SpeechMeasurementXML GetSpeechMeasurementXML(IMeasCond mc, bool isEmpty)
        {
            var speechMeasurementXml = new SpeechMeasurementXML();
            FillSpMeasXMLWithMc(ref speechMeasurementXml, mc, isEmpty);
            return speechMeasurementXml;
        }

        /// <summary>
        /// Fills the columns that both factories share; the measurement factory later replaces Info
        /// when the measurement has a description.
        /// </summary>
        private static void FillSpMeasXMLWithMc(ref SpeechMeasurementXML measXML, IMeasCond mc, bool isEmpty)
        {
            measXML.Test = testTypeConverter[(int)mc.SpeechMeasurementType];
            measXML.Ear = SpeechTableHandlerBase.GetEarstates(mc);
            measXML.EarText = (String)SideConverter.Convert(measXML.Ear, null, null, null);
            measXML.LeftLevelColor = colorConverter[MeasCondHelper.GetSide(mc.SignalOutput1)];
            measXML.RightLevelColor = colorConverter[MeasCondHelper.GetSide(mc.SignalOutput2)];
            // SNR stays null, and so its attribute is left out of the XML, unless the condition
            // uses an SNR mode.
            if (mc.SpeechMeasurementSnrMode != SnrMode.NonSnr)
            {
                measXML.SNR = mc.SpeechMeasurementSNRinDB.ToString();
            }
            measXML.Transducer = transducerConverter[(int)MeasCondHelper.GetTransducerViaStimulusOutput(mc)];
            measXML.Aided = aidingConverter[(int)mc.Condition1.AidedConditionFromTHICondition()];
            measXML.Info = SpeechMeasurementAll.CreateLegendTextEx(mc, true, !isEmpty);
        }

        /// <summary>
        /// Creates a row from a stored measurement using only its first curve point. StoreIndex
        /// records the measurement's own index, while Index keeps its default.
        /// </summary>
        public static SpeechMeasurementXML GetSpeechMeasurementXML(ISpeechMeasurement measurement, bool isEmpty)
        {
            var speechMeasurementXml = new SpeechMeasurementXML();

            ISpeechPoint point = measurement.Curve[0];
            var mc = measurement.MeasCond;
            FillSpMeasXMLWithMc(ref speechMeasurementXml, mc, isEmpty);
            speechMeasurementXml.StoreIndex = measurement.Index;

            // Scores are filled only for word recognition tests that have a measured score; for
            // other types, Score and WordsScore stay null.
            if (mc.SpeechMeasurementType == BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.WRS
                && point.Score != NotTestedValue)
            {
                speechMeasurementXml.Score = measurement.Curve[0].ScorePercentage.ToString();
                speechMeasurementXml.WordsScore = CalculateAllCorrectScore(measurement);
            }

            // Levels are divided by ten before printing, so a stored 650 prints as 65.
            speechMeasurementXml.LeftLevel = point.Intensity1 != NotTestedValue ? (point.Intensity1 / 10).ToString() : "";
            // A channel the helper reports as noise is wrapped in brackets, so 40 becomes [40].
            if (MeasCondHelper.IsChannel1Noise(mc, point.Intensity1))
            {
                speechMeasurementXml.LeftLevel = "[" + speechMeasurementXml.LeftLevel + "]";
            }
            speechMeasurementXml.RightLevel = point.Intensity2 != NotTestedValue ? (point.Intensity2 / 10).ToString() : "";
            if (MeasCondHelper.IsChannel2Noise(mc, point.Intensity2))
            {
                speechMeasurementXml.RightLevel = "[" + speechMeasurementXml.RightLevel + "]";
            }
            speechMeasurementXml.PointStatus = point.Status;
            // Comfort and discomfort level tests carry no ambient noise check, so they are always
            // marked NotTested.
            if (!MeasCondHelper.IsMcl(mc) && !MeasCondHelper.IsUcl(mc))
            {
                speechMeasurementXml.AmbientNoiseStatusStatus = point.AmbientNoiseStatus.Status;
            }
            else
            {
                speechMeasurementXml.AmbientNoiseStatusStatus = Status.NotTested;
            }
            if (mc.SpeechMeasurementSnrMode != SnrMode.NonSnr)
            {
                speechMeasurementXml.SNR = mc.SpeechMeasurementSNRinDB.ToString();
            }
            // A non-empty description replaces the legend text built by FillSpMeasXMLWithMc.
            if (!String.IsNullOrEmpty(measurement.Description))
            {
                speechMeasurementXml.Info = measurement.Description;
            }

           
            return speechMeasurementXml;
        }

        /// <summary>
        /// Returns, as a whole percentage string, the share of presented sentences in which every
        /// item was scored. A sentence counts only when it has items and all of them scored, and
        /// sentences that were not presented are ignored. For example, 3 fully correct out of 4
        /// presented gives 75%.
        /// </summary>
        private static string CalculateAllCorrectScore(ISpeechMeasurement measurement)
        {
            string score = string.Empty;
            double nOfCorrectLines = 0;
            double nOfpresentedLines = 0;
            measurement.Curve[0].InternalSpeechSentenceList.SentenceDataList.ToList()
                .ForEach(sentenceData =>
                             {
                                 if (sentenceData.HasBeenPresented)
                                 {
                                     if (sentenceData.TotalCount > 0 && sentenceData.ScoreCount > 0)
                                     {
                                         if (sentenceData.TotalCount == sentenceData.ScoreCount)
                                         {
                                             nOfCorrectLines++;
                                         }
                                     }
                                     nOfpresentedLines++;
                                 }
                             });
            
             // With no fully correct sentence, the result is empty rather than 0%. Math.Round
             // rounds halves to even, so 1 of 8 (12.5) prints as 12%.
             if (nOfCorrectLines > 0 && nOfpresentedLines > 0)
            {
                score = String.Format("{0}%", Math.Round((nOfCorrectLines/nOfpresentedLines) * 100).ToString());
            }
            else
            {
                score = String.Empty;
            }

            return score;
        }
    }
}
