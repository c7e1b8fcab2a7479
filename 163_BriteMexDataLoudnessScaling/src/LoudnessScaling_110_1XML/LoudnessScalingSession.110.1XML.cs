/*
 * Presents the 110_1 session as XML and converts between the two through a pair of implicit
 * operators. Toward XML, Noah2Xml merges each frequency's raw points, its excluded points and its
 * comment into one list of flagged points, and it keeps only frequencies that have a set value.
 * Back again, Xml2Noah splits the flagged points into raw data and excluded-point entries and
 * writes the comments back by position. Settings and extended conditions are passed across as the
 * same objects in both directions, not copied.
 */
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using System;
using BriteMex.Data.Common;
using NorsaVel.DeepClone;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML
{
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.LoudnessScaling_L, BriteMex.Data.Common.NoahDataPart.Xml, 100, 1, 9651)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.LoudnessScaling_R, BriteMex.Data.Common.NoahDataPart.Xml, 100, 1, 9651)]
    public class LoudnessScalingSession:IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:LoudnessScaling_110_1XML";

        /// <summary>
        /// Holds one entry per measurement; both converters index it at 0 and 1.
        /// </summary>
        private LoudnessScaling_110_1XML.TLSMeasurement2 loudnessScaling = new TLSMeasurement2();
        public LoudnessScaling_110_1XML.TLSMeasurement2 LoudnessScaling
        {
            get { return loudnessScaling; }
            set { loudnessScaling = value; }
        }

        /// <summary>
        /// Starts with unset values and is replaced by the source session's own instance during
        /// conversion.
        /// </summary>
        private LoudnessScaling_110.TLSExtendedMeasCond extendedMeasCond = new LoudnessScaling_110.TLSExtendedMeasCond();
        public LoudnessScaling_110.TLSExtendedMeasCond ExtendedMeasCond
        {
            get { return extendedMeasCond; }
            set { extendedMeasCond = value; }
        }

        private LoudnessScaling_110_1.LoudnessScalingMeasurementSetting measurementSettings = new LoudnessScaling_110_1.LoudnessScalingMeasurementSetting();
        public LoudnessScaling_110_1.LoudnessScalingMeasurementSetting MeasurementSettings
        {
            get { return measurementSettings; }
            set { measurementSettings = value; }
        }

        public static implicit operator LoudnessScalingSession(LoudnessScaling_110_1.LoudnessScalingSession loudnessScalingSession)
        {
            LoudnessScalingSession res = new LoudnessScalingSession();
            Noah2Xml(loudnessScalingSession, res);
            return res;
        }

        protected static void Noah2Xml(
            LoudnessScaling_110_1.LoudnessScalingSession loudnessScalingSession,
            LoudnessScalingSession loudnessScalingSessionXML)
        {
            // Assigns the same instances, so later changes to either session's settings or
            // conditions show up in the other.
            loudnessScalingSessionXML.extendedMeasCond = loudnessScalingSession.ExtendedMeasCond;
            loudnessScalingSessionXML.MeasurementSettings = loudnessScalingSession.MeasurementSettings;
            
            // The loop below indexes entries 0 and 1 of this fresh collection directly.
            loudnessScalingSessionXML.LoudnessScaling = new TLSMeasurement2();
            
            for(int i=0; i<2; ++i)
            {
                // Only the first 2 measurements and their first 11 frequencies are read, so the
                // source must hold at least that many.
                loudnessScalingSessionXML.LoudnessScaling[i].dBWeighting = loudnessScalingSession.LoudnessScaling[i].dBWeighting;
                loudnessScalingSessionXML.LoudnessScaling[i].Signal = loudnessScalingSession.LoudnessScaling[i].Signal;
                loudnessScalingSessionXML.LoudnessScaling[i].SignalOutput = loudnessScalingSession.LoudnessScaling[i].SignalOutput;

                for(int j=0; j<11;++j )
                {
                    LoudnessScaling_100.TLSMeasurementOneFreq sourceFreq = loudnessScalingSession.LoudnessScaling[i].Data[j];
                    TLSMeasurementOneFreq destFreq = new TLSMeasurementOneFreq();

                    destFreq.Frequency = sourceFreq.Frequency;
                    destFreq.Norm = sourceFreq.Norm;
                    // Norm and ScalingResult are shared objects, not copies.
                    destFreq.ScalingResult = sourceFreq.ScalingResult;
                    if (i == 0)
                    {
                        destFreq.Comment = loudnessScalingSession.Measument1Comments[j].Comment;
                    }
                    else
                    {
                        destFreq.Comment = loudnessScalingSession.Measument2Comments[j].Comment;
                    }

                    // Every stored point is copied, including unset -32767 ones, and each is
                    // flagged as kept.
                    for (int k = 0; k < sourceFreq.RawData.Count; ++k)
                    {
                        destFreq.RawData.Add(new TLSPointExt() { Level = sourceFreq.RawData[k].Level, Loudness = sourceFreq.RawData[k].Loudness, Excluded=false});
                    }

                    // Scans all entries for this measurement and frequency; if several match, all
                    // of their points are appended after the kept ones.
                    foreach (LoudnessScaling_110_1.ExcludedPointsInfo excludedInfo in loudnessScalingSession.ExcludedPointsInfo)
                    {
                        if (excludedInfo.MeasurementRefIndex == i && excludedInfo.FrequencyRefIndex == j)
                        {
                            foreach (LoudnessScaling_100.TLSPoint excludedPoint in excludedInfo.ExcludedPoints)
                            {
                                destFreq.RawData.Add(new TLSPointExt() { Level = excludedPoint.Level, Loudness = excludedPoint.Loudness, Excluded = true });
                            }
                        }
                    }

                    // Frequencies whose value is -32767 are dropped, so Data can hold fewer than
                    // 11 entries and later ones move up. For example, if frequency 3 is unset,
                    // Data[3] holds source frequency 4.
                    if (destFreq.IsValid())
                    {
                        loudnessScalingSessionXML.LoudnessScaling[i].Data.Add(destFreq);
                    }
                }
            }
        }

        public static implicit operator LoudnessScaling_110_1.LoudnessScalingSession(LoudnessScalingSession loudnessScalingSessionXML)
        {
            LoudnessScaling_110_1.LoudnessScalingSession res = new LoudnessScaling_110_1.LoudnessScalingSession();
            Xml2Noah(loudnessScalingSessionXML, res);
            return res;
        }

        /// <summary>
        /// Fills a freshly created 110_1 session. Positions come from the order of the XML Data
        /// list, so the frequency at XML index j lands in slot j, and its excluded points and
        /// comment are filed under j as well.
        /// </summary>
        protected static void Xml2Noah(
            LoudnessScalingSession loudnessScalingSessionXML,
            LoudnessScaling_110_1.LoudnessScalingSession loudnessScalingSession110_1)
        {
            loudnessScalingSession110_1.MeasurementSettings = loudnessScalingSessionXML.MeasurementSettings;
            loudnessScalingSession110_1.ExtendedMeasCond = loudnessScalingSessionXML.ExtendedMeasCond;


            for (int i = 0; i < 2; ++i)
            {
                loudnessScalingSession110_1.LoudnessScaling[i].dBWeighting = loudnessScalingSessionXML.LoudnessScaling[i].dBWeighting;
                loudnessScalingSession110_1.LoudnessScaling[i].Signal = loudnessScalingSessionXML.LoudnessScaling[i].Signal;
                loudnessScalingSession110_1.LoudnessScaling[i].SignalOutput = loudnessScalingSessionXML.LoudnessScaling[i].SignalOutput;
                

                int frequencyCount = loudnessScalingSessionXML.LoudnessScaling[i].Data.Count;
                for (int j = 0; j < frequencyCount; ++j)
                {
                    TLSMeasurementOneFreq sourceFreq = loudnessScalingSessionXML.LoudnessScaling[i].Data[j];
                    // Writes into the existing slot of the new session rather than adding one.
                    LoudnessScaling_100.TLSMeasurementOneFreq destFreq = loudnessScalingSession110_1.LoudnessScaling[i].Data[j];

                    destFreq.Frequency = sourceFreq.Frequency;
                    destFreq.Norm = sourceFreq.Norm;
                    destFreq.ScalingResult = sourceFreq.ScalingResult;

                    LoudnessScaling_110_1.ExcludedPointsInfo excludedPointsInfo = new LoudnessScaling_110_1.ExcludedPointsInfo();
                    excludedPointsInfo.FrequencyRefIndex = j;
                    excludedPointsInfo.MeasurementRefIndex = i;
                    // Excluded points go to their own entry. Kept points fill RawData only while
                    // it holds fewer than 50, and any beyond that are dropped. Both lists receive
                    // the same TLSPointExt objects, flag included.
                    for (int k = 0; k < sourceFreq.RawData.Count; ++k)
                    {
                        if (sourceFreq.RawData[k].Excluded)
                        {
                            excludedPointsInfo.ExcludedPoints.Add(sourceFreq.RawData[k]);
                        }
                        else if (destFreq.RawData.Count < 50)
                        {
                            destFreq.RawData.Add(sourceFreq.RawData[k]);
                        }
                    }

                    // An entry is recorded only when it has points, so frequencies without
                    // exclusions leave no entry.
                    if (excludedPointsInfo.ExcludedPoints.Count > 0)
                    {
                        loudnessScalingSession110_1.ExcludedPointsInfo.Add(excludedPointsInfo);
                    }
                    // Measurement 0 uses Measument1Comments and measurement 1 uses
                    // Measument2Comments, mirroring Noah2Xml.
                    if (i == 0)
                    {
                        loudnessScalingSession110_1.Measument1Comments[j].Comment = sourceFreq.Comment;
                    }
                    else
                    {
                        loudnessScalingSession110_1.Measument2Comments[j].Comment = sourceFreq.Comment;
                    }
                }
            }
        }

        #region IFriendlyConverter

        object IFriendlyConverter.Convert()
        {
            // Runs the implicit operator to the 110_1 session, which fills it through Xml2Noah.
            return (LoudnessScaling_110_1.LoudnessScalingSession)this;
        }

        #endregion
    }
}
