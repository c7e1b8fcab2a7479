using System.Collections.Generic;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using static BriteMex.Plugin.Rem.Types;



namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The device handling of the REM service interface (489 RemServiceInterface) as the IMC
    /// command handlers (486, 487) use it. Written from those callers.
    /// </summary>
    public interface IDeviceHandling
    {
        FittingMode FittingMode { get; set; }

        bool HandleCouplerInfoLocally { get; set; }

        bool IsReadyRequestActive { get; set; }

        Dictionary<EarStates, ProbeType> AttachedProbeType { get; }

        Dictionary<Ear, string> RecdSoundPresenterId { get; }

        void SetMeasurementDevice(MeasurementDevice measurementDevice);

        ConfigurationStatus CheckConfiguration(MeasurementDevice measurementDevice, bool silent = false);

        bool CheckConfigurationAndConnectFreeFit(IWin32Window ownerWindow);

        ErrorCode CheckCurrentProbeRefMicCalibration();

        CalibrationStatus CheckSpeakerCalibration();

        bool IsOtoAirAvailable();
    }

    /// <summary>
    /// The state of the speaker (room) calibration (IDeviceHandling.CheckSpeakerCalibration):
    /// valid, missing or faulty, older than its interval, or valid with a verification warning.
    /// </summary>
    public enum CalibrationStatus
    {
        OK,
        CalibrationFault,
        Outdated,
        VerificationWarning,
        // the IMC command handler's (486) name for an outdated calibration
        Expired = Outdated
    }
}
