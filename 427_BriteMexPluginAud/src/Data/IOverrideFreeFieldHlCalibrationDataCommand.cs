using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary> Overrides Hearing Level Calibration </summary>
    public interface IOverrideFreeFieldHlCalibrationDataCommand : IDeviceCommand
    {
        /// <summary>Frequency - OverridePropFreefieldBeeperAdjustment.</summary>
        int Frequency { get; set; }

        /// <summary>Frequency - OverridePropFreefieldBeeperAdjustment.</summary>
        double Offset { get; set; }

        /// <summary>Frequency - OverridePropFreefieldBeeperAdjustment.</summary>
        Channel? Channel { get; set; }
    }

}
