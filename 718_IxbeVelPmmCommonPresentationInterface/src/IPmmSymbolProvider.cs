using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Pmm.Interface;
using NorsaVel.GraphLibrary.Layers.Series;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// The audiogram symbol of a point for an ear and level type.
    /// </summary>
    public interface IPmmSymbolProvider : IGlobalSingletonDependency
    {
        ISymbol GetSymbol(double frequency, double level, Ear ear, LevelType levelType);
    }
}
