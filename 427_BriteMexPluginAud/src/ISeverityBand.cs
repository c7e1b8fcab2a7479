/*
 * Combines the symbol and tone point members with lower and upper boundary curves and a
 * System.Drawing color.
 */
using BriteMex.Data.Audiogram.AudCommon;
using System.Drawing;

namespace BriteMex.Plugin.Aud
{
    public interface ISeverityBand : ISymbolPoint, IVsmTonePoint
    {
        IToneAudiogramCurve LowerBoundaryCurve { get; }
        IToneAudiogramCurve UpperBoundaryCurve { get; }
        Color Color { get; }
    }
}
