namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// An interface to query about the capabilities and features of supported audiometers. In general this
    /// interface isn't part of the client API as such, its primarily used internally for various purposes, mainly
    /// for the delivery of special function code which is only available for selected devices.
    /// Examples include temporary free field calibration and multi-talker+noise SRT testing (not yet supported).
    /// </summary>
    public interface IDeviceCapabilities
    {
        /// <summary>
        /// Indicates whether the device supports multiple lists to support personalized wordlists. NOTE! Currently only one single measurable list per device is supported.
        /// </summary>
        bool SupportsClientLists { get; }

        /// <summary>
        /// Indicates whether the device can be controlled by applications. Pure test battery devices cannot be controlled, but tone peaks and wisco check
        /// are possible on device.
        /// </summary>
        bool CanBeControlled { get; }

        /// <summary>
        /// Indicates whether the measurement type can be set to something other than Normal SRT
        /// </summary>
        bool CanSetSpeechMeasurementType { get; }

        /// <summary>
        /// Determines if the device can transfer tone measurements to the device persistent storage
        /// </summary>
        bool CanStoreToneData { get; }

        /// <summary>
        /// Same as above, but for measurements on the SpeechPoint mode
        /// </summary>
        bool CanStoreSpeechData { get; }

        /// <summary>
        /// Determines if the device can persist tone measurements
        /// </summary>
        bool CanPersistToneData { get; }

        /// <summary>
        /// Same as above, but for measurements on the SpeechPoint mode
        /// </summary>
        bool CanPersistSpeechData { get; }

        /// <summary>
        /// Determines if the device supports dual patient responders
        /// </summary>
        bool CanSetupDualPatientResponder { get; }

        /// <summary>
        /// Determines the specific transducer is supported or not 
        /// </summary>
        bool HasTransducer(Transducers transducer);

        /// <summary>
        /// Determines if the device supports MP3 streaming. Note that it might support
        /// streaming LineIn, see CDPlayer interface for details regarding CD streaming.
        /// </summary>
        bool CanDoAudioStreaming { get; }

        /// <summary>
        /// Determines if the device can use 1 Hz resolution modes with fresh noise
        /// </summary>
        bool CanUse1HzResolutionWithFreshNoise { get; }

        /// <summary>
        /// Determines if the device has temporary free field calibration support
        /// </summary>
        bool CanUseTemporaryFreeFieldCalibration { get; }

        /// <summary>
        /// Determines if the device is ready for temporary free field calibration
        /// </summary>
        bool IsReadyForTemporaryFreeFieldCalibration { get; }

        /// <summary>
        /// The audiometer type as it is configured at the moment (e.g. using user defined range).
        /// If the audiometer type is unknown, UnKnownAudiometer is returned.
        /// </summary>
        Audiometers Audiometer { get; }

        /// <summary>
        /// The audiometer type as it is configured at the moment (e.g. ignoring user defined range).
        /// If the audiometer type is unknown, UnKnownAudiometer is returned.
        /// </summary>
        Audiometers RealAudiometer { get; }

        /// <summary>
        /// Determines if the device supports licensing.
        /// </summary>
        bool SupportLicensing { get; }

        /// <summary>
        /// Determines if the device supports set firmware in test mode.
        /// </summary>
        bool CanUseSetFirmwareInTestMode { get; }
    }
}
