/*
 * A scoped-singleton contract that returns an EMF symbol sized to the given height and width,
 * whose form depends on whether the point is excluded.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EmfSymbols.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols
{
    public interface ILoudnessSymbolProvider : ISingletonInScopeDependency
    {
        IEmfSymbolVM GetSymbol(double symbolHeight, double symbolWidth, bool isPointExcluded);
    }
}
