using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Pmm.Interface;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// The audiogram symbol of a point for an ear and level type.
    /// </summary>
    public interface IPmmSymbolProvider
    {
        ISymbol GetSymbol(double frequency, double level, Ear ear, LevelType levelType);
    }
}
