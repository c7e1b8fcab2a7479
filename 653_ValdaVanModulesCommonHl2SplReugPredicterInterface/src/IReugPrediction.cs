using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.ReugPredicter.Interface
{
    /// <summary>
    /// Age-predicted real-ear unaided gain for a sound-field orientation; null when no prediction
    /// can be made.
    /// </summary>
    public interface IReugPrediction : IGlobalSingletonDependency
    {
        ICurve GetPredictedReug(ReugOrientation orientation, DateTime? dateOfBirth, DateTime? sessionDate);
    }
}
