namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;
    using System.Collections.Generic;

    using IxbeVel.MediaConfiguration;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
    using BriteMex.SoundUtility;

    /// <summary>Accessor to the properties of an individual measurement stimulus and triggering button</summary>
    public interface IButtonConfig : ICloneable
    {
        /// <summary>Gets the index of this button in the columns of buttons</summary>
        int ButtonIndex { get; }

        /// <summary>
        /// Gets or sets the title that are shown on the measurement button that will triger this measurement stimulus.
        /// </summary>
        /// <value>The title of the measurement button.</value>
        string Title { get; set; }

        /// <summary>Gets maximum number of characters allowed in the Title attribute</seealso></summary>
        /// <value>Maximum number of characters allowed</value>
        int MaxTitleLength { get; }

        /// <summary>Gets or sets the presentation mode to use when the measurement triggers is active (speech mapping meter mode)</summary>
        ButtonFunctionType ButtonFunctionType { get; set; }

        /// <summary>Gets or sets the sound source to use in stimulus generation and analysis.</summary>
        SoundSource SoundSource { get; set; }

        /// <summary>Gets or sets the sound source that shall trigger this button by autostart</summary>
        ButtonFunction ButtonFunction { get; set; }

        /// <summary>Gets the stimulus sound for playback on this measurement button. </summary>
        Sound Sound { get; }

        /// <summary>Gets or sets the ID of the MCF file to use with this measurement button</summary>
        string McfId { get; set; }

        /// <summary>Gets or sets the sound level of the waveform in CD quality or somehow decibels</summary>
        int SoundLevel { get; set; }

        /// <summary>Gets or sets the SoundLevel in dB HL</summary>
        double SoundLeveldB { get; set; }

        /// <summary>Gets or sets the sound level for MPO and coupler waveform in CD quality or somehow decibels</summary>
        int MPOCouplerSoundLevel { get; set; }

        /// <summary>Gets or sets the MPOCouplerSoundLevel in HL or SPL</summary>
        double MPOCouplerSoundLeveldB { get; set; }

        /// <summary>Gets or sets the sound level for MPO and RealEar waveform in CD quality or somehow decibels</summary>
        int MPORealEarSoundLevel { get; set; }

        /// <summary>Gets or sets the MPORealEarSoundLevel in dB SPL</summary>
        double MPORealEarSoundLeveldB { get; set; }

        /// <summary>Gets or sets a value indicating whether the measurement stimulus from this button shall be played as main sequence measurement</summary>
        bool ActiveInSequence { get; set; }
        
        /// <summary>Gets a value indicating whether the vocal effort shall be applied to the speech spectrum or not</summary>
        bool ApplyVocalEffort { get; }

        /// <summary>Gets or sets the playback duration in seconds for this measurement stimulus</summary>
        double DurationTime { get; set; }

        /// <summary>Gets the maximum duration time of the file associated with the measurement button</summary>
        double MaxDurationTime { get; }
        
        /// <summary>Gets or sets which track to play if button is set to play from Cd (0 to Number of track count - 1)</summary>
        int CdTrackIndex { get; set; }

        /// <summary>Gets the Cd data containing Track count and Durations for each track. Should be null if the Cd is not connected.</summary>
        ICdContent CdContent { get; }

        /// <summary>Gets or sets a value indicating the granularity of the measurement spectrum calculated from the incomming signal</summary>
        SpectrumType SpectrumType { get; set; }

        /// <summary>Gets or sets a value indicating the SaveOn Flags</summary>
        ButtonSaveFlags SaveFlags { get; }

        /// <summary>Gets or sets a value indicating which ear to consider correct during a measurements triggered from this button.</summary>
        EarStates MeasurementEarSelection { get; set; }

        /// <summary>Gets or sets the measurement identification for this measurement button depending on the left or right ear being identified as tested ear.</summary>
        /// <value>The ("LeftEar" or "RightEar", "measurement serial number").</value>
        Dictionary<Ear, string> Identifier { get; set; }

        /// <summary>Gets or sets a value indicating whether error shall be registered during measurement trigered by this button in cases where there does not appear to be any feedback. This value is valid for VU-meter measurements only. FFT measurements will allways be subject to unheard determination.</summary>
        /// <value><c>true</c> if feedback errors shall be suppressed; otherwise, <c>false</c>.</value>
        bool SuppressChirp { get; set; }

        /// <summary>Gets or sets the ID of the corresponding MCF file for the NON MEASUREMENT EARto use with this measurement button</summary>
        string McfSecondaryId { get; set; }

        /// <summary>Gets or sets the way to route the sound to the headphone and speakers.</summary>
        Routing Routing { get; set; }

        /// <summary>Gets or sets a value indicating whether or not to play the Sound on a non measurement channel.</summary>
        bool UseSecondarySignal { get; set; }

        /// <summary>Gets or sets a value indicating the offset to apply on the non-measurement channel relative tothe MCF value.</summary>
        double SecondaryRelativeSoundLeveldB { get; set; }

        /// <summary>Sets value as content for private member _buttonIndex</summary>
        void SetButtonIndex(int buttonIndex);
    }
}
