using IxbeVel.Immittance.ConfigurationSettings.Interface;
using System.Collections.Generic;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration.Model
{
    /// <summary>
    /// Stored calibration; the bool arguments pick between quick-check and main data sets, or
    /// insert and supra phones.
    /// </summary>
    public interface ICalibrationData
    {
        IList<CalibrationPressurePoint> DevicePressureCalibration { get; }
        ProbeCalibrationData ProbeCalibrationData(bool isQuickCheck);
        CalibrationReflexLevels ReflexLevels(bool isQuickCheck, bool contra);
        CalibrationProbeToneSignalLevels ProbeToneSignalLevels(bool isQuickCheck);
        ContraPhoneCalibration CurrentContraReflexPhone { get; }
        ContraPhoneCalibration InsertContraPhone { get; }
        ContraPhoneCalibration SupraContraPhone { get; }
        MicrophoneCorrections MicrophoneCorrection(bool insert);
        MicrophoneCorrections MicrophoneCorrectionInsert { get; }
        MicrophoneCorrections MicrophoneCorrectionSupra { get; }
        CalibrationSettings Settings { get; }

    }

    /// <summary>
    /// Default is Empty, the first member.
    /// </summary>
    public enum CalStatusEnum
    {
        Empty, NotToMeasure, NotMeasured, Done,
        // Members of the version the callers use.
        Available,
        Unavailable,
        // Members of the version the presentation (341) uses.
        None = Empty,
        Calibrated = 6,
        NotCalibrated = 7,
        Recalibrated = 8,
        Failed = 9,
        Active = 10,
        PreviousSaved = 11,
        Passed = 12,
        NoData = 13,
    }

    /// <summary>
    /// Names the per-probe parts whose calibration status is kept.
    /// </summary>
    public enum CalibrationProbeStatusField
    {
        Pressure, Probetone, ReflexIpsi, ReflexContra, Admittance,
        // Members of the version 339 (the Zodiac device) uses.
        ProbeTone = Probetone,
        // Members of the version the presentation (341) uses.
        LL = 5,
        FilterCheck = 6,
        ContraPhone = 7,
        BackgroundNoise = 8,
        AdmittanceConductance = 9,
        AdmittanceCalibrated = 10,
    }

    public enum CalibrationPressureSensor
    {
        Device, QuickCheck, Diagnostic,
        // Members of the version 339 (the Zodiac device) uses.
        QuickCheckProbe = QuickCheck,
        DiagnositicProbe = Diagnostic,
        // Members of the version the presentation (341) uses.
        DiagnosticProbe = Diagnostic,
    }
}
