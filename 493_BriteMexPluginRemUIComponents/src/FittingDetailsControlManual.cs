using System.Collections.Generic;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// The page of the manual target rule: it has no rule parameters of its own, only the common
    /// selections of the base page (target rule, REUR, RECD, fitting mode, coupler, gender).
    /// </summary>
    public class FittingDetailsControlManual : FittingDetailsControlBase
    {
        public FittingDetailsControlManual(FittingDetailsManual fittingDetailsPrivate, IFittingDetailsCommon fittingDetailsPublic, RemView remViewSettings, bool showRecordedSettings, int curveId,
            Storage storage, EarStates selectedEar, string helpNamespace, RemMeasurement remMeasurementSettings, Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities, TargetRuleType targetRule, bool ignoreAvailability)
            : base(fittingDetailsPrivate, targetRule, fittingDetailsPublic, default(TCouplerAdapter), default(TEarpiece), remMeasurementSettings, targetRulesCapabilities, ignoreAvailability)
        {
        }
    }
}
