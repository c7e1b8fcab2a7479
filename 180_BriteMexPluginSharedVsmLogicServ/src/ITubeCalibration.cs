/*
 * Contract for tube calibration: starting and stopping it per ear, reading probe calibration per
 * side and the averaged curves, and reading or setting the result and the last error text. Data
 * arrives through DataReady.
 */
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    public interface ITubeCalibration
    {
        #region Begin Calibration
        event DataReadyEventHandler DataReady;
        #endregion

        ProbeStatus StartCalibration(EarStates ear, bool useAuricalHitSpeaker = false);

        void StopCalibration();

        ProbeCalibrationData GetProbeCalibration(EarStates side);

        IFftCurve AverageCurveLeft { get; }

        IFftCurve AverageCurveRight { get; }

        TubeCalibrationResult TubeCalibrationResult { get; set; }

        string LastErrorDescription { get; set; }
    }
}
