/*
 * Numbers the rear-graph settings one after another, from Ear at 0 to AxisCaptions at 17.
 */
using IxbeVel.Pmm.RearPresentation;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearGraph
{
    enum SettingsOrder
    {
        /// <summary>
        /// Only Ear has an explicit value, so adding a member renumbers every member after it.
        /// </summary>
        Ear = 0,
        ViewMode,
        FittingMode,
        Scale,
        SplRange,
        HLrange,
        Gainrange,
        CompressionRatioResolution,
        CurveStyle,
        CurveColors,
        CurveVisibility,
        Reor,
        Reur,
        ShowSymbolOnTargetCurves,
        Severity,
        ShowOverlays,
        DefineSize,
        AxisCaptions
    }
}
