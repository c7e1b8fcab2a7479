using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.UclPredicter.Interface
{
    /// <summary>
    /// Uncomfortable loudness levels predicted from the hearing thresholds; a measured UCL curve,
    /// when given, is taken into account. Null when no prediction can be made.
    /// </summary>
    public interface IUclPrediction : IGlobalSingletonDependency
    {
        ICurve GetPredictedUcl(ICurve htlCurve, ICurve uclCurve, Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, ICurve appliedReugCurve, FittingMode fittingMode, DateTime? dateOfBirth, DateTime? sessionDate);
    }
}
