namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>accessor interface for the wrapper around the calibration configuration</summary>
    public interface ICalibration
    {
        /// <summary>Gets the interval when the probe needs to be recalibrated</summary>
        int ProbeCalibrationIntervalInMonths { get; }

        /// <summary>Gets the input level of a full scale input level reference measurement</summary>
        double FullScaleLevelRMS { get; }

        /// <summary>Gets the recommended amplification reserve</summary>
        double RecommendedAmplificationReserve { get; }

        /// <summary>Gets the file name with absolute disk address pointed to by the headphone calibration configuration field</summary>
        string HeadphoneCalibrationFile { get; }

        /// <summary>Gets a value indicating the dB of full scale at 1kHz value from the headphone Mcf file. Returns double.NaN in case the property HeadphoneCalibrationFile is not a valid file locator / does not point to a valid file on the disk</summary>
        double HeadphoneCalibrationFileDbOfFullScale { get; }

        /// <summary>Gets the the reference SPL of the currently selected Headphone. Returns double.NaN in case the there is not a valid result at 1kHz in the Mcf file.</summary>
        double HeadphoneCalibrationReferenceLevel { get; }

        /// <summary>Gets the file name with absolute disk address pointed to by the reference microphone configuration field</summary>
        string RefMicCalibrationFile { get; }

        /// <summary>Gets a value indicating the dB of full scale at 1kHz value from the reference microphone Mcf file. Returns double.NaN in case the property RefMicCalibrationFile is not a valid file locator / does not point to a valid file on the disk</summary>
        double RefMicCalibrationFileDbOfFullScale { get; }
        
        /// <summary>Gets the file name with absolute disk address pointed to by the tube microphone configuration field</summary>
        string TubeCalibrationFile { get; }

        /// <summary>Gets a value indicating the dB of full scale at 1kHz value from the tube microphone Mcf file. Returns double.NaN in case the property TubeCalibrationFile is not a valid file locator / does not point to a valid file on the disk</summary>
        double TubeCalibrationFileDbOfFullScale { get; }
        
        /// <summary>Gets the file name with absolute disk address pointed to by the speaker configuration field</summary>
        string SpeakerCalibrationFile { get; }

        /// <summary>Gets a value indicating the dB of full scale at 1kHz value from the speaker microphone Mcf file. Returns double.NaN in case the property SpeakerCalibrationFile is not a valid file locator / does not point to a valid file on the disk</summary>
        double SpeakerCalibrationFileDbOfFullScale { get; }

    }
}
