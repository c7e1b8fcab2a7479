/*
 * Holds one speech audiogram as a speech measurement condition plus a curve of status points, and
 * converts it into the separate DL, SRT, MCL and UCL audiogram types. Each conversion creates the
 * target, copies condition data through Helper.CopyElements with TMeasCond as the type, and then
 * copies cloned curve points by index. The DL and SRT conversions take up to 24 points, while MCL
 * and UCL take only the first. Only the DL conversion also sets description, index and SNR on the
 * target.
 */
using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_4XML;
using BriteMex.Data.Common;
using TSpeechDLAudiogram = BriteMex.Data.Audiogram.Aud200_4XML.TSpeechDLAudiogram;
using TSpeechSRTAudiogram = BriteMex.Data.Audiogram.Aud200_4XML.TSpeechSRTAudiogram;
using TSpeechMCLAudiogram = BriteMex.Data.Audiogram.Aud200_4XML.TSpeechMCLAudiogram;
using TSpeechUCLAudiogram = BriteMex.Data.Audiogram.Aud200_4XML.TSpeechUCLAudiogram;

namespace BriteMex.Data.Audiogram.Aud200_9
{
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:Aud200_9XML")]
    public class TSpeechAudiogram : ICloneable, IComparable<TSpeechAudiogram>
    {
        private TSpeechMeasCond _MeasCond = new TSpeechMeasCond();
        public TSpeechMeasCond MeasCond
        {
            get
            {
                return _MeasCond;
            }
            set
            {
                _MeasCond = value;
            }
        }

        private VarList<TSpeechStatusPoint> curve = new VarList<TSpeechStatusPoint>();
        public VarList<TSpeechStatusPoint> Curve
        {
            get
            {
                return curve;
            }
            set
            {
                curve = value;
            }
        }
        public object Clone()
        {
            // MemberwiseClone copies the MeasCond reference, so the clone shares its condition
            // object with the source. Only Curve is replaced by its own clone.
            TSpeechAudiogram Result = (TSpeechAudiogram)MemberwiseClone();
            Result.Curve = (VarList<TSpeechStatusPoint>)Curve.Clone();
            return Result;
        }
        public TSpeechDLAudiogram ToTSpeechDLAudiogram()
        {
            TSpeechDLAudiogram res = new TSpeechDLAudiogram();
            Helper.CopyElements(res.MeasCond, MeasCond, typeof(TMeasCond));
            res.MeasCond.CommonDescr = MeasCond.Description;
            res.MeasCond.Index = MeasCond.Index;
            res.MeasCond.SNR = MeasCond.SNR;

            // Points past the 24th are not copied. With 30 points, only indexes 0 to 23 go over;
            // with 5 points, indexes 0 to 4 go over and the remaining target slots stay as the new
            // object holds them.
            int min = Math.Min(24, Curve.Count);
            for (int i = 0; i < min; ++i)
            {
                res.Curve[i] = Curve[i].Clone() as TSpeechStatusPoint;
            }
            return res;
        }
        public TSpeechSRTAudiogram ToTSpeechSRTAudiogram()
        {
            TSpeechSRTAudiogram res = new TSpeechSRTAudiogram();
            Helper.CopyElements(res.MeasCond, MeasCond, typeof(TMeasCond));

            // SRT uses the same 24-point limit as DL but copies no description, index or SNR into
            // the target condition.
            int min = Math.Min(24, Curve.Count);
            for (int i = 0; i < min; ++i)
            {
                res.Curve[i] = Curve[i].Clone() as TSpeechStatusPoint;
            }
            return res;
        }
        public TSpeechMCLAudiogram ToTSpeechMCLAudiogram()
        {
            TSpeechMCLAudiogram res = new TSpeechMCLAudiogram();
            Helper.CopyElements(res.MeasCond, MeasCond, typeof(TMeasCond));

            // An empty curve leaves the target's first point as it was created. Otherwise only
            // point 0 is cloned over.
            if (Curve.Count > 0)
                res.Curve[0] = Curve[0].Clone() as TSpeechStatusPoint;
            return res;
        }
        public TSpeechUCLAudiogram ToTSpeechUCLAudiogram()
        {
            TSpeechUCLAudiogram res = new TSpeechUCLAudiogram();
            Helper.CopyElements(res.MeasCond, MeasCond, typeof(TMeasCond));

            if (Curve.Count > 0)
                res.Curve[0] = Curve[0].Clone() as TSpeechStatusPoint;
            return res;
        }

        public int CompareTo(TSpeechAudiogram other)
        {
            // Orders by the difference of the two conditions' hash codes. TSpeechMeasCond builds
            // those codes from occlusion, output, measurement type and Index. other must not be
            // null.
            return MeasCond.GetHashCode() - other.MeasCond.GetHashCode();
        }

        public override string ToString()
        {
            // With 3 points, High50, Aided, FreeField and Index 5, the text reads "3 Points
            // @High50 Aided FreeField 5".
            return Curve.Count.ToString() + " Points @" + MeasCond.SpeechMeasurementType.ToString() + " " +
                MeasCond.Condition1.ToString() + " " + MeasCond.SignalOutput1.ToString() + " " + MeasCond.Index.ToString();
        }
    }
}
