using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>The curve operations of ChangeRemNotification (undoable changes of the REM storage).</summary>
    public enum RemCurveOperation
    {
        SaveData,
        SaveMeasuredRecd,
        SaveEnteredRecd,
        SaveOldRecd,
        DeleteCurve,
        DeleteCurves,
        DeleteAllCurves,
        SetLegendText,
        RecalculateReigAndTargets,
        RecalculateTarget,
        CopyRecd,
        SwapRecd,
        SetReferenceAudiogram
    }

    /// <summary>What a new REM action keeps of the current session (DataHandler.CreateNewAction).</summary>
    public enum NewActionDataHandling
    {
        New_LoadVnd,
        KeepAll,
        KeepREUGandRECD
    }

    /// <summary>What the played signal is for: the service interface measures, calibrates or monitors by it.</summary>
    public enum PlaybackContext
    {
        // no context yet: played states are not measured
        None,
        Measurement,
        ProbeTubeCalibration,
        ProbeTubeMonitoring,
        RefMicCalibration,
        // Measure starts the device FFT in the normal (measurement) context
        Normal = Measurement
    }

    public delegate void MeasurementStateChanged(MeasurementState newState, MeasurementState oldState);

    public delegate void RemDataChanged();
}
