using IxbeVel.Immittance.Interface;
using System.Collections.Generic;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration
{
    /// <summary>
    /// Callback target for progress and results of calibrations, pressure readings and probe
    /// checks.
    /// </summary>
    public interface IZodiacCalibrationSink
    {
        void AdmittanceCalibrationCavityStatus(ProbeType probe, CalibrationCavity cavity, CalibrationCavityStatus status);
        /// <summary>
        /// The resultValue type depends on info; the comments on CalibrationInfo list what each
        /// value carries, and null where none is passed.
        /// </summary>
        void CalibrationInfo(ProbeType probe, CalibrationInfo info, object resultValue = null);
        void PressureReading(double time, double targetPressure, double probePressure, double pumpPressure);
        /// <summary>
        /// Asks the operator to read the external gauge at this target; the answer comes back
        /// through IZodiacCalibration.PressureGaugeReading.
        /// </summary>
        void PressureGaugeReadingRequest(int targetPressure, double deviceAvgPressure, double probeAvgPressure, bool unstable);

        void ProbeCheckResult(ProbeCheckResult result);
        void ProbeCheckStarted();
    }

    /// <summary>
    /// Values are never numbered explicitly, so inserting a member renumbers all later ones and
    /// breaks any stored or exchanged integer values.
    /// </summary>
    public enum CalibrationInfo
    {
        PressureSensorCal_Started,
        AdmittanceCal_Started,
        PressureManual_Started,
        PressureSafetyValve_Started,
        AdmittanceCal_Accuracy, // description: admittance (value), stddev, nroftries
        Admittance_Success, // no resultValue
        PressureCal_TargetReached,
        LevelCal_RelfexContra_Playing, // resultvalue: description "dBHL", value (double)
        LevelCal_RelfexIpsi_Playing, // resultvalue: description "dBHL", value (double)
        LevelCal_Probe_Playing, // resultvalue: description "dBSPL", value (double)
        Ended, // no resultvalue

        Admittance_DoneAndSaved,

        Admittance_Done, // no resultvalue
        Admittance_FailedInconsistency, // no resultvalue

        Failed_DeviceError,
        Failed_Unknown,

        PressureCal_EndedSuccess,

        PressureCal_FailedLeaking,
        PressureCal_TargetNotReached,
        PressureCal_ReadyToBeSaved,
        PressureCal_Saved,

        LevelCal_Stopped,
        LevelCal_RelfexContra_Saved, // resultvalue: description "result_data", value(Dictionary<ReflexSignalType, double> data). Contains sensitivities.  resultvalue: "result_coupler", value(CalibrationCoupler x) where x is coupler
        LevelCal_RelfexIpsi_Saved, // resultvalue: description "result_data", value(Dictionary<ReflexSignalType, double> data) Contains sensitivities.  resultvalue: "result_coupler", value(CalibrationCoupler x) where x is coupler
        LevelCal_Probe_Saved, // resultvalue: description "result_data", value(Dictionary<int, double> data) Contains sensitivities. resultvalue: "result_coupler", value(CalibrationCoupler x) where x is coupler
        // Members of the version the callers use (imm).
        Aborted,
        ToleranceUpdate,
        Complete,
        // Members of the version 339 (the Zodiac device) uses.
        AbortCalibration = Aborted,
        AdmittanceCalibrationEnded_Saved = Admittance_DoneAndSaved,
        AdmittanceCalibrationEnded = Admittance_Done,
        Error = Failed_DeviceError,
        PressureSensorCalibrationEnded = PressureCal_EndedSuccess,
        StartPressureSensorCalibration = PressureSensorCal_Started,
        StartManualPressureTest = PressureManual_Started,
        StartPressureSafetyTest = PressureSafetyValve_Started,
        StartStandardCalibration = AdmittanceCal_Started,
        LevelTestEnded = LevelCal_Stopped,
        ContraReflexLevelTestStarted = LevelCal_RelfexContra_Playing,
        IpsilateralReflexLevelTestStarted = LevelCal_RelfexIpsi_Playing,
        ProbeToneLevelTestStarted = LevelCal_Probe_Playing,
        ContraReflexLevelTestCalibrationStored = LevelCal_RelfexContra_Saved,
        IpsilateralReflexLevelTestCalibrationStored = LevelCal_RelfexIpsi_Saved,
        ProbeToneLevelTestCalibrationStored = LevelCal_Probe_Saved,
        AdmittanceCalibrationCouldNotSeeConstantDuctAdmittance = 28,
        AdmittanceCalibrationEnded_AutoSaving = 29,
        AdmittanceCalibrationEnded_NotSaved = 30,
        AdmittanceCalibrationError = 31,
        AdmittanceOk = 32,
        CalibrationStored = 33,
        PressureTestStarted = 34,
        PressureTestEnded = 35,
        ProbeAdmittanceNeedsToBeSaved = 36,
        StoreAsCalibrationError = 37,
        // Members of the version the presentation (341) uses.
        UserAborted = Aborted,
        ProbeTonePlaying = LevelCal_Probe_Playing,
        AdmittanceCompleted = Admittance_Done,
        CalibrationCompleted = Complete,
        AdmittanceNotCompleted = Admittance_FailedInconsistency,
        StartCalibration = AdmittanceCal_Started,
        ReflexStimulusPlaying = LevelCal_RelfexContra_Playing,
        LevelReflexStimulusPlaying = LevelCal_RelfexIpsi_Playing,
        CalibrationCavityResult = ToleranceUpdate,
        CommandTimeout = 38,
        CalibrationProbeConnectionLost = 39,
        PressureCalibration = 40,
        LL_CalibrationOK = 41,
        LL_CalibrationBad = 42,
        IpsiReflexScreeningTest = 43,
        HighNoiseLevel = 44,
        GZYBad = 45,
        FullAdmittanceCalibration = 46,
        FilterClogged = 47,
        Decoupled = 48,
    }
}
