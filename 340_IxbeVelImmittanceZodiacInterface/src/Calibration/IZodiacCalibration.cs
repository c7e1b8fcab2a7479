/*
 * Declares the control surface for Zodiac probe calibration: admittance, pressure sensor, pressure
 * safety and manual pressure tests, probe check, and reflex-stimulus and probe-tone level
 * calibration. Callbacks go to the IZodiacCalibrationSink passed to SetCalibrationSink. Stored
 * level values can be read back through the ILevelCalibration returned by GetLevelCalibration.
 */
using System;
using System.Numerics;
using IxbeVel.Immittance.Interface;
using System.Collections.Generic;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration
{
	public interface IZodiacCalibration
    {
        void StartAdmittanceCalibration(ProbeType probe, bool calibrateDynamicProbetone, bool autosave);
        void SaveAdmittanceCalibration(ProbeType probe);
        IList<Tuple<int, Complex, Complex, double, double>> GetAdmittanceCalibrationData(ProbeType probe); // frequency, correctiondrive, correctionprobe, ifp_measured_sum, ifp_measured_difference

        bool AbortCalibration();

        void StartManualPressureTest();
        void StartPressureSensorCalibration();

        /// <summary>
        /// Pressure and level saves each take an operator id string along with the probe.
        /// </summary>
        void PressureCalibrationSave(ProbeType probetype, string operatorid);
        void StartPressureSafetyTest(ProbeType probetype, bool positive);
        bool AnyPressureCalibrationToStore(ProbeType probetype);

        void SetTargetPressure(double pressure, bool turnOffPresReg);
        void SetCalibrationSink(IZodiacCalibrationSink sink);

        /// <summary>
        /// Manual pressure reading entry. Units are in daPa
        /// </summary>
        void PressureGaugeReading(double pressure);

        string GetCalibrationPassword();
        void SetCalibrationPassword(string pw);

        void StartProbeCheck(bool forceStart);
        void AbortProbeCheck();

        #region Level calibration
        ILevelCalibration GetLevelCalibration();

        void LevelStopOutput();
        /// <summary>
        /// Reflex stimulus levels are given in dB HL, unlike probe tones, which take dB SPL.
        /// </summary>
        void LevelStartReflexStimulus(ProbeType probe, bool contra, ReflexSignalType signal, double level_dBHL);
        /// <summary>
        /// Sensitivities set here are keyed by probe, side and signal type, the same keys
        /// ILevelCalibration.GetReflexStimulusSensitivity uses to report them in dB amplitude.
        /// </summary>
        void LevelSetSensitivityReflexStimulus(ProbeType probe, bool contra, ReflexSignalType signal, double sensitivity);
        void LevelSaveReflexStimulusSensitivities(ProbeType probe, bool contra, string operatorid);

        void LevelStartProbeTone(ProbeType probe, int frequency, double level_dBSPL);
        void LevelSetSensitivityProbeTone(ProbeType probe, int frequency, double sensitivity);
        void LevelSaveProbeToneSensitivities(ProbeType probe, string operatorid);

        void LevelChangeContraPhoneCalibrationCoupler(CalibrationCoupler coupler);
        #endregion
    }
}
