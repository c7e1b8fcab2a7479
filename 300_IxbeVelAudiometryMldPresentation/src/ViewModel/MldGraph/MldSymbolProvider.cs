/*
 * Creates the graph symbols for MLD points. Each GetSymbol call fetches the EMF symbol view model
 * with a fixed id from the injected IEmfSymbolProvider, sizes it, and wraps it in an MldSymbol at
 * the given position. The view model listens to SymbolsUpdated to rebuild its graph.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using IxbeVel.Audiometry.MldPresentation.Interface;
using IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph;
using System;

namespace IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph
{
    [RegisterType(typeof(IMldSymbolProvider))]
    public class MldSymbolProvider : IMldSymbolProvider
    {
        private const string MldSymbolId = "66.emf";
        private readonly IEmfSymbolProvider _symbolProvider;

        public MldSymbolProvider(IEmfSymbolProvider symbolProvider)
        {
            _symbolProvider = symbolProvider;
        }

        public event EventHandler SymbolsUpdated;

        public NorsaVel.GraphLibrary.Layers.Series.ISymbol GetSymbol(double frequecny, double intensity, double symbolHeight, double symbolWidth)
        {
            // A new request is made on every call, and the returned view model's size is
            // overwritten with the requested height and width.
            IEmfSymbolVM emfSymbolVm = _symbolProvider.GetEmfSymbolVM(MldSymbolId);
            emfSymbolVm.Height = symbolHeight;
            emfSymbolVm.Width = symbolWidth;

            // The value passed as frequecny becomes X (the view model passes its block position
            // here), and intensity becomes Y.
            return new MldSymbol(frequecny, intensity, emfSymbolVm);
        }
    }
}
