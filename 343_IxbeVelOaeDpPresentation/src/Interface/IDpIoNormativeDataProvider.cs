/*
 * Declares the provider of DP I/O norm data sets: listing them, looking one up by name, checking
 * whether a set fits a measurement setup, and producing its overlay symbols for a graph.
 */
using System.Collections.Generic;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.Oae.DpModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Oae.DpPresentation.Interface
{
    /// <summary>
    /// The DP I/O norm data sets and their overlays (DpIoNormativeProvider).
    /// </summary>
    public interface IDpIoNormativeDataProvider : IGlobalSingletonDependency
    {
        List<IDpIoNormativeData> GetNormDataOptions();

        IDpIoNormativeData GetNormativeDataByName(string name);

        /// <summary>
        /// Callers can check this before asking for overlay symbols for the same set and setup.
        /// </summary>
        bool IsNormativeOverlayValidForMeasurement(IDpIoNormativeData normative, DpIoMeasurementSetup dpIoMeasurementSetup);

        IEnumerable<ISymbol> GetNormativeDataOverlay(IDpIoNormativeData normative, DpIoMeasurementSetup dpIoMeasurementSetup);

        /// <summary>
        /// A second overlay variant over the same inputs as the one above.
        /// </summary>
        IEnumerable<ISymbol> GetNormativeDataOverlayWithWYSIWYG(IDpIoNormativeData normative, DpIoMeasurementSetup dpIoMeasurementSetup);
    }
}
