/*
 * Translates enum settings from the BriteMex plugin's configuration types into the matching types
 * of the Pmm configuration model. Each parser is a stateless switch over one source enum, and the
 * callers can use them in any order. On a value that no case handles, a parser reports it through
 * the supplied IDebug.Fail and still returns a fixed fallback, so a caller always gets a usable
 * result. ParseRangeDefinition is the one composite parser, and it builds its result from three
 * calls to the private range parser.
 */
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using FittingMode = IxbeVel.Pmm.Interface.FittingMode;
using ViewRange = BriteMex.Plugin.Rem.Types.ViewRange;
using Range = IxbeVel.Pmm.PmmConfigurationModel.Interface.Range;
using CompressionRatioResolution = BriteMex.Plugin.Rem.Data.Configuration.CompressionRatioResolution;

namespace IxbeVel.Pmm.ExternalReportingConfigurationProvider
{
    internal static class CommonParsers
    {
        /// <summary>
        /// Absolute maps to RefineHearingLossAp, and RelativeToNalNl2 maps to
        /// ChangeInHearingLossVsNalNl2. An unhandled value falls back to the relative scale, so it
        /// looks the same as a RelativeToNalNl2 setting once Fail returns.
        /// </summary>
        internal static Scale ParseScale(GraphType viewModeScale,IDebug debug)
        {
            switch (viewModeScale)
            {
                case GraphType.Absolute:
                    return Scale.RefineHearingLossAp;
                case GraphType.RelativeToNalNl2:
                    return Scale.ChangeInHearingLossVsNalNl2;
                default:
                    debug.Fail("Unexpected value for viewModeScale: " + viewModeScale);
                    return Scale.ChangeInHearingLossVsNalNl2;
            }
        }
        /// <summary>
        /// Parses the gain, hearing-loss and SPL view ranges separately, in that order. A bad value
        /// in one of them is reported on its own and replaced with the unbounded range, and the
        /// other two parse normally.
        /// </summary>
        internal static RangeDefinition ParseRangeDefinition(BriteMex.Plugin.Rem.Data.Configuration.Range range, IDebug debug)
        {
            return new RangeDefinition(ParseRange(range.GainRange, debug),
                ParseRange(range.HlRange, debug), ParseRange(range.SplRange, debug));
        }

        /// <summary>
        /// The parameter is named gainRange, but the method parses all three ranges. A failure
        /// message therefore says gainRange even when the HL or SPL range was bad.
        /// </summary>
        private static Range ParseRange(ViewRange gainRange, IDebug debug)
        {
            switch (gainRange)
            {
                case ViewRange.Real:
                    // Real is the only case that sets the flag to true, and it uses the full int
                    // span as its bounds. Every fixed window below sets the flag to false and
                    // gives explicit dB-style limits, for example -20 to 70.
                    return new Range(true, int.MinValue, int.MaxValue);
                case ViewRange.NminusFiveToSixtyDb:
                    return new Range(false, -30, 60);
                case ViewRange.NminusTwentyToSeventyDb:
                    return new Range(false, -20, 70);
                case ViewRange.NminusTenToEightyDb:
                    return new Range(false, -10, 80);
                case ViewRange.NminusTenToHundredTwentyDb:
                    return new Range(false, -10, 120);
                case ViewRange.ZeroToNinetyDb:
                    return new Range(false, 0, 90);
                case ViewRange.ZeroToHundredFortyDb:
                    return new Range(false, 0, 140);
                case ViewRange.TenToHundredDb:
                    return new Range(false, 10, 100);
                case ViewRange.TwentyToHundredTenDb:
                    return new Range(false, 20, 110);
                case ViewRange.ThirtyToNinetyDb:
                    return new Range(false, 30, 90);
                case ViewRange.ThirtyToHundredTwentyDb:
                    return new Range(false, 30, 120);
                case ViewRange.FortyToHundredThirtyDb:
                    return new Range(false, 40, 130);
                case ViewRange.FiftyToHundredFortyDb:
                    return new Range(false, 50, 140);
                case ViewRange.SixtyToHundredFiftyDb:
                    return new Range(false, 60, 150);
                default:
                    // The fallback returns the same range as Real, so an unrecognized setting
                    // yields the unbounded range.
                    debug.Fail("Unexpected value for gainRange: " + gainRange);
                    return new Range(true, int.MinValue, int.MaxValue);
            }
        }

        /// <summary>
        /// Integer and HalfDecimal map one to one by name. Any other value falls back to
        /// HalfDecimal.
        /// </summary>
        internal static PmmConfigurationModel.Interface.CompressionRatioResolution ParseCompressionRatioResolution(CompressionRatioResolution compressionRatioResolution, IDebug debug)
        {
            switch (compressionRatioResolution)
            {
                case CompressionRatioResolution.Integer:
                    return PmmConfigurationModel.Interface.CompressionRatioResolution.Integer;
                case CompressionRatioResolution.HalfDecimal:
                    return PmmConfigurationModel.Interface.CompressionRatioResolution.HalfDecimal;
                default:
                    debug.Fail("Unexpected value for compressionRatioResolution: " + compressionRatioResolution);
                    return PmmConfigurationModel.Interface.CompressionRatioResolution.HalfDecimal;
            }
        }

        /// <summary>
        /// HearingLossHl maps to HearingLoss in the target enum. Unlike the other parsers here, the
        /// fallback is FittingMode.Unknown rather than one of the handled modes, so callers may
        /// need to handle Unknown.
        /// </summary>
        internal static FittingMode ParseFittingMode(BriteMex.Plugin.Rem.Types.FittingMode fittingMode, IDebug debug)
        {
            switch (fittingMode)
            {
                case BriteMex.Plugin.Rem.Types.FittingMode.Spl:
                    return FittingMode.Spl;
                case BriteMex.Plugin.Rem.Types.FittingMode.HearingLossHl:
                    return FittingMode.HearingLoss;
                default:
                    debug.Fail("Unexpected value for fittingMode: " + fittingMode);
                    return FittingMode.Unknown;
            }
        }

        /// <summary>
        /// Smooth and Linear map one to one. An unhandled style falls back to Linear.
        /// </summary>
        internal static PmmConfigurationModel.Interface.CurveStyle ParseCurveStyle(BriteMex.Plugin.Rem.Data.Configuration.CurveStyle curveStyle, IDebug debug)
        {
            switch (curveStyle)
            {
                case BriteMex.Plugin.Rem.Data.Configuration.CurveStyle.Smooth:
                    return PmmConfigurationModel.Interface.CurveStyle.Smooth;
                case BriteMex.Plugin.Rem.Data.Configuration.CurveStyle.Linear:
                    return PmmConfigurationModel.Interface.CurveStyle.Linear;
                default:
                    debug.Fail("Unexpected value for fittingMode: " + curveStyle);
                    return PmmConfigurationModel.Interface.CurveStyle.Linear;
            }
        }
    }
}
