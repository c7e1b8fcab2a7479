using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data {
    /// <summary> Allows Override of Freefield  Calibration </summary>
    public interface IOverrideFreefieldCalibrationCommand : IDeviceCommand {
        /// <summary>Frequency - OverridePropFreefieldBeeperAdjustment.</summary>
        int Frequency { get; set; }
        /// <summary>Frequency - OverridePropFreefieldNbnAdjustment.</summary>
        double NbnOffset { get; set; }
        /// <summary>Frequency - OverridePropFreefieldNbStimAdjustment.</summary>
        double NbStimOffset { get; set; }
        /// <summary>Frequency - OverridePropFreefieldTranscdrAdjustment.</summary>
        double Offset { get; set; }
        /// <summary>Frequency - OverridePropFreefieldTranscdrAdjustment.</summary>
        Channel? Channel { get; set; }
    }
}
