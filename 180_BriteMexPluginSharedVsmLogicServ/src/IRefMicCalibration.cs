/*
 * Contract for reference microphone calibration. A caller connects with an owner window, starts
 * calibration for an ear with or without external sound, and stops it. It can also read, set or
 * save probe calibration data per side, and read the averaged left and right FFT curves; results
 * arrive through DataReady.
 */
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    public interface IRefMicCalibration
    {
        #region Begin Calibration
        event DataReadyEventHandler DataReady;

        bool Connect(IWin32Window ownerWindow);

        void Disconnect();
        #endregion

        ProbeStatus StartCalibration(EarStates ear, bool externalSound);

        void StopCalibration();

        ProbeCalibrationData GetProbeCalibration(EarStates side);

        void SetProbeCalibration(EarStates side, ProbeCalibrationData newCalibration);

        void SaveProbeCalibration(EarStates side, int password);

        IFftCurve AverageCurveLeft { get; }

        IFftCurve AverageCurveRight { get; }
    }
}
