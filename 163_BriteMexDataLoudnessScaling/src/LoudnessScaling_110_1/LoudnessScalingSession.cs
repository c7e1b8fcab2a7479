/*
 * Extends the extended session with excluded points, measurement settings and per-frequency
 * comments for two measurements. FromFormat1XX_X accepts a session of any earlier format and steps
 * it up one format at a time through FromFormat100_0 and FromFormat110_0. It then repairs the
 * point data and signal enums in place. As a friendly converter, it turns itself into the XML form
 * through the implicit operator declared on that class.
 */
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using System.Xml.Serialization;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1
{
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.LoudnessScaling_L, BriteMex.Data.Common.NoahDataPart.Public, 100, 1, 9651)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.LoudnessScaling_R, BriteMex.Data.Common.NoahDataPart.Public, 100, 1, 9651)]
    public class LoudnessScalingSession : LoudnessScaling_110.LoudnessScalingSession, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:LoudnessScaling_110_1";

        /// <summary>
        /// Each entry adds excluded points to one measurement and frequency; the XML converter
        /// matches entries by those two indexes.
        /// </summary>
        private NorsaVel.BinarySerializer.VarList<ExcludedPointsInfo> excludedPointsInfo = new NorsaVel.BinarySerializer.VarList<ExcludedPointsInfo>();
        public NorsaVel.BinarySerializer.VarList<ExcludedPointsInfo> ExcludedPointsInfo
        {
            get { return excludedPointsInfo; }
            set { excludedPointsInfo = value; }
        }

        private LoudnessScalingMeasurementSetting measurementSettings = new LoudnessScalingMeasurementSetting();
        public LoudnessScalingMeasurementSetting MeasurementSettings
        {
            get { return measurementSettings; }
            set { measurementSettings = value; }
        }

        /// <summary>
        /// Holds one comment per frequency of measurement 0; the XML converter reads and writes it
        /// by frequency index.
        /// </summary>
        private TLSComment11 _measument1Comments = new TLSComment11();
        public TLSComment11 Measument1Comments
        {
            get { return _measument1Comments; }
            set { _measument1Comments = value; }
        }

        private TLSComment11 _measument2Comments = new TLSComment11();
        public TLSComment11 Measument2Comments
        {
            get { return _measument2Comments; }
            set { _measument2Comments = value; }
        }

        public static LoudnessScalingSession FromFormat110_0(LoudnessScaling_110.LoudnessScalingSession loudnessScalingSession110)
        {
            LoudnessScalingSession res = new LoudnessScalingSession();
            // The argument has the 110 type, so this resolves to the inherited Initialize rather
            // than the overload declared in this class.
            res.Initialize(loudnessScalingSession110);

            return res;
        }

        public static LoudnessScalingSession FromFormat1XX_X(LoudnessScaling_100.LoudnessScalingSession loudnessScalingSession1XX_X)
        {
            LoudnessScalingSession newFormat;
            // Tests the most derived type first. This class derives from the 110 session, so
            // testing the 110 type first would also match and needlessly copy a session that is
            // already current.
            if (loudnessScalingSession1XX_X is LoudnessScalingSession)
            {
                // No copy is made here, so the fixup below changes the caller's own object.
                newFormat = (LoudnessScalingSession)loudnessScalingSession1XX_X;
            }
            else
            {
                if (loudnessScalingSession1XX_X is LoudnessScaling_110.LoudnessScalingSession)
                {
                    newFormat = FromFormat110_0((LoudnessScaling_110.LoudnessScalingSession)loudnessScalingSession1XX_X);
                }
                else
                {
                    newFormat = FromFormat110_0(LoudnessScaling_110.LoudnessScalingSession.FromFormat100_0(loudnessScalingSession1XX_X));
                }
            }

            FixupBadlyFormatedData(ref newFormat);
            return newFormat;
        }

        /// <summary>
        /// For each of 2 measurements and 11 frequencies, finds the first incomplete point among
        /// the first 50 and forces it and every later point to -32767, so only a leading run of
        /// complete points survives. For example, if points 0 to 2 are complete, point 3 has Level
        /// -32767 and Loudness 12, and point 4 is complete, then points 3 to 49 all become unset.
        /// The method then maps a Fix10 output and a Binaural110 signal to Unknown.
        /// </summary>
        static void FixupBadlyFormatedData(ref LoudnessScalingSession newFormat)
        {
            for (int measureIndex = 0; measureIndex < 2; ++measureIndex)
            {
                for (int freqIndex = 0; freqIndex < 11; ++freqIndex)
                {
                    bool markRestPointsInvalid = false;

                    for (int pointIndex = 0;
                        pointIndex < 50;
                        ++pointIndex)
                    {
                        // Once the flag is set, the validity check is skipped, so later complete
                        // points are wiped too.
                        if (!markRestPointsInvalid)
                        {
                            if (newFormat.LoudnessScaling[measureIndex].Data[freqIndex].RawData[pointIndex].IsValid())
                            {
                                continue;
                            }
                        }

                        LoudnessScaling_100.TLSPoint point = newFormat.LoudnessScaling[measureIndex].Data[freqIndex].RawData[pointIndex];
                        point.Level = point.Loudness = -32767;
                        markRestPointsInvalid = true;
                    }
                }

                if (newFormat.LoudnessScaling[measureIndex].SignalOutput == LoudnessScaling_100.TLSSignalOutput.Fix10)
                {
                    newFormat.LoudnessScaling[measureIndex].SignalOutput = LoudnessScaling_100.TLSSignalOutput.Unknown;
                }

                if (newFormat.LoudnessScaling[measureIndex].Signal == LoudnessScaling_100.TLSSignalType.Binaural110)
                {
                    newFormat.LoudnessScaling[measureIndex].Signal = LoudnessScaling_100.TLSSignalType.Unknown;
                }
            }
        }

        protected void Initialize(LoudnessScalingSession initialObject)
        {
            Common.Helper.CopyElements(this, initialObject, typeof(LoudnessScalingSession));
        }

        /// <summary>
        /// Hides the inherited Clone; a call through a base-typed reference runs the base version.
        /// </summary>
        public new object Clone()
        {
            LoudnessScalingSession ret = new LoudnessScalingSession();
            ret.Initialize(this);

            return ret;
        }

        #region IFriendlyConverter

        [XmlIgnore()]
        public object PrivateData
        {
            get
            {
                // No private part is carried; assigned values are dropped.
                return null;
            }
            set
            {
                //nothing
            }
        }

        object IFriendlyConverter.Convert()
        {
            // Uses the implicit operator declared on the XML session class.
            return (LoudnessScaling_110_1XML.LoudnessScalingSession)this;
        }
        #endregion
    }
}
