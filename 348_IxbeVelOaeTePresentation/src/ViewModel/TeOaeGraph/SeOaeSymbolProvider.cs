/*
 * Builds peak markers for the graph: the constructor-injected IEmfSymbolProvider yields an EMF
 * symbol view model, which GetPeakSymbol sizes and wraps with the peak's frequency and intensity
 * in a TeOaeSymbol.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.EmfSymbols.Interface;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph
{
    [RegisterType(typeof(ISeOaeSymbolProvider))]
    public class SeOaeSymbolProvider : ISeOaeSymbolProvider
    {
        #region attributes

        private readonly IEmfSymbolProvider _symbolProvider;

        private const string PEAK_SYMBOL_ID = "184.emf";

        #endregion
        public SeOaeSymbolProvider(IEmfSymbolProvider symbolProvider)
        {
            _symbolProvider = symbolProvider;
        }

        public ISymbol GetPeakSymbol(double frequency, double intensity)
        {
            var vm = _symbolProvider.GetEmfSymbolVM(PEAK_SYMBOL_ID);
            // The size is set before wrapping, so the returned TeOaeSymbol holds the already-sized
            // view model.
            vm.Width = 8;
            vm.Height = 15;
            return new TeOaeSymbol(frequency, intensity, vm);
        }
    }
}
