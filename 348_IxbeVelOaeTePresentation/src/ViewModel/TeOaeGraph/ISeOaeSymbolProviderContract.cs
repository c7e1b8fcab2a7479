/*
 * Supplies the code-contracts class for ISeOaeSymbolProvider through ContractClassFor; its
 * GetPeakSymbol states no preconditions or postconditions and simply returns null.
 */
using System.Diagnostics.Contracts;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph
{
    [ContractClassFor(typeof(ISeOaeSymbolProvider))]
    abstract class ISeOaeSymbolProviderContract : ISeOaeSymbolProvider
    {
        public ISymbol GetPeakSymbol(double frequency, double intensity)
        {
            return null;
        }
    }
}
