/*
 * Converts a 200_1 session to and from a flat XML layout in which each of six curves is one
 * TEOAECurve. To serialize, the implicit operator walks the curves by index and merges three parts
 * into each XML curve: the base curve fields from TeOae, the extension fields from TeOaeExt, and
 * the extension's measurement setup. To deserialize, a second operator runs overloads of the same
 * three Copy methods in the reverse direction, splitting each XML curve back into its base curve
 * and its extension. Band statistics are rebuilt as new objects on each side because the two sides
 * use different statistics types. Initialize lets a subclass take over a finished XML session by
 * copying its elements.
 */
using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeOae200;
using BriteMex.Data.Oae.TeSeCommon200_1;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Oae.TeOae200_1XML
{
    /// <summary>
    /// Both attributes read the constant below. A subclass that redeclares nameSpace gets its own
    /// namespace on its own attributes.
    /// </summary>
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    public class TeOaeSession : IFriendlyConverter
    {
        /// <summary> TeOae200_1xml namespace, making code more readable </summary>
        public const string nameSpace = "urn:schemas-jaldera-com:TeOae200_1XML";
        /// <summary>
        /// Starts with six curve slots, which the conversion fills in place instead of replacing.
        /// </summary>
        private TeOaeCurve6 teOaeCurve6 = new TeOaeCurve6();
        public TeOaeCurve6 TeOaeCurve6
        {
            get { return teOaeCurve6; }
            set { teOaeCurve6 = value; }
        }

        object IFriendlyConverter.Convert() // See documentation in IFriendlyConverter
        {
            // Reuses the deserialization operator below to produce the 200_1 session.
            return (TeOae200_1.TeOaeSession)this;
        }

        /// <summary> For serialization. </summary>
        public static implicit operator TeOaeSession(TeOae200_1.TeOaeSession teOaeSession200_1)
        {
            // The new session's curves come from its own TeOaeCurve6, so the loop writes into
            // existing slot objects.
            TeOaeSession teOaeSessionXml = new TeOaeSession();
            // The loop bound comes from the source's TeOae. TeOaeExt and TeOaeCurve6 are read at
            // the same index, so each must have at least that many entries. With six curves, the
            // index runs 0 to 5 and pairs base curve i with extension curve i.
            for (int index = 0; index < teOaeSession200_1.TeOae.Count; index++)
            {
                CopyPublicInfo(teOaeSessionXml.TeOaeCurve6[index],
                    teOaeSession200_1.TeOae[index] );
                // The extension half goes into the same XML curve as the base half, so one XML
                // element carries both.
                CopyPrivateInfo(teOaeSessionXml.TeOaeCurve6[index],
                    teOaeSession200_1.TeOaeExt[index]);
                CopyMeasurementSetup(teOaeSessionXml.TeOaeCurve6[index].MeasurementSetup,
                    teOaeSession200_1.TeOaeExt[index].TeMeasurementSetup);
            }
            return teOaeSessionXml;
        }

        private static void CopyPublicInfo(TEOAECurve target, TTeOAECurve source)
        {
            // The mask values are written through the TeSeCommon.TTeSOAECurve members, and the
            // reverse copy reads them through the same cast, so both directions use the same
            // members.
            target.AccMeas = source.AccMeas;
            ((TeSeCommon.TTeSOAECurve)target).MaskFreq = source.MaskFreq;
            ((TeSeCommon.TTeSOAECurve)target).MaskLevel = source.MaskLevel;
            ((TeSeCommon.TTeSOAECurve)target).MaskSignal = source.MaskSignal;
            target.NrLevel = source.NrLevel;
            target.RejMeas = source.RejMeas;
            target.LinAquisMode = source.LinAquisMode;
            // The base curve's samples go to the inherited SampleA and SampleB. The extension's
            // samples go to SampleA1024 and SampleB1024 in CopyPrivateInfo, keeping the two sets
            // apart.
            target.SampleA = source.SampleA;
            target.SampleB = source.SampleB;
            target.StimAdj = source.StimAdj;
            target.StimLevel = source.StimLevel;
            target.StimPar = source.StimPar;
            target.StimSuppress = source.StimSuppress;
            target.SamplePeriod = source.SamplePeriod;
        }

        private static void CopyPrivateInfo(TEOAECurve target, TTeSeCommonCurveExt source)
        {
            target.TeSOaeResult = source.TeSOaeResult;
            target.LenCurveComment = source.LenCurveComment;
            target.CurveComment = source.CurveComment;
            target.FrequencyResolution = source.FrequencyResolution;
            target.Noise = source.Noise;
            target.Signal = source.Signal;
            target.Time = source.Time;
            target.Timestamp = source.Timestamp;
            target.SampleA1024 = source.SampleA;
            target.SampleB1024 = source.SampleB;
            // The statistics cannot be assigned as they are, because the XML side uses
            // TeBandStatistic, so each entry is converted.
            target.BandStatistics = ToNoahBandStatistics8(source.BandStatistics);
            target.OverAllStatistics = NoahToXmlBandStatistics(source.OverAllStatistics);
        }

        private static void CopyMeasurementSetup(TeMeasurementSetup target, TeOae200_1.TTeMeasurementSetup source)
        {
            target.DeviceSerialNo = source.DeviceSerialNo;
            target.CalibrationDate = source.CalibrationDate;
            // AcceptanceCriteria is assigned directly. The XML setup derives from the 200_1 setup
            // and inherits the same TAcceptanceCriteriaPerBand8 property, so no per-band
            // conversion happens here.
            target.AcceptanceCriteria = source.AcceptanceCriteria;
            target.ArtifactRejectLevel = source.ArtifactRejectLevel;
            target.LenMeasurementTitle = source.LenMeasurementTitle;
            target.MeasurementTitle = source.MeasurementTitle;
            target.NoOfAcceptedSweeps = source.NoOfAcceptedSweeps;
            target.StopWhenAccepted = source.StopWhenAccepted;
            target.SweepRate = source.SweepRate;
            target.Timeout = source.Timeout;
            target.TimeoutEnabled = source.TimeoutEnabled;
            target.ToneBurstFrequency = source.ToneBurstFrequency;
            target.MaxLevelCorrection = source.MaxLevelCorrection;
        }

        private static TeBandStatistics8 ToNoahBandStatistics8(TeSeCommon200_1.TBandStatistics8 commonStatistics)
        {
            // A fresh eight-slot array. Each source entry fills the slot with the same index; for
            // example, source entry 3 becomes a new TeBandStatistic in slot 3.
            TeBandStatistics8 noahStats = new TeBandStatistics8();
            for(int index=0;index < commonStatistics.Count;index++)
            {
                noahStats[index] = NoahToXmlBandStatistics(commonStatistics[index]);
            }
            return noahStats;
        }

        private static TeBandStatistic NoahToXmlBandStatistics(TeSeCommon200_1.TBandStatistics commonStatistics)
        {
            // Copies only Correlation, EmissionStrength, Frequency, SNRatio and Accepted. Any
            // other member of the source statistics is not carried into the XML entry.
            return new TeBandStatistic()
            {
                Correlation = commonStatistics.Correlation,
                EmissionStrength = commonStatistics.EmissionStrength,
                Frequency = commonStatistics.Frequency,
                SNRatio = commonStatistics.SNRatio,
                Accepted = commonStatistics.Accepted
            };
        }

        /// <summary> For Deserialization. </summary>
        public static implicit operator TeOae200_1.TeOaeSession(TeOaeSession teOaeSessionXml)
        {
            // A new 200_1 session whose TeOae and TeOaeExt slots already exist, so the loop fills
            // them in place.
            TeOae200_1.TeOaeSession teOaeSession200_1 = new TeOae200_1.TeOaeSession();
            // Here the bound comes from the XML side, so TeOae and TeOaeExt must have at least as
            // many entries as TeOaeCurve6.
            for (int index=0;index<teOaeSessionXml.TeOaeCurve6.Count;index++)
            {
                CopyPublicInfo(teOaeSession200_1.TeOae[index],
                    teOaeSessionXml.TeOaeCurve6[index]);
                // This upcast matches the overload that takes the extension as its target, so the
                // direction of the copy follows from the argument types.
                CopyPrivateInfo((TTeSeCommonCurveExt)teOaeSession200_1.TeOaeExt[index],
                    teOaeSessionXml.TeOaeCurve6[index]);
                CopyMeasurementSetup(teOaeSession200_1.TeOaeExt[index].TeMeasurementSetup, 
                    teOaeSessionXml.TeOaeCurve6[index].MeasurementSetup);
            }
            return teOaeSession200_1;
        }

        /// <summary>
        /// Mirrors the serializing CopyPublicInfo, reading the mask values through the same
        /// TeSeCommon.TTeSOAECurve cast.
        /// </summary>
        private static void CopyPublicInfo(TTeOAECurve target, TEOAECurve source)
        {
            target.AccMeas = source.AccMeas;
            target.MaskFreq = ((TeSeCommon.TTeSOAECurve)source).MaskFreq;
            target.MaskLevel = ((TeSeCommon.TTeSOAECurve)source).MaskLevel;
            target.MaskSignal = ((TeSeCommon.TTeSOAECurve)source).MaskSignal;
            target.NrLevel = source.NrLevel;
            target.RejMeas = source.RejMeas;
            target.LinAquisMode = source.LinAquisMode;
            target.SampleA = source.SampleA;
            target.SampleB = source.SampleB;
            target.StimAdj = source.StimAdj;
            target.StimLevel = source.StimLevel;
            target.StimPar = source.StimPar;
            target.StimSuppress = source.StimSuppress;
            target.SamplePeriod = source.SamplePeriod;
        }

        private static void CopyPrivateInfo(TTeSeCommonCurveExt target, TEOAECurve source)
        {
            target.TeSOaeResult = source.TeSOaeResult;
            target.LenCurveComment = source.LenCurveComment;
            target.CurveComment = source.CurveComment;
            target.FrequencyResolution = source.FrequencyResolution;
            target.Noise = source.Noise;
            target.Signal = source.Signal;
            target.Time = source.Time;
            target.Timestamp = source.Timestamp;
            // Moves SampleA1024 and SampleB1024 back into the extension's SampleA and SampleB, the
            // reverse of the mapping used when serializing.
            target.SampleA = source.SampleA1024;
            target.SampleB = source.SampleB1024;
            // Converts each statistics entry back into a new common TBandStatistics.
            target.BandStatistics = XMLToNoahBandStatistics8(source.BandStatistics);
            target.OverAllStatistics = XmlToNoahBandStatistics(source.OverAllStatistics);
        }

        /// <summary>
        /// Copies the same thirteen setup fields as the serializing overload, in the other
        /// direction.
        /// </summary>
        private static void CopyMeasurementSetup(TeOae200_1.TTeMeasurementSetup target, TeMeasurementSetup source)
        {
            target.DeviceSerialNo = source.DeviceSerialNo;
            target.CalibrationDate = source.CalibrationDate;
            target.AcceptanceCriteria = source.AcceptanceCriteria;
            target.ArtifactRejectLevel = source.ArtifactRejectLevel;
            target.LenMeasurementTitle = source.LenMeasurementTitle;
            target.MeasurementTitle = source.MeasurementTitle;
            target.NoOfAcceptedSweeps = source.NoOfAcceptedSweeps;
            target.StopWhenAccepted = source.StopWhenAccepted;
            target.SweepRate = source.SweepRate;
            target.Timeout = source.Timeout;
            target.TimeoutEnabled = source.TimeoutEnabled;
            target.ToneBurstFrequency = source.ToneBurstFrequency;
            target.MaxLevelCorrection = source.MaxLevelCorrection;
        }

        private static TeSeCommon200_1.TBandStatistics8 XMLToNoahBandStatistics8(TeBandStatistics8 commonStatistics)
        {
            // Built slot by slot from the XML entries, copying the same five fields as
            // NoahToXmlBandStatistics.
            TeSeCommon200_1.TBandStatistics8 noahStats = new TeSeCommon200_1.TBandStatistics8();
            for (int index = 0; index < commonStatistics.Count; index++)
            {
                noahStats[index] = XmlToNoahBandStatistics(commonStatistics[index]);
            }
            return noahStats;
        }

        private static TeSeCommon200_1.TBandStatistics XmlToNoahBandStatistics(TeBandStatistic commonStatistics)
        {
            return new TeSeCommon200_1.TBandStatistics()
            {
                Correlation = commonStatistics.Correlation,
                EmissionStrength = commonStatistics.EmissionStrength,
                Frequency = commonStatistics.Frequency,
                SNRatio = commonStatistics.SNRatio,
                Accepted = commonStatistics.Accepted
            };
        }

        protected internal virtual void Initialize(TeOaeSession format200_1)
        {
            // Copies every element from another XML session into this one, using TeOaeSession as
            // the type to copy by. The 200_2XML subclass overrides this to pick the copy type from
            // the argument's runtime type.
            Helper.CopyElements(this, format200_1, typeof(TeOaeSession));
        }
    }
}
