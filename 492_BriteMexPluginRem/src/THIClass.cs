/*
 * Defines the point, target curve and tube calibration records used for measurement data.
 * Frequencies and gains are shorts, and fields named Db10 hold tenths of a dB. The container
 * classes preallocate fixed arrays of filled points, so every slot is non-null from construction.
 * The string helper treats a frequency of -32767 as the end of the valid points.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem
{
    public class TIGPoint
    {

/// <summary>
/// Starts at -32767 rather than 0, unlike TMeasPoint, whose frequency starts at 0.
/// </summary>
private short freq = -32767;
        private short input;
        private short output;

        public short Freq
        {
            get { return freq; }
            set { freq = value; }
        }
        public short Input
        {
            get { return input; }
            set { input = value; }
        }
        public short Output
        {
            get { return output; }
            set { output = value; }
        }

        /// <summary>
        /// These are public static fields, not constants, so their values are shared by all points
        /// and writable from any code.
        /// </summary>
        public static short ipt_EndOfMeasurement = 1;
        public static short ipt_EndOfSweep = 2;
        public static short ipt_Reserved = 255;
    }

    /// <summary>
    /// Extends a point with a payload of type T, created through its parameterless constructor so
    /// Data is set from the start.
    /// </summary>
    public class TIGPointEx<T> : TIGPoint where T : new()
    {
      private T data = new T();
        public T Data
        {
            get { return data; }
            set { data = value; }
        }
    }

    /// <summary>
    /// A frequency paired with a level in tenths of a dB; both start at zero.
    /// </summary>
    public class TMeasPoint
    {
        private short freq;
        private short db10;
        public short Freq
        {
            get { return freq; }
            set { freq = value; }
        }
        public short Db10
        {
            get { return db10; }
            set { db10 = value; }
        }
    }

    public class TIGTargetCurve
    {
        private TIGCurveTypeCode iGCurveTypeCode;
        private short manufCode;
        private short devTypeCode;
        private TIGCalcRule iGCalcRule;
        private string calcRuleName;
        private noahTHIType hiType;
        private short ventDiam;
        private short ventLength;
        private short resGain;
        private TIGCouplerCode couplerType;

        /// <summary>
        /// Holds 24 slots, each filled with a zeroed point by the constructor; an array assigned
        /// through TargetCurve can have any length.
        /// </summary>
        private TMeasPoint[] targetCurve = new TMeasPoint[24];

        public TIGTargetCurve()
        {
            for (int i = 0; i < targetCurve.Length; i++)
            {
                targetCurve[i] = new TMeasPoint();
            }
        }

        public TIGCurveTypeCode IGCurveTypeCode
        {
            set { iGCurveTypeCode = value; }
            get { return iGCurveTypeCode; }
        }
        public short ManufCode
        {
            set { manufCode = value; }
            get { return manufCode; }
        }
        public short DevTypeCode
        {
            set { devTypeCode = value; }
            get { return devTypeCode; }
        }
        public TIGCalcRule IGCalcRule
        {
            set { iGCalcRule = value; }
            get { return iGCalcRule; }
        }
        /// <summary>
        /// the IGCalcRule might be -32767, then we need to check this prv 
        /// </summary>
        [ConstantStringAttribute(51, CharSet.Ansi), DefaultValueAttribute("")]
        public string CalcRuleName
        {
            set { calcRuleName = value; }
            get { return calcRuleName; }
        }
        public noahTHIType HIType
        {
            set { hiType = value; }
            get { return hiType; }
        }
        public short VentDiam
        {
            set { ventDiam = value; }
            get { return ventDiam; }
        }
        public short VentLength
        {
            set { ventLength = value; }
            get { return ventLength; }
        }
        public short ResGain
        {
            set { resGain = value; }
            get { return resGain; }
        }
        public TIGCouplerCode CouplerType
        {
            set { couplerType = value; }
            get { return couplerType; }
        }
        public TMeasPoint[] TargetCurve
        {
            set { targetCurve = value; }
            get { return targetCurve; }
        }
    }

    public class TIGTubeCalibNormArea
    {
        /// <summary>
        /// 500 zeroed points are allocated up front; Count is stored separately and is not kept in
        /// step with this array.
        /// </summary>
        private TMeasPoint[] normArea = new TMeasPoint[500];
        public TIGTubeCalibNormArea()
        {
            for (int i = 0; i < normArea.Length; i++)
            {
                normArea[i] = new TMeasPoint();
            }
        }
        public short Count { get; set; }
        public TMeasPoint[] NormArea
        {
            get { return normArea; }
            set { normArea = value; }
        }

        public string NormAreaToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("[Hz,db10] curve: ");
            // Walks the whole array and ignores Count, stopping only at a frequency of -32767;
            // default points have frequency 0, so an unmarked array prints all 500 entries.
            for (int i = 0; i < normArea.Length; i++)
            {
                if (normArea[i].Freq == -32767)
                {
                    break;
                }
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(string.Format("[{0},{1}]", normArea[i].Freq.ToString(),
                    normArea[i].Db10.ToString()));
            }
            return sb.ToString();
        }
    }

}
