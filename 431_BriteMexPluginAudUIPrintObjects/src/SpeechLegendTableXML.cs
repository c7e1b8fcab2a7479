using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using SDP = BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class SpeechLegendTableXML
    {
        /// <summary>
        /// Creates an empty SpeechLegendTableXML
        /// </summary>
        public SpeechLegendTableXML()
        {
            SpeechLegends = new List<SpeechLegendXML>();
        }

        [XmlArray]
        public List<SpeechLegendXML> SpeechLegends { get; set; }

        /// <summary>
        /// Decides whether a legend entry is shown for the given measurement condition
        /// </summary>
        /// <param name="mc">The measurement condition to check</param>
        /// <param name="viewType">If set to ViewType.SPLInfinityOnly an entry is only shown if its
        /// aided condition matches aidedcondition</param>
        /// <param name="aidedcondition">The condition to use when viewType is ViewType.SPLInfinityOnly</param>
        /// <param name="wrsOnly">If set, only WRS measurements are shown</param>
        /// <returns></returns>
        private static bool showSpeechLegend(IMeasCond mc, ViewType viewType, AidedCondition aidedcondition, bool wrsOnly)
        {
            if (wrsOnly && (mc.SpeechMeasurementType != SpeechMeasurementType.Wrs))
            {
                return false;
            }
            if (viewType == ViewType.SPLInfinityOnly && aidedcondition != mc.Condition1.AidedConditionFromTHICondition())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills a SpeechLegendTableXML with the aided conditions and information from the feedback on the
        /// speech plugin
        /// </summary>
        /// <param name="measurements"></param>
        /// <param name="viewType">If set to ViewType.SPLInfinityOnly an entry will only be added if the condition
        /// came with noise level at SPLInfinity</param>
        /// <param name="aidedcondition">The condition to use when viewType is ViewType.SPLInfinityOnly</param>
        /// <returns></returns>
        public static SpeechLegendTableXML
        GetSpeechLegendTableXML(IEnumerable<ISpeechMeasurement> measurements, ViewType viewType, AidedCondition aidedcondition, bool wrsOnly, int maxRows)
        {
            // Zero or a negative number means no row limit.
            if (maxRows <= 0)
            {
                maxRows = int.MaxValue;
            }

            List<ISpeechMeasurement> missingSpeechMeasurements = measurements.ToList();
            SpeechLegendTableXML table = new SpeechLegendTableXML();
            int measNo = 1;

            // Rows follow the configured condition order. measNo counts every configured
            // condition, even hidden ones, so a legend's index stays tied to its slot in the
            // configuration.
            foreach (PersistedMeasCond speechMeasCond in SpeechMeasurementSettings.Instance.SpeechMeasConds.MeasConds)
            {
                if (table.SpeechLegends.Count >= maxRows)
                {
                    break;
                }

                var speechMeasurement = missingSpeechMeasurements.FirstOrDefault((m) => SpeechTableHandlerBase.MatchesMeascond(m.MeasCond, speechMeasCond.ToValidatedMeasCond()));
                // The stored measurement's own condition is preferred; the configured condition is
                // used when nothing was measured.
                IMeasCond testMeasurement = speechMeasurement != null ? speechMeasurement.MeasCond : speechMeasCond.ToValidatedMeasCond();

                if (showSpeechLegend(testMeasurement, viewType, aidedcondition, wrsOnly))
                {
                    SpeechLegendXML legend = speechMeasurement != null ?
                        SpeechLegendXML.GetSpeechLegendMeasurementXML(speechMeasurement) :
                        SpeechLegendXML.GetSpeechLegendMeasurementXML(speechMeasCond.ToValidatedMeasCond());
                    legend.Index = measNo;
                    table.SpeechLegends.Add(legend);
                }

                // Removal with a null measurement is harmless and ensures matched measurements are
                // not listed again below.
                missingSpeechMeasurements.Remove(speechMeasurement);
                ++measNo;
            }

            // This happens when measurements are present in speechLegendList
            // that are not on current panel and tables config
            foreach (ISpeechMeasurement speechLegendMeasurement in missingSpeechMeasurements)
            {
                if (table.SpeechLegends.Count >= maxRows)
                {
                    break;
                }
                if (showSpeechLegend(speechLegendMeasurement.MeasCond, viewType, aidedcondition, wrsOnly))
                {
                    SpeechLegendXML legend = SpeechLegendXML.GetSpeechLegendMeasurementXML(speechLegendMeasurement);
                    legend.Index = measNo;
                    table.SpeechLegends.Add(legend);
                }
                ++measNo;
            }

            return table;
        }
    }
}
