namespace IxbeVel.Oae.DpPresentation.ViewModel
{
    using System;
    using System.Windows.Media;

    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.GraphLibrary.Layers.Series;
    using IxbeVel.Oae.DpModel.Interface;
    using IxbeVel.Oae.DpPresentation.Symbols;
    using IxbeVel.Oae.Interface;
    using ValdaVan.Modules.Common.EmfSymbols.Interface;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

    /// <summary>
    /// Provides L1L2, measurement and history symbols for the chart.
    /// Depending on the adapter type the EMF or XAML symbols are used
    /// </summary>
   [RegisterType(typeof(IDpSymbolProvider))]
    public class DpSymbolProvider : IDpSymbolProvider
    {
        // EMF questionable sign (Id: 85)
        private const string QuestionSignSymbolId = "85";

        // XAML symbol provider
        private readonly IXamlSymbolProvider _xamlSymbolProvider;

        // EMF symbol provider
        private readonly IEmfSymbolProvider _symbolProvider;

        /// <inheritdoc />
        public event EventHandler SymbolsUpdated;

        /// <summary>
        /// Initializes a new instance of the <see cref="DpSymbolProvider" /> class.
        /// </summary>
        /// <param name="xamlSymbolProvider">The XAML symbol provider</param>
        /// <param name="symbolProvider">The Emf symbol provider</param>
        /// <param name="messenger">The messenger for subscribing/unsubscribing for colored EMF symbols</param>
        public DpSymbolProvider(
            IXamlSymbolProvider xamlSymbolProvider,
            IEmfSymbolProvider symbolProvider,
            IGUIMessenger messenger)
        {
            // The messenger argument is accepted but not stored, so this class never subscribes to
            // it and SymbolsUpdated is never raised here.
            _xamlSymbolProvider = xamlSymbolProvider;
            _symbolProvider = symbolProvider;
        }

        /// <summary>
        /// Get the L1 and L2 symbol for the graph
        /// </summary>
        /// <param name="frequency">The frequency</param>
        /// <param name="intensity">The intensity</param>
        /// <param name="symbolType">The symbol type</param>
        /// <param name="symbolColor">The symbol color</param>
        /// <returns></returns>
        public ISymbol GetL1L2Symbol(double frequency, double intensity, StimulusLevelType symbolType, Brush symbolColor)
        {
            // Any stimulus level other than L1 or L2 falls through to the EMF question-mark
            // symbol, so the result is never left null.
            object symbolVm = null;

            switch (symbolType)
            {
                case StimulusLevelType.L1:
                    symbolVm = _xamlSymbolProvider.GetSymbol(
                        "SymbolDpL1",
                        symbolColor);
                    break;
                case StimulusLevelType.L2:
                    symbolVm = _xamlSymbolProvider.GetSymbol(
                        "SymbolDpL2",
                        symbolColor);
                    break;
                default:
                    symbolVm = _symbolProvider.GetEmfSymbolVM(QuestionSignSymbolId);
                    break;
            }

            return new DpSymbol(frequency, intensity, symbolVm);
        }

        /// <summary>
        /// Get the measurement symbol for the graph
        /// </summary>
        /// <param name="frequency">The frequency</param>
        /// <param name="intensity">The intensity</param>
        /// <param name="ear">The measurement ear</param>
        /// <param name="curveNumber">The curve number of the measurements</param>
        /// <param name="dpPointResult">The point evaluation results</param>
        /// <param name="symbolType">The symbol type</param>
        /// <param name="symbolColor">The symbol color</param>
        /// <returns></returns>
        public ISymbol GetMeasurementSymbol(double frequency, double intensity, Ear ear, int curveNumber, DpPointResult dpPointResult, DpPointSymbolType? symbolType, Brush symbolColor)
        {
            object symbolVm = null;

            symbolVm = GetXamlSymbol(ear, curveNumber, dpPointResult, symbolType, symbolColor);
            // GetXamlSymbol returns null for curve numbers outside 0 to 5, and then the EMF
            // question mark is shown instead of an empty point.
            symbolVm = symbolVm ?? _symbolProvider.GetEmfSymbolVM(QuestionSignSymbolId);

            return new DpSymbol(frequency, intensity, symbolVm);
        }

        /// <summary>
        /// Get the historical measurement symbol for the graph
        /// </summary>
        /// <param name="frequency">The frequency</param>
        /// <param name="intensity">The intensity</param>
        /// <param name="ear">The measurement ear</param>
        /// <param name="curveNumber">The curve number of the measurements</param>
        /// <param name="dpPointResult">The point evaluation results</param>
        /// <param name="symbolType">The symbol type</param>
        /// <param name="symbolColor">The symbol color</param>
        /// <param name="selectedHistory">Whether the history is selected</param>
        /// <returns></returns>
        public ISymbol GetHistoricalMeasurement(double frequency, double intensity, Ear ear, int curveNumber, DpPointResult dpPointResult, DpPointSymbolType? symbolType, Brush symbolColor, bool selectedHistory)
        {
            object symbolVm = null;

            // Points of a history that is not selected get a null symbol, so they keep their
            // position but draw no marker.
            if (selectedHistory)
            {
                symbolVm = GetXamlSymbol(ear, curveNumber, dpPointResult, symbolType, symbolColor);

                // Same fallback as for live measurements: an unmapped curve number yields the
                // question mark.
                symbolVm = symbolVm ?? _symbolProvider.GetEmfSymbolVM(QuestionSignSymbolId);
            }

            return new DpSymbol(frequency, intensity, symbolVm);
        }

        private object GetXamlSymbol(Ear ear, int curveNumber, DpPointResult dpPointResult, DpPointSymbolType? symbolType, Brush symbolColor)
        {
            IXamlSymbolViewModel symbolVm = null;
            // A null symbol type, or any value besides CurveNumbers and EvaluationResult, selects
            // the per-ear symbol.
            switch (symbolType)
            {
                case DpPointSymbolType.CurveNumbers:
                    symbolVm = GetSymbolByCurveNumber(curveNumber);
                    break;
                case DpPointSymbolType.EvaluationResult:
                    symbolVm = GetSymbolByPointStatus(dpPointResult, symbolColor);
                    break;
                default:
                    symbolVm = GetSymbolByMeasurementEar(ear, symbolColor);
                    break;
            }

            return symbolVm;
        }

        private IXamlSymbolViewModel GetSymbolByCurveNumber(int curveNumber)
        {
            IXamlSymbolViewModel symbolVm = null;
            // Curve-number symbols always use black and ignore the caller's color, so curves are
            // told apart by shape rather than color.
            var symbolColor = new SolidColorBrush(Colors.Black);

            //measured curves
            switch (curveNumber)
            {
                // Curve numbers are zero based: curve 0 maps to SymbolDpNo1, up to curve 5 mapping
                // to SymbolDpNo6. Negative numbers or numbers above 5 leave the result null.
                case 0:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolDpNo1", symbolColor);
                    break;
                case 1:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolDpNo2", symbolColor);
                    break;
                case 2:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolDpNo3", symbolColor);
                    break;
                case 3:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolDpNo4", symbolColor);
                    break;
                case 4:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolDpNo5", symbolColor);
                    break;
                case 5:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolDpNo6", symbolColor);
                    break;
            }

            return symbolVm;
        }

        private IXamlSymbolViewModel GetSymbolByPointStatus(DpPointResult dpPointResult, Brush symbolColor)
        {
            IXamlSymbolViewModel symbolVm;
            switch (dpPointResult)
            {
                case DpPointResult.Accepted:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolAccepted", symbolColor);
                    break;
                case DpPointResult.Rejected:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolRejected", symbolColor);
                    break;
                case DpPointResult.Noisy:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolNoisy", symbolColor);
                    break;
                // Every result other than Accepted, Rejected or Noisy gets the unknown-result
                // symbol, so this method never returns null because of its switch.
                default:
                    symbolVm = _xamlSymbolProvider.GetSymbol("SymbolResultUnknown", symbolColor);
                    break;
            }

            return symbolVm;
        }

        private IXamlSymbolViewModel GetSymbolByMeasurementEar(Ear ear, Brush symbolColor)
        {
            // Only Ear.Le gives the left symbol; every other ear value, including any value that
            // is neither left nor right, is drawn with the right-ear symbol.
            return ear == Ear.Le
                ? _xamlSymbolProvider.GetSymbol("SymbolDpLeft", symbolColor)
                : _xamlSymbolProvider.GetSymbol("SymbolDpRight", symbolColor);
        }
    }
}
