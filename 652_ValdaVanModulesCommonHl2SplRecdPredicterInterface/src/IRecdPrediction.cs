/*
 * Declares the RECD prediction service as two calls: one for assessment that takes the transducer
 * setup and the two dates, and one for verification that also takes the hearing aid type and
 * venting.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.RecdPredicter.Interface
{
    /// <summary>
    /// Age-predicted real-ear-to-coupler difference; null when no prediction can be made.
    /// </summary>
    public interface IRecdPrediction : IGlobalSingletonDependency
    {
        ICurve GetPredictedRecdForAssessment(Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, DateTime? dateOfBirth, DateTime? sessionDate);

        ICurve GetPredictedRecdForVerification(Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, HearingAidType hearingAidType, Venting venting, DateTime? dateOfBirth, DateTime? sessionDate);
    }
}
