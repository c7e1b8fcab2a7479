namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.ComponentModel;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>
    /// Describption of the ways a button can choose a context
    /// </summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum ButtonFunction
    {
        /// <summary>
        /// A button that triggers measurements from a loaded sound file.
        /// </summary>
        File,

        /// <summary>
        /// A button that triggers measurements on a track of the Audio CD inserted in the CD drive.
        /// </summary>
        AudioCD,

        /// <summary>
        /// A button that triggers a live measurement.
        /// </summary>
        Live,

        /// <summary>
        /// A button that triggers a recording measurement.
        /// </summary>
        Record,

        /// <summary>
        /// A button that triggers MPO limiting tests OR MPO Coupler SPLspectrum capture
        /// </summary>
        MPO,

        /// <summary>
        /// A button that triggers a snapshot of the current spectrum without affecting the meter reading mechanisms
        /// </summary>
        SnapShot,

        /// <summary>
        /// A button that triggers the Real Ear Coupler Difference test. Same as MPO test but different activation mechanism
        /// </summary>
        [Browsable(false)]
        RECD,

        // the control panel's (497) names: the standard measurement with the internal
        // signal (the default, a sound file), MPO, and recording
        [Browsable(false)] Standard = File,
        [Browsable(false)] InternalReferenceSignal = File,
        [Browsable(false)] RemInternal = File,
        [Browsable(false)] Mpo = MPO,
        [Browsable(false)] Recording = Record,
        // names the IMC command handler (486) uses (its pink noise is played as a file)
        InternalSignal = File,
        SpeechNoise = File,
        // the REM player control's (489) names: CD, recording, external (live) input, sound
        // file and MPO buttons; repeat (of the recording), the prop-mic (HpTt) and the trimming
        // stimulus have no counterpart (new values)
        [Browsable(false)] CdReproductionOnOff = AudioCD,
        [Browsable(false)] RecordOnOff = Record,
        [Browsable(false)] ExternalSource = Live,
        [Browsable(false)] ReproduceFile = File,
        [Browsable(false)] Sound = File,
        [Browsable(false)] MPOMeasurementStart = MPO,
        [Browsable(false)] Repeat = 53248,
        [Browsable(false)] HpTt = 53249,
        [Browsable(false)] TrimmingStimulus = 53250,
        // the REM process's (500) names: the free-style user-file button takes a snapshot;
        // no function, sound preset, open-REM calibration, signal options, loop recording and chirp
        // have no counterpart (new values)
        [Browsable(false)] None = 57344,
        [Browsable(false)] SoundPreset = 57345,
        [Browsable(false)] OpenRemCalibration = 57346,
        [Browsable(false)] ShowSignalOptions = 57347,
        [Browsable(false)] LoopRecording = 57348,
        [Browsable(false)] Chirp = 57349,
        [Browsable(false)] UserFile = SnapShot
    }
}
