using System.Collections.Generic;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// Converts Pmm curves between hearing level and eardrum SPL for an ear; null when the
    /// conversion cannot be made.
    /// </summary>
    public interface IHlSplConversionProvider : IGlobalSingletonDependency
    {
        IEnumerable<CurvePoint> Hl2Spl(IEnumerable<CurvePoint> curveToConvert, Ear ear, FittingMode fittingMode, IntermediatePoints createIntermediatePoints);

        IEnumerable<CurvePoint> Spl2Hl(IEnumerable<CurvePoint> curveToConvert, Ear ear, FittingMode fittingMode);
    }

    /// <summary>
    /// The conversion from fixed reference tables, needing no fitting details.
    /// </summary>
    public interface ISimpleHlSplConversionProvider : IHlSplConversionProvider
    {
    }
}
