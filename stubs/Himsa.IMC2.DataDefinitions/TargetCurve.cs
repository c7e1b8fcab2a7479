// Stands in for HIMSA's IMC2 target-curve data definitions: a target curve, its conditions and points, as the REM plug-in reads them.
using System.Collections.Generic;

namespace Himsa.IMC2.DataDefinitions
{
    public enum TCouplerType
    {
        ct_Unknown,
        ct_RealEarCoupler,
        ct_TypeIEC711,
        ct_Coupler20cc,
        ct_Coupler2cc_Freiburg_KK,
        ct_Coupler2cc_Freiburg_KKK,
        // the names the REM IMC2 handler (487) compares measurement conditions by
        NoCoupler = ct_Unknown,
        Ear = ct_RealEarCoupler,
        Coupler711 = ct_TypeIEC711,
    }

    public enum THearingAidType
    {
        ha_ITE_NotSpecified,
        ha_ITE_Custom,
        ha_BTE_NotSpecified,
        ha_BTE_T_NotSpecified,
        ha_BTE_R_NotSpecified,
        ha_BTE_P,
        ha_BTE_Miniature,
        ha_Body,
        ha_ITC_NotSpecified,
        ha_MITC1,
        ha_MITC2,
    }

    public class TargetPoint
    {
        public double Frequency { get; set; }
        public double InsertionGain { get; set; }
        public double AidedGain { get; set; }
        public double Response { get; set; }
    }

    public class TargetConditions
    {
        public TCouplerType CouplerType { get; set; }
        public string VentDiam { get; set; }
        public string VentLength { get; set; }
        public string ResGain { get; set; }
        public int DevTypeCode { get; set; }
        public THearingAidType HearingAidType { get; set; }
        public string CalculationRule { get; set; }
        public TSide Side { get; set; }
    }

    public class TargetCurve
    {
        public TargetConditions TargetConditions { get; set; } = new TargetConditions();
        public IEnumerable<TargetPoint> TargetPoints { get; set; } = new List<TargetPoint>();
    }
}
