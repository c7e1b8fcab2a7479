/*
 * Declares the contract for a graph's automatic range. GetAutomaticRange draws on the SPL
 * conversion and range providers and takes the current test, overlays, curve visibility, ear,
 * fitting mode, scale, view mode and range type. GetRangeType picks a range type from a scale and
 * view mode.
 */
using System.Collections.Generic;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// The y-axis range of a Pmm graph from its visible curves and overlays.
    /// </summary>
    public interface IGraphRangeGenerator : IGlobalSingletonDependency
    {
        Range GetAutomaticRange<T>(IHlSplConversionProvider splConversionProvider, IRangeProvider rangeProvider, Test<T> currentTest,
            IEnumerable<OverlayType> visibleOverlays, ICurveVisibility curveVisibility, Ear graphEar, FittingMode currentFittingMode,
            Scale graphScale, ViewModes graphResponseType, RangeType rangeType, bool isFrequencyWeighting = false)
            where T : Measurement;

        /// <summary>
        /// Takes the same scale and view mode types that GetAutomaticRange receives, so its result
        /// fits that method's rangeType argument.
        /// </summary>
        RangeType GetRangeType(Scale graphScale, ViewModes responseType);
    }
}
