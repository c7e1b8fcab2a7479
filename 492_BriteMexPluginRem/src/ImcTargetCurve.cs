/*
 * Builds one target curve in a common form from either of two sources. A TIGTargetCurve structure
 * is copied field by field. A TargetCurve object has its text fields parsed and its hearing aid
 * and coupler enums mapped to noahTHIType and TIGCouplerCode values. Target points are stored as a
 * frequency and a gain in tenths of a dB. The two string builders then render the fitting details
 * and the point list as text.
 */
using System;
using System.Linq;
using System.Globalization;
using Himsa.IMC2.DataDefinitions;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using TFittingRule = BriteMex.Data.RemHit.RemHit200.TFittingRule;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Class that represents all information about a target curve.
    /// </summary>
    public class ImcTargetCurve
    {
        /// <summary>
        /// Copies the values without range checks; ManufacturerCode is not set by this or the other
        /// constructor and stays at its default.
        /// </summary>
        public ImcTargetCurve(TIGTargetCurve targetCurve)
        {
            const short noahUndefined = -32767;

            this.CurveTypeCode = targetCurve.IGCurveTypeCode;
            this.CouplerType = targetCurve.CouplerType;
            this.VentDiameter = targetCurve.VentDiam;
            this.VentLength = targetCurve.VentLength;
            this.ResidualGain = targetCurve.ResGain;
            this.DevTypeCode = targetCurve.DevTypeCode;
            this.HiType = targetCurve.HIType;
            // Rule codes of 100 or above, and the undefined code, take the free-text CalcRuleName;
            // any code below 100 is converted from the enum value to text instead.
            if ((int)targetCurve.IGCalcRule >= 100 ||
                (Int16)targetCurve.IGCalcRule == noahUndefined)
            {
                // A null or empty CalcRuleName falls back to the undefined rule text.
                if (!string.IsNullOrEmpty(targetCurve.CalcRuleName))
                {
                    this.RuleName = targetCurve.CalcRuleName;
                }
                else
                {
                    this.RuleName = EnumTypeConverter.ConvertToString((TFittingRule)noahUndefined);
                }
            }
            else
            {
                this.RuleName = EnumTypeConverter.ConvertToString(targetCurve.IGCalcRule);
            }
            // Each point is copied into a new TMeasPoint, so later edits to the source points do
            // not change this curve.
            this.TargetPoints = new TMeasPoint[targetCurve.TargetCurve.Length];
            for (int i = 0; i < targetCurve.TargetCurve.Length; i++)
            {
                this.TargetPoints[i] = new TMeasPoint();
                this.TargetPoints[i].Freq = targetCurve.TargetCurve[i].Freq;
                this.TargetPoints[i].Db10 = targetCurve.TargetCurve[i].Db10;
            }
        }


        public ImcTargetCurve (TargetCurve targetCurve, TIGCurveTypeCode targetType)
        {
            decimal value;
            value = 0;

            // The curve type comes from the caller, not from the TargetCurve, and it also selects
            // which gain value the points take below.
            this.CurveTypeCode = targetType;
            this.CouplerType = this.ConvertToNoahCoouplerType(targetCurve.TargetConditions.CouplerType);
            this.VentDiameter = 0;
            // Vent values and residual gain parse with the invariant culture and truncate toward
            // zero, so "2.7" gives 2. Text that fails to parse leaves 0, and a parsed value
            // outside the short range throws OverflowException on the cast.
            if (Decimal.TryParse(targetCurve.TargetConditions.VentDiam, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                this.VentDiameter = (Int16)value;
            }
            this.VentLength = 0;
            if (Decimal.TryParse(targetCurve.TargetConditions.VentLength, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                this.VentLength = (Int16)value;
            }
            this.ResidualGain = 0;
            if (Decimal.TryParse(targetCurve.TargetConditions.ResGain, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                this.ResidualGain = (Int16)value;
            }
            this.DevTypeCode = (Int16)targetCurve.TargetConditions.DevTypeCode;
            this.HiType = this.ConvertToNoahHiType(targetCurve.TargetConditions.HearingAidType);
            // RuleName is the enum's own ToString text here, while the other constructor goes
            // through EnumTypeConverter.
            this.RuleName = targetCurve.TargetConditions.CalculationRule.ToString();
            this.TargetPoints = new TMeasPoint[targetCurve.TargetPoints.Count()];

            // The array length equals the number of source points, and tel advances once per point
            // whichever branch runs.
            int tel = 0;
            foreach (TargetPoint tfPoint in targetCurve.TargetPoints)
            {
                // Picks the source value by curve type: the insertion gain types use
                // InsertionGain, REAR_L and REAR_R use AidedGain, and the SPL and SPL_MPO types
                // use Response. Each is multiplied by 10 and truncated, so 12.34 dB becomes 123. A
                // type that matches none of the branches leaves that entry null.
                if (targetType == TIGCurveTypeCode.itc_REIR_L_C)
                {
                    TargetPoints[tel] = new
                        TMeasPoint { Freq = (short)tfPoint.Frequency, Db10 = (short)(tfPoint.InsertionGain * 10) };
                }
                // These are separate if chains, so a left insertion type is tested again here;
                // because the codes differ, at most one branch assigns each point.
                if (targetType == TIGCurveTypeCode.itc_REAR_L)
                {
                    TargetPoints[tel] = new
                        TMeasPoint { Freq = (short)tfPoint.Frequency, Db10 = (short)(tfPoint.AidedGain * 10) };
                }
                else if ((targetType == TIGCurveTypeCode.itc_REAR_L_SPL) ||
                    (targetType == TIGCurveTypeCode.itc_REAR_L_SPL_MPO))
                {
                    TargetPoints[tel] = new
                        TMeasPoint { Freq = (short)tfPoint.Frequency, Db10 = (short)(tfPoint.Response * 10) };
                }
                if (targetType == TIGCurveTypeCode.itc_REIR_R_C)
                {
                    TargetPoints[tel] = new
                    TMeasPoint { Freq = (short)tfPoint.Frequency, Db10 = (short)(tfPoint.InsertionGain * 10) }; 
                }
                if (targetType == TIGCurveTypeCode.itc_REAR_R)
                {
                    TargetPoints[tel] = new
                        TMeasPoint { Freq = (short)tfPoint.Frequency, Db10 = (short)(tfPoint.AidedGain * 10) };
                }
                else if ((targetType == TIGCurveTypeCode.itc_REAR_R_SPL) ||
                    (targetType == TIGCurveTypeCode.itc_REAR_R_SPL_MPO))
                {
                    TargetPoints[tel] = new
                    TMeasPoint { Freq = (short)tfPoint.Frequency, Db10 = (short)(tfPoint.Response * 10) };
                }
                tel++;

            }
        }

        /// <summary>
        /// Maps device variants to a coarser hearing instrument type: the listed ITE and BTE
        /// variants collapse to hit_ITE and hit_BTE, and any unlisted type becomes hit_User1.
        /// </summary>
        private noahTHIType ConvertToNoahHiType(THearingAidType imc2HiType)
        {
            noahTHIType hiType;
            switch (imc2HiType)
            {
                case THearingAidType.ha_ITE_NotSpecified:
                case THearingAidType.ha_ITE_Custom:
                    hiType = noahTHIType.hit_ITE;
                    break;
                case THearingAidType.ha_BTE_T_NotSpecified:
                case THearingAidType.ha_BTE_R_NotSpecified:
                case THearingAidType.ha_BTE_P:
                case THearingAidType.ha_BTE_Miniature:
                case THearingAidType.ha_BTE_NotSpecified:
                    hiType = noahTHIType.hit_BTE;
                    break;
                case THearingAidType.ha_Body:
                    hiType = noahTHIType.hit_Body;
                    break;
                case THearingAidType.ha_ITC_NotSpecified:
                    hiType = noahTHIType.hit_ITC;
                    break;
                case THearingAidType.ha_MITC1:
                case THearingAidType.ha_MITC2:
                    hiType = noahTHIType.hit_MITC;
                    break;
                default:
                    hiType = noahTHIType.hit_User1;
                    break;
            }
            return hiType;
        }

        /// <summary>
        /// ct_Unknown and every unlisted coupler map to icc_User1.
        /// </summary>
        private TIGCouplerCode ConvertToNoahCoouplerType(TCouplerType couplerType)
        {
            TIGCouplerCode hiCouplerType;
            switch (couplerType)
            {
                case TCouplerType.ct_RealEarCoupler:
                    hiCouplerType = TIGCouplerCode.icc_RealEar;
                    break;
                case TCouplerType.ct_TypeIEC711:
                    hiCouplerType = TIGCouplerCode.icc_IEC711;
                    break;
                case TCouplerType.ct_Coupler20cc:
                    hiCouplerType = TIGCouplerCode.icc_20cc;
                    break;
                case TCouplerType.ct_Coupler2cc_Freiburg_KK:
                    hiCouplerType = TIGCouplerCode.icc_FreibKK;
                    break;
                case TCouplerType.ct_Coupler2cc_Freiburg_KKK:
                    hiCouplerType = TIGCouplerCode.icc_FreibKKK;
                    break;
                case TCouplerType.ct_Unknown:
                default:
                    hiCouplerType = TIGCouplerCode.icc_User1;
                    break;
            }
            return hiCouplerType;
        }

        public TIGCurveTypeCode CurveTypeCode { get; set; }
        public TManufCode ManufacturerCode { get; set; }
        public TIGCouplerCode CouplerType { get; set; }
        public int VentDiameter { get; set; }
        public int VentLength { get; set; }
        public int ResidualGain { get; set; }
        public int DevTypeCode { get; set; }
        public noahTHIType HiType { get; set; }
        public string RuleName { get; set; }
        public TMeasPoint[] TargetPoints { get; set; }

        /// <summary>
        /// Joins the fitting fields into one line; RuleName must be non-null or this throws.
        /// </summary>
        public string FittingDetailsToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("ManufCode=" + ManufacturerCode.ToString());
            sb.Append(", DevTypeCode=" + DevTypeCode.ToString());
            sb.Append(", RuleName=" + RuleName.ToString());
            sb.Append(", HIType=" + HiType.ToString());
            sb.Append(", VentDiam=" + VentDiameter.ToString());
            sb.Append(", VentLength=" + VentLength.ToString());
            sb.Append(", ResGain=" + ResidualGain.ToString());
            sb.Append(", CouplerType=" + CouplerType.ToString());
            return sb.ToString();
        }

        public string TargetCurveToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("[Hz,db10] curve: ");
            // Stops at the first point whose frequency is -32767; otherwise every point prints,
            // since a TMeasPoint starts at frequency 0.
            for (int i = 0; i < TargetPoints.Length; i++)
            {
                if (TargetPoints[i].Freq == -32767)
                {
                    break;
                }
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(string.Format("[{0},{1}]", TargetPoints[i].Freq.ToString(),
                    TargetPoints[i].Db10.ToString()));
            }
            return sb.ToString();
        }

    }

}
