using System;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel
{
    /// <summary>
    ///     Provides a <see cref="ISymbol" /> that matches the DPOAE or DPIO Graph's DPPs and L1-, L2 Symbols.
    ///     <para>
    ///         The current <see cref="Ear" /> is considered. This Provider automatically subscribes to the event
    ///         <see cref="IEarSelectionService.CurrentSelectedEar" />.
    ///     </para>
    /// </summary>
    public interface IDpSymbolProvider : IDependency
    {
        /// <summary>
        ///     Gets the L1 and L2 symbols which names are equal to the value of the input parameter.
        /// </summary>
        /// <param name="frequency">Provides the frequency of the DP.</param>
        /// <param name="intensity">Provides the intensity of the L1- or L2 stimulus tone.</param>
        /// <param name="symbol">The symbol which shall be displayed.</param>
        /// <param name="symbolColor">The color of the symbol.</param>
        /// <returns>An <see cref="ISymbol" /> with a Style matching the name.</returns>
        ISymbol GetL1L2Symbol(double frequency, double intensity, StimulusLevelType symbol, Brush symbolColor);

        /// <summary>
        ///     Gets the given DpsPoint-Symbol corresponding to the measurementResult.<br />
        ///     If no Style is found, the value of DefaultDpInOutDpPresentationStyles.FailedPointSymbol (a Tag) will be used.
        /// </summary>
        /// <param name="frequency">Provides the frequency of the DP.</param>
        /// <param name="intensity">Provides the intensity of the L1- or L2 stimulus tone.</param>
        /// <param name="ear">The currently selected Ear.</param>
        /// <param name="curveNumber">The curve number.</param>
        /// <param name="dpPointResult">The measurementResult.</param>
        /// <param name="symbolType">
        ///     An optional symbol type which might be used to overwrite the default symbol calculation.
        ///     If your datatemplate bound to null, no symbol will be created.
        /// </param>
        /// <param name="symbolColor">The color of the symbol.</param>
        ISymbol GetMeasurementSymbol(double frequency, double intensity, Ear ear, int curveNumber,
            DpPointResult dpPointResult, DpPointSymbolType? symbolType, Brush symbolColor);

        /// <summary>
        ///     Gets the given DpsPoint-Symbol corresponding to the measurementResult.<br />
        ///     If no Style is found, the value of DefaultDpInOutDpPresentationStyles.FailedPointSymbol (a Tag) will be used.
        /// </summary>
        /// <param name="frequency">Provides the frequency of the DP.</param>
        /// <param name="intensity">Provides the intensity of the L1- or L2 stimulus tone.</param>
        /// <param name="ear">The currently selected Ear.</param>
        /// <param name="curveNumber">The curve number.</param>
        /// <param name="dpPointResult">The measurementResult.</param>
        /// <param name="symbolType">The symbol type.</param>
        /// <param name="symbolColor">The symbol color.</param>
        /// <param name="selectedHistory">True if the historical value selected</param>
        /// <returns>The respective symbols.</returns>
        ISymbol GetHistoricalMeasurement(double frequency, double intensity, Ear ear, int curveNumber,
            DpPointResult dpPointResult, DpPointSymbolType? symbolType, Brush symbolColor, bool selectedHistory);

        /// <summary>
        ///     Occurs when the symbols are updated.
        /// </summary>
        event EventHandler SymbolsUpdated;
    }
}
