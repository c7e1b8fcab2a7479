/*
 * Implements IDpSymbolProvider with members that do nothing: the SymbolsUpdated accessors discard
 * handlers and each symbol method returns null, ignoring its arguments. The type is internal,
 * abstract and excluded from code coverage.
 */
namespace IxbeVel.Oae.DpPresentation.ViewModel
{
    using System;
    using System.Diagnostics.CodeAnalysis;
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
    [ExcludeFromCodeCoverage]
    internal abstract class IDpSymbolProviderContract : IDpSymbolProvider
    {
        #region Implementation of IDpSymbolProvider

        /// <inheritdoc />
        event EventHandler IDpSymbolProvider.SymbolsUpdated
        {
            // Handlers are not stored, so no subscriber is ever notified through this type.
            add
            {
            }

            remove
            {
            }
        }

        /// <inheritdoc />
        public ISymbol GetL1L2Symbol(double frequency, double intensity, StimulusLevelType symbolType, Brush symbolColor)
        {
            // Unlike DpSymbolProvider, there is no question-sign EMF fallback; callers get null.
            return null;
        }

        /// <inheritdoc />
        public ISymbol GetMeasurementSymbol(double frequency, double intensity, Ear ear, int curveNumber, DpPointResult dpPointResult, DpPointSymbolType? symbolType, Brush symbolColor)
        {
            return null;
        }

        /// <inheritdoc />
        public ISymbol GetHistoricalMeasurement(double frequency, double intensity, Ear ear, int curveNumber, DpPointResult dpPointResult, DpPointSymbolType? symbolType, Brush symbolColor, bool selectedHistory)
        {
            // Null is returned even when selectedHistory is true, where DpSymbolProvider would
            // build a symbol.
            return null;
        }

        #endregion

    }
}
