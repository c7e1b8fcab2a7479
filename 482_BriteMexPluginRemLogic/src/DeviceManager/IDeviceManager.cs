using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// Raised with a provisional room calibration; chirpValid and secondarySpeaker tell the handler
    /// whether and for which speaker it applies.
    /// </summary>
    public delegate void RoomCalibrationHandler(RoomCalibration temporaryRc, bool chirpValid, bool secondarySpeaker);

    /// <summary>
    /// Device control for real-ear measurement, extending the shared base with FFT peak handling
    /// and the room calibration event.
    /// </summary>
    public interface IDeviceManager : IDeviceManagerBase
    {
        /// <summary>
        /// Clears accumulated FFT peak curves so the next measurement starts without earlier
        /// maxima.
        /// </summary>
        void ResetFftPeakCurves();


        /// <summary>
        ///     Start an FFT measurement at a reference level in dB SPL ten.
        ///     The VsmPlayerManager is configured to play the sound data continuously with increasing RMS values
        ///     corresponding to 63..90 dB SPL. While parameters.Left=true the left speaker is actuated and vice versa. The length
        ///     of the fft depends on paramters.FftSize.
        ///     After starting the measurement with an ongoing signal the ProbeTube filling level is approximated and an FFT and
        ///     noise measurement is started.
        /// </summary>
        /// <param name="Parameters">Challange and response as well as noise measurements with different signals can be performed</param>
        /// <param name="refLeveldB10">Reference level of the measurement plus ten dB in dB SPL</param>
        /// <returns>(Vsmp_ProbeChanged, VsmpProbeConnected, VsmpProbeFaulty or VsmpFillLevelFail)</returns>
        ProbeStatus StartMeasurementTC(FftParameters Parameters, int refLeveldB10);

        event RoomCalibrationHandler OnRoomCalibrationChanged;
    }
}
