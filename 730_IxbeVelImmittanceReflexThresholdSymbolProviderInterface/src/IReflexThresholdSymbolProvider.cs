using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.ReflexThresholdSymbolProvider.Interface
{
    /// <summary>
    /// Gives the graph symbol of a reflex threshold point (by ear, ipsi/contra and status), as drawn
    /// on the audiogram.
    /// </summary>
    public interface IReflexThresholdSymbolProvider : IGlobalSingletonDependency
    {
        ISymbol GetSymbol(IReflexThresholdPoint point, Ear ear, bool isContra, double symbolWidth, double symbolHeight);
    }
}
