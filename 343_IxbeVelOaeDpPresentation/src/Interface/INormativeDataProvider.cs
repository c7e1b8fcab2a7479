/*
 * Declares the provider of DP-gram norm data sets: listing them, looking one up by name, checking
 * a set against a measurement setup, and producing its graph overlay symbols.
 */
using System.Collections.Generic;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Oae.DpPresentation.Interface
{
    /// <summary>
    /// The DP-gram norm data sets and their overlays (DpOaeNormativeProvider).
    /// </summary>
    public interface INormativeDataProvider : IGlobalSingletonDependency
    {
        List<NormativeData> GetNormDataOptions();

        NormativeData GetNormativeDataByName(string name);

        bool IsNormativeOverlayValidForMeasurement(NormativeData normative, DpGramMeasurementSetup dpGramMeasurementSetup);

        /// <summary>
        /// The plot position is nullable, so callers may ask for an overlay without naming one.
        /// </summary>
        IEnumerable<ISymbol> GetNormativeDataOverlay(NormativeData normative, DpGramMeasurementSetup dpGramMeasurementSetup, DpPlotPosition? plotPosition);
    }
}
