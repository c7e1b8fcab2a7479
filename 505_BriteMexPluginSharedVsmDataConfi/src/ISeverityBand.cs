/*
 * ISymbolPoint adds a symbol definition to a tone point, and ISeverityBand adds lower and upper
 * boundary curves and a colour.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using System.Drawing;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

    public interface ISymbolPoint : ITonePoint
    {
        string SymbolDefinition { get; }
    }

    public interface ISeverityBand : ISymbolPoint
    {
        IToneAudiogramCurve LowerBoundaryCurve { get; }

        IToneAudiogramCurve UpperBoundaryCurve { get; }

        Color Color { get; }
    }
}
