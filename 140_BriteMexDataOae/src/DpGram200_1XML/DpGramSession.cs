/*
 * Converts a DP-gram session between the binary 200_1 form and its XML form through a pair of
 * implicit operators, so a cast in either direction builds a new object and fills it. The binary
 * form keeps each curve in two parallel records, DpGram and DpGramEx, with its points split
 * between them and per-point extras in a third list. The XML form keeps one DpGram per curve, with
 * a single combined point list and a setup that also holds the norm and mask values. ConvertToXML
 * and ConvertToNoah walk the curves by index and call overloaded copy helpers, chosen by argument
 * types, to move fields in the needed direction. The converters are protected internal so the
 * 200_2 XML subclass can reuse them.
 */
using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon;
using BriteMex.Data.Oae.DpCommon200_1;
using BriteMex.Data.Oae.DpCommon200_1XML;
using BriteMex.Data.Oae.DpGram200;
using BriteMex.Data.Oae.DpGram200_1;

namespace BriteMex.Data.Oae.DpGram200_1XML
{
    [XmlType(Namespace = DpGramSession.nameSpace)]
    [XmlRoot(Namespace = DpGramSession.nameSpace)]
    public class DpGramSession : IFriendlyConverter
    {
        #region Constants and Fields

        /// <summary>
        /// Shared by the XmlType and XmlRoot attributes, so the type and the root element use the
        /// same XML namespace.
        /// </summary>
        public const string nameSpace = "urn:schemas-jaldera-com:DpGram200_1XML";

        private DpGram6 dpGram6 = new DpGram6();

        #endregion Constants and Fields

        #region Public Properties

        public DpGram6 DpGram6
        {
            get
            {
                return this.dpGram6;
            }
            set 
            {
                this.dpGram6 = value;
            }
        }

        #endregion

        #region Explicit Interface Methods

        /// <summary>
        /// The cast to the binary 200_1 session runs the implicit operator declared below, which
        /// builds a fresh binary object.
        /// </summary>
        object IFriendlyConverter.Convert()
        {
            return (DpGram200_1.DpGramSession)this;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Casting DpGram200_1.DpGramSession to Xml
        /// </summary>
        static public implicit operator DpGramSession(DpGram200_1.DpGramSession dpGramSession200_1)
        {
            // The XML side starts empty, and ConvertToXML writes into its DpGram6 entries by curve
            // index.
            var dpGramSessionXml = new DpGramSession();
            DpGramSession.ConvertToXML(dpGramSession200_1, dpGramSessionXml);
            return dpGramSessionXml;
        }

        /// <summary>
        /// Walks the binary curves by index and writes each one into the XML curve with the same
        /// index; DpGramEx is read with that same index, so it needs an entry for every DpGram
        /// entry.
        /// </summary>
        protected internal static void ConvertToXML(DpGram200_1.DpGramSession dpGramSession200_1, DpGramSession dpGramSessionXml)
        {
            for (int iDpGram = 0; iDpGram < dpGramSession200_1.DpGram.Count; iDpGram++)
            {
                // Public fields of the points in the main record fill the XML points from index 0.
                for (int iPoint = 0; iPoint < dpGramSession200_1.DpGram[iDpGram].Point.Count; iPoint++)
                {
                    DpGramSession.CopyPublicPointInfo(dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48[iPoint], dpGramSession200_1.DpGram[iDpGram].Point[iPoint]);
                }

                // This loop's bound comes from the extended record's own point list, independent
                // of how many main points there were.
                for (int iPoint = 0; iPoint < dpGramSession200_1.DpGramEx[iDpGram].DpGramPoint.Count; iPoint++)
                {
                    // Points from the extended record continue after the main ones: with 32 main
                    // points, extended point 0 goes to XML point 32 and extended point 15 goes to
                    // XML point 47.
                    DpGramSession.CopyPublicPointInfo(dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48[iPoint + dpGramSession200_1.DpGram[iDpGram].Point.Count], dpGramSession200_1.DpGramEx[iDpGram].DpGramPoint[iPoint]);
                }

                // Private fields are laid over the XML points from index 0, so DpGramPointEx entry
                // k belongs to combined point k, whichever record its public fields came from.
                for (int iPointEx = 0; iPointEx < dpGramSession200_1.DpGramEx[iDpGram].DpGramPointEx.Count; iPointEx++)
                {
                    DpGramSession.CopyPrivatePointInfo(dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48[iPointEx], dpGramSession200_1.DpGramEx[iDpGram].DpGramPointEx[iPointEx]);
                }

                // In the binary form, the comment, result and timestamp are kept on the extended
                // record.
                dpGramSessionXml.DpGram6[iDpGram].CurveComment = dpGramSession200_1.DpGramEx[iDpGram].CurveComment;
                dpGramSessionXml.DpGram6[iDpGram].DpGramResult = dpGramSession200_1.DpGramEx[iDpGram].DpGramResult;
                dpGramSessionXml.DpGram6[iDpGram].Timestamp = dpGramSession200_1.DpGramEx[iDpGram].Timestamp;

                // The copy helper moves only the fields the two setup types share; the norm and
                // mask values live on the main binary record and are set one by one after it.
                DpGramSession.CopyMeasurementSetup(dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup, dpGramSession200_1.DpGramEx[iDpGram].DpGramMeasurementSetup);
                dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.Norm = dpGramSession200_1.DpGram[iDpGram].Norm;
                dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.MaskFreq = dpGramSession200_1.DpGram[iDpGram].MaskFreq;
                dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.MaskLevel = dpGramSession200_1.DpGram[iDpGram].MaskLevel;
                dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.MaskSignal = dpGramSession200_1.DpGram[iDpGram].MaskSignal;
            }
        }

        /// <summary>
        /// Copies the public per-point fields from a binary point into an XML point; the overload
        /// further down runs the other direction with the same field list, so a field added to one
        /// belongs in both.
        /// </summary>
        private static void CopyPublicPointInfo(BriteMex.Data.Oae.DpCommon200_1XML.DpPoint target, TDpPoint source)
        {
            target.StimAdj = source.StimAdj;
            target.TimeWindow = source.TimeWindow;
            target.F1 = source.F1;
            target.F2 = source.F2;
            target.F1Level = source.F1Level;
            target.F2Level = source.F2Level;
            target.SelectDP = source.SelectDP;
            target.DP1Level = source.DP1Level;
            target.DP1Phase = source.DP1Phase;
            target.DP1Noise = source.DP1Noise;
            target.DP2Level = source.DP2Level;
            target.DP2Phase = source.DP2Phase;
            target.DP2Noise = source.DP2Noise;
            target.AccMeas = source.AccMeas;
            target.RejMeas = source.RejMeas;
            target.NRLevel = source.NRLevel;
            target.MinFreq = source.MinFreq;
            target.MaxFreq = source.MaxFreq;
            target.Samples = source.Samples;
            // ValidSamples is not copied but recomputed from the sample list, so on the target it
            // equals Samples.Count; a count above 32767 does not fit a short and wraps in an
            // unchecked context.
            target.ValidSamples = (short)source.Samples.Count;
        }

        /// <summary>
        /// Fills the private per-point fields that the binary format keeps in its separate
        /// DpGramPointEx list.
        /// </summary>
        private static void CopyPrivatePointInfo(BriteMex.Data.Oae.DpCommon200_1XML.DpPoint target, TDpPointEx source)
        {
            target.DpPointResult = source.DpPointResult;
            target.F1Correction = source.F1Correction;
            target.F2Correction = source.F2Correction;
            target.NoiseFloor = source.NoiseFloor;
            target.PointTime = source.PointTime;
            target.DpSubPoints = source.DpSubPoints;
        }

        /// <summary>
        /// Copies the fields declared on TDpGramMeasurementSetup; this method leaves the mask and
        /// norm properties of the XML setup alone, and the caller sets them.
        /// </summary>
        private static void CopyMeasurementSetup(DpGramMeasurementSetup target, TDpGramMeasurementSetup source)
        {
            target.DeviceSerialNo = source.DeviceSerialNo;
            target.StimulusCorrection = source.StimulusCorrection;
            target.MaxLevelCorrection = source.MaxLevelCorrection;
            target.F2F1Ratio = source.F2F1Ratio;
            target.SweepsPerBlock = source.SweepsPerBlock;
            target.Sweeps = source.Sweeps;
            target.Blocks = source.Blocks;
            target.Retry = source.Retry;
            target.NoiseRejectLevel = source.NoiseRejectLevel;
            target.ResponseAutoStop = source.ResponseAutoStop;
            target.ResponseDpIndex = source.ResponseDpIndex;
            target.AbsoluteDpAmplitude = source.AbsoluteDpAmplitude;
            target.SnRatio = source.SnRatio;
            target.SnRatioStdDev = source.SnRatioStdDev;
            target.MeasurementTitle = source.MeasurementTitle;
            target.LenDpGramTitle = source.LenDpGramTitle;

            target.LowerFrequency = source.LowerFrequency;
            target.UpperFrequency = source.UpperFrequency;
            target.L1 = source.L1;
            target.L2 = source.L2;
            target.PointsPerOctave = source.PointsPerOctave;
            target.UseAdvandedFrequencySelection = source.UseAdvandedFrequencySelection;
            target.AdvancedFrequencySelection = source.AdvancedFrequencySelection;
            target.SweepDirection = source.SweepDirection;
            target.PercentagePassedAllFrequencies = source.PercentagePassedAllFrequencies;
            target.PercentagePassedEachOctave = source.PercentagePassedEachOctave;
            target.StopWhenPassed = source.StopWhenPassed;
            target.StopWhenNoChanceToPass = source.StopWhenNoChanceToPass;
        }

        /// <summary>
        /// Casting Xml to DpGram200_1.DpGramSession
        /// </summary>
        static public implicit operator BriteMex.Data.Oae.DpGram200_1.DpGramSession(DpGramSession dpGramSessionXml)
        {
            // ConvertToNoah writes by index into the lists of this new binary session.
            var dpGramSession200_1 = new BriteMex.Data.Oae.DpGram200_1.DpGramSession();
            DpGramSession.ConvertToNoah(dpGramSessionXml, dpGramSession200_1);
            return dpGramSession200_1;
        }

        /// <summary>
        /// Inverse of ConvertToXML: walks the XML curves and writes each one into the binary curve
        /// with the same index.
        /// </summary>
        protected internal static void ConvertToNoah(DpGramSession dpGramSessionXml, BriteMex.Data.Oae.DpGram200_1.DpGramSession dpGramSession200_1) 
        {
            for (int iDpGram = 0; iDpGram < dpGramSessionXml.DpGram6.Count; iDpGram++)
            {
                // The split between the two binary point lists is the capacity of the target's
                // main list, while ConvertToXML splits at the source list's count. A round trip
                // keeps each point in the same record only when that count equals the capacity.
                int capacity = dpGramSession200_1.DpGram[iDpGram].Point.Capacity;
                for (int iPoint = 0; iPoint < dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48.Count; iPoint++)
                {
                    if (iPoint < capacity)
                    {
                        DpGramSession.CopyPublicPointInfo(dpGramSession200_1.DpGram[iDpGram].Point[iPoint], dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48[iPoint]);
                    }
                    else
                    {
                        // Points past the capacity go to the extended list, shifted down by the
                        // capacity: with a capacity of 32, XML point 40 lands in DpGramPoint[8].
                        DpGramSession.CopyPublicPointInfo(dpGramSession200_1.DpGramEx[iDpGram].DpGramPoint[iPoint - capacity], dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48[iPoint]); 
                    }
                }

                // Private fields of every XML point go to DpGramPointEx at the same index,
                // matching the way ConvertToXML read them.
                for (int iPointEx = 0; iPointEx < dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48.Count; iPointEx++)
                {
                    DpGramSession.CopyPrivatePointInfo(dpGramSession200_1.DpGramEx[iDpGram].DpGramPointEx[iPointEx], dpGramSessionXml.DpGram6[iDpGram].DpGramPoint48[iPointEx]);
                }

                dpGramSession200_1.DpGramEx[iDpGram].CurveComment = dpGramSessionXml.DpGram6[iDpGram].CurveComment;
                dpGramSession200_1.DpGramEx[iDpGram].DpGramResult = dpGramSessionXml.DpGram6[iDpGram].DpGramResult;
                dpGramSession200_1.DpGramEx[iDpGram].Timestamp = dpGramSessionXml.DpGram6[iDpGram].Timestamp;

                DpGramSession.CopyMeasurementSetup(dpGramSession200_1.DpGramEx[iDpGram].DpGramMeasurementSetup, dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup);
                // Norm and mask values move out of the XML setup onto the main binary record, the
                // reverse of ConvertToXML.
                dpGramSession200_1.DpGram[iDpGram].Norm = dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.Norm;
                dpGramSession200_1.DpGram[iDpGram].MaskFreq = dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.MaskFreq;
                dpGramSession200_1.DpGram[iDpGram].MaskLevel = dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.MaskLevel;
                dpGramSession200_1.DpGram[iDpGram].MaskSignal = dpGramSessionXml.DpGram6[iDpGram].DpGramMeasurementSetup.MaskSignal;
            }
        }

        /// <summary>
        /// Writes an XML point's public fields to a binary point, recomputing ValidSamples from the
        /// sample list as the other direction does.
        /// </summary>
        private static void CopyPublicPointInfo(TDpPoint target, BriteMex.Data.Oae.DpCommon200_1XML.DpPoint source)
        {
            target.StimAdj = source.StimAdj;
            target.TimeWindow = source.TimeWindow;
            target.F1 = source.F1;
            target.F2 = source.F2;
            target.F1Level = source.F1Level;
            target.F2Level = source.F2Level;
            target.SelectDP = source.SelectDP;
            target.DP1Level = source.DP1Level;
            target.DP1Phase = source.DP1Phase;
            target.DP1Noise = source.DP1Noise;
            target.DP2Level = source.DP2Level;
            target.DP2Phase = source.DP2Phase;
            target.DP2Noise = source.DP2Noise;
            target.AccMeas = source.AccMeas;
            target.RejMeas = source.RejMeas;
            target.NRLevel = source.NRLevel;
            target.MinFreq = source.MinFreq;
            target.MaxFreq = source.MaxFreq;
            target.Samples = source.Samples;
            target.ValidSamples = (short)source.Samples.Count;
        }

        /// <summary>
        /// Writes an XML point's private fields to the binary extended point.
        /// </summary>
        private static void CopyPrivatePointInfo(TDpPointEx target, BriteMex.Data.Oae.DpCommon200_1XML.DpPoint source)
        {
            target.DpPointResult = source.DpPointResult;
            target.F1Correction = source.F1Correction;
            target.F2Correction = source.F2Correction;
            target.NoiseFloor = source.NoiseFloor;
            target.PointTime = source.PointTime;
            target.DpSubPoints = source.DpSubPoints;
        }

        /// <summary>
        /// Copies only the shared setup fields back; the caller moves the norm and mask values to
        /// the main record separately.
        /// </summary>
        private static void CopyMeasurementSetup(TDpGramMeasurementSetup target, DpGramMeasurementSetup source)
        {
            target.DeviceSerialNo = source.DeviceSerialNo;
            target.StimulusCorrection = source.StimulusCorrection;
            target.MaxLevelCorrection = source.MaxLevelCorrection;
            target.F2F1Ratio = source.F2F1Ratio;
            target.SweepsPerBlock = source.SweepsPerBlock;
            target.Sweeps = source.Sweeps;
            target.Blocks = source.Blocks;
            target.Retry = source.Retry;
            target.NoiseRejectLevel = source.NoiseRejectLevel;
            target.ResponseAutoStop = source.ResponseAutoStop;
            target.ResponseDpIndex = source.ResponseDpIndex;
            target.AbsoluteDpAmplitude = source.AbsoluteDpAmplitude;
            target.SnRatio = source.SnRatio;
            target.SnRatioStdDev = source.SnRatioStdDev;
            target.MeasurementTitle = source.MeasurementTitle;
            target.LenDpGramTitle = source.LenDpGramTitle;

            target.LowerFrequency = source.LowerFrequency;
            target.UpperFrequency = source.UpperFrequency;
            target.L1 = source.L1;
            target.L2 = source.L2;
            target.PointsPerOctave = source.PointsPerOctave;
            target.UseAdvandedFrequencySelection = source.UseAdvandedFrequencySelection;
            target.AdvancedFrequencySelection = source.AdvancedFrequencySelection;
            target.SweepDirection = source.SweepDirection;
            target.PercentagePassedAllFrequencies = source.PercentagePassedAllFrequencies;
            target.PercentagePassedEachOctave = source.PercentagePassedEachOctave;
            target.StopWhenPassed = source.StopWhenPassed;
            target.StopWhenNoChanceToPass = source.StopWhenNoChanceToPass;
        }
        #endregion Operators
    }
}
