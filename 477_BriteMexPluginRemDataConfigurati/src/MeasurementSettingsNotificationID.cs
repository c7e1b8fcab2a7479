namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>ID of the measurement settings that changed.</summary>
    public enum MeasurementSettingsNotificationID
    {
        /// <summary>Unspecified settings.</summary>
        Unspecified = 0,

        /// <summary>Fixed and Heading Exclusion Stimulus Resolution chnged.</summary>
        StimulusResolution = 1,

        /// <summary>VU Fixed  time option changed.</summary>
        FixedDuration = 2,

        /// <summary>VU Duration Time changed.</summary>
        DurationTime = 3,

        /// <summary>The level changed.</summary>
        Level = 4,

        /// <summary>The vocal effort changed.</summary>
        VocalEffort = 5,

        /// <summary>The SnapShot mode changed.</summary>
        SnapShotMode = 6,

        /// <summary>The working file changed.</summary>
        FileSelection = 7,

        /// <summary>The ask for tube calibration state changed.</summary>
        TubeCalibrationPrompt = 8,

        /// <summary>The inverse filter switched on or off.</summary>
        ShowSignalSpectrum = 9,

        /// <summary>The REAR fitting rule changed.</summary>
        FittingDetails = 10,

        /// <summary>The feedback detection behaviour changed.</summary>
        FeedBackDetectionBehaviour = 11,

        /// <summary>The Rear Max SPL changed.</summary>
        MaxSPL = 12,

        /// <summary>The Rear Microphone Sensitivity changed.</summary>
        MicrophoneSensitivity = 13,

        /// <summary>The VU spectrum changed.</summary>
        SpectrumResponse = 14,

        /// <summary>The REM reference changed.</summary>
        AppliedOeg = 15,

        /// <summary>The REM recd changed.</summary>
        AppliedRecd = 16,

        /// <summary>The Fitting rule changed.</summary>
        TargetRule = 17,

        /// <summary>The simulation delay changed.</summary>
        SimulationDelay = 18,

        /// <summary>The live delay changed.</summary>
        LiveDelay = 19,

        /// <summary>The throughput delay changed.</summary>
        ThroughputDelay = 20,

        /// <summary>The fft adjust changed.</summary>
        FftAdjust = 21,

        /// <summary>The control of unused mixer signals changed.</summary>
        ControlUnusedMixerLines = 22,

        /// <summary>The loop signal changed.</summary>
        LoopSignal = 23,

        /// <summary>The averaging time constant changed.</summary>
        AdaptationInterval =24,

        /// <summary>The custom reug changed.</summary>
        CustomReugValue = 25,

        /// <summary>The Cd Drive changed.</summary>
        CdDrive = 26,

        /// <summary>The Current Volume changed.</summary>
        CurrentVolume = 27,

        /// <summary>The Sound Attenuation changed.</summary>
        SoundAttenuationCd = 28,

        /// <summary>The Curve resolution changed.</summary>
        CurveResolution = 29,

        /// <summary>Bool to apply Recd on both ears.</summary>
        ApplyRecdToBothEars = 30,

        /// <summary>Identifier of the mode to detemrine the custom average Recd.</summary>
        CustomAverageRecd = 31,

        /// <summary>FittingModes to put consumables in place.</summary>
        FittingMode = 32,

        /// <summary>Coupler Type to for Si.</summary>
        CouplerType = 33,

        /// <summary>Coupler Adapter to for Si.</summary>
        CouplerAdapter = 34,

        /// <summary>To describe the measurement earpiece to be used to maintain emphasis and not to make guesses</summary>
        Earpiece = 35,
        // the REM service interface's (489) names (no counterpart)
        All = 53248,
        BoneConductorOutputSelection = 53249,
        PhonakGainModel = 53250,
        PhonakPrescriptionFormula = 53251,
        // the REM process's (500) names (no counterpart; this version notifies single settings,
        // never a whole measurement settings object; no moving average or microphone gain setting)
        REM_RemMeasurement = 57344,
        ReorSettings = 57345,
        NoiseReductionMeasurement = 57346,
        FreeStyleMeasurement = 57347,
        MicrophoneGain = 57348,
        UseMovingAverage = 57349,
    }
}
