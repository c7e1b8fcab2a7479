using System;

namespace BriteMex.Drivers.AuricalHit
{
    /// <summary>
    /// A HIT box as the device handler drives it: the real box over USB HID and the demo device.
    /// </summary>
    public interface IAuricalHitDevice<out TPortOptions> :
        IDevice<TPortOptions>,
        ISharedDevice,
        IDisposable,
        IAuricalHitStatus,
        IAuricalHitMeasuring,
        IAuricalHitFftSpectra,
        IAuricalHitSoundCard,
        IAuricalHitCalibration,
        IAuricalHitFirmware,
        IAuricalHitFirmwareInfo
    {
    }

    /// <summary>
    /// Firmware upgrade of the box, against the firmware image shipped with the program.
    /// </summary>
    public interface IAuricalHitFirmware : IAuricalHitFirmwareInfo
    {
        void UpgradeFirmware();
        bool FwUpgrNeeded();
        string FirmwareVersionOnDisk { get; }
    }
}
