/*
 * Contract for the measuring side of the plugin: resetting peak hold, saving a measurement, asking
 * for editing permission, deleting FFT curves or setting their legend text, changing audiogram
 * points and reloading the simulation audiogram. Results and measuring state reach callers through
 * DataReady, MeasuringSync and MeasuringAsync.
 */
using System;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    public interface IMeasure
    {
        #region Public Events

        event DataReadyEventHandler DataReady;

        event BoolEventHandler MeasuringSync;

        event BoolEventHandler MeasuringAsync;

        #endregion

        #region Public Methods and Operators

        void ResetPeakHold();

        void SaveMeasurement();

        void RequestEditingPermission(EarStates ear);

        bool IsFull();

        void DeleteAllFftCurves(EarStates ear);

        void DeleteFftCurve(DateTime timeStamp, EarStates ear);

        void SetLegendText(DateTime timeStamp, string legendText);

        void ChangeAudiogram(
            EarStates ear, AudiogramCurveType curveType, int frequency, int level, AudiogramCurveOperation operation);

        void ReloadSimulationAudiogram();

        #endregion
    }
}
