using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface
{
    /// <summary>
    /// Converts a hearing-level curve to eardrum SPL and back for the given fitting details.
    /// Returns null when the conversion cannot be made.
    /// </summary>
    public interface ISplConversion : IGlobalSingletonDependency
    {
        ICurve Hl2Spl(ICurve hlCurve, Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, ICurve reugCurve, FittingMode fittingMode, DateTime? dateOfBirth, DateTime? sessionDate, IntermediatePoints createIntermediatePoints);

        ICurve Spl2Hl(ICurve splCurve, Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, ICurve reugCurve, FittingMode fittingMode, DateTime? dateOfBirth, DateTime? sessionDate);
    }
}
