namespace BriteMex.Plugin.Aud
{
    /// <summary> Represents the current status of the test signal output. </summary>
    public enum SoundStatus
    {
        /// <summary> Sound off </summary>
        /// <remarks>Shall be followed by value <see cref="SoundOn"/>, when public Sound On/Off Button is pressed</remarks>
        SoundOff,

        /// <summary> Sound on </summary>
        SoundOn,

        /// <summary> Sound muted due SignOn/SignOff button pressed (no sound at patient)</summary>
        /// <remarks>Shall be followed by value <see cref="SoundMutedSignOff"/>, when public Sound On/Off Button is pressed again</remarks>
        SoundMutedSignOn,

        /// <summary> Sound muted due SignOn/SignOff button pressed (no sound at patient)</summary>
        /// <remarks>Shall be followed by value <see cref="SoundMutedSignOn"/>, when public Sound On/Off Button is pressed again</remarks>
        SoundMutedSignOff,

        /// <summary>
        /// These take the implicit values 4 and 5, after the two muted states. The remarks above
        /// describe a pressed-again cycle only for SoundOff and the muted values.
        /// </summary>
        SoundOnSisiLow,
        SoundOnSisiHigh,
        // names the demo and manual devices use
        Off = SoundOff, On = SoundOn, OnWaitingForFreeFieldReflexTestResult = 6,
        // names 423 uses (other version)
        MaskerOn = 12288, SoundStopped = 12289, StimAndMaskerOn = 12290, StimOn = 12291,
        // names the audiometer driver (413) uses
        Muted = SoundMutedSignOn,
        NotAvailable = SoundMutedSignOff,
        AmModulated = 20480,
        Pulsed = 20481,
        Error = 20482,
        SisiIncremented = SoundOnSisiHigh,
        SisiMaxIncrements = 20483,
        // name 432 uses (no audiometer to give a status)
        Offline = 28672,
        // names 430's audiometer panel uses: Silent (no stimulus), presenting stimulus or
        // masking, the SISI increment (StimulusImpulse); the patient response and the level warning
        // have no counterpart
        Silent = SoundOff, PresentingStimulus = SoundOn, PresentingMasking = MaskerOn, StimulusImpulse = SoundOnSisiHigh,
        PatientResponse = 28673, SoundWarning = 28674,
        // name 433's loudness scaling panel uses for a sounding stimulus
        Sounding = SoundOn,
        // name the remote audiometer (402) uses
        None = SoundOff
    }
}
