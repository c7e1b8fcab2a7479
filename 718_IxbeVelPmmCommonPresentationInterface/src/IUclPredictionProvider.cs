using System.Collections.Generic;
using IxbeVel.Pmm.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// Uncomfortable loudness levels for an ear; a measured UCL curve takes precedence.
    /// </summary>
    public interface IUclPredictionProvider : IGlobalSingletonDependency
    {
        IEnumerable<CurvePoint> GetPredictedUcl(IEnumerable<CurvePoint> htlCurve, IEnumerable<CurvePoint> uclCurve, Ear ear, FittingMode fittingMode);
    }

    /// <summary>
    /// The prediction that needs no fitting details.
    /// </summary>
    public interface ISimpleUclPredictionProvider : IUclPredictionProvider
    {
    }

    /// <summary>
    /// The age-predicted real-ear-to-coupler difference of an ear; null without valid fitting details.
    /// </summary>
    public interface IRecdPredictionProvider : IGlobalSingletonDependency
    {
        IEnumerable<CurvePoint> GetPredictedRecdForAssessment(Ear ear);
    }
}
