/*
 * Holds the settings of one free-style measurement button: its primary and secondary sound ids,
 * routing, secondary-signal switch and secondary relative level. Attributes expose these settings
 * to a property grid and to XML serialization. The explicit IButtonConfig members read from the
 * shared mpoConfig when ButtonFunctionType is MPO and from the button's own settings otherwise,
 * while their setters always write the button's own values. Both sound-id setters look the sound
 * up in MediaConfigurationCache when it exists, lower SoundLeveldB to that sound's maximum play
 * level, and then raise a change notification. Clone copies the base state, replaces Sound with a
 * clone of it, and keeps the same mpoConfig reference.
 */
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using IxbeVel.MediaConfiguration;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [TypeConverter(typeof(BriteMex.Utility.ExpandableObjectConverter<FreeStyleButtonConfig, MeasurementSettingsNotificationID>))]
    public class FreeStyleButtonConfig : ButtonConfig, IButtonConfig, ICloneable
    {
        /// <summary>
        /// Set only by the three-argument constructor or by Clone. The parameterless constructor
        /// leaves it null, and the MPO branches of the explicit interface members read from it.
        /// </summary>
        MpoConfig mpoConfig;

        /// <summary>
        /// Indicates a relative playing position within a sound, this is the index of the FreeStyleButtonConfig.
        /// </summary>
        public const int snapshotPlayButtonIndex = -1;
        /// <summary>
        /// Special value for sound index being record button
        /// </summary>
        public const int recordButtonIndex = -2;

        /// <summary>
        /// Serves twice: as the [DefaultValue] of McfId and as the id the getter falls back to when
        /// the stored id is null or empty.
        /// </summary>
        const string mcfIdDefault = "Pink Noise.wav";
        const bool activeInSequenceDefault = false;
        const string mcfSecondaryIdDefault = "Pink Noise.wav";

        /// <summary>
        /// Backing field for ActiveInSequence. The ButtonFunction setter also clears it directly,
        /// without a notification.
        /// </summary>
        bool activeInSequence;
        Routing routing;
        bool useSecondarySignal;

        /// <summary>
        /// These bounds are passed to SetAndNotify by the SecondaryRelativeSoundLeveldB setter, so
        /// the secondary level is set relative to 0 dB and no further down than -40 dB.
        /// </summary>
        protected const double minRelativeSoundleveldB = -40;
        protected const double maxRelativeSoundleveldB = 0;
        /// <summary>
        /// Gives the secondary signal a starting level of -10 dB relative, inside the -40 to 0 dB
        /// range.
        /// </summary>
        private const double secondaryRelativeSoundLeveldBDefault = -10;
        private string mcfSecondaryId = mcfSecondaryIdDefault;
        private double secondaryRelativeSoundLeveldB = secondaryRelativeSoundLeveldBDefault;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. With this constructor mpoConfig
        /// stays null.
        /// </summary>
        public FreeStyleButtonConfig() { }
        public FreeStyleButtonConfig(string mainTitle, int index, MpoConfig mpoConfig) : base(mainTitle, index)
        {
            this.mpoConfig = mpoConfig;
        }

        // This property is used instead of ButtonConfig.ButtonFunction, to allow overriding of the Editor and converter.
        [TypeConverter(typeof(FreeStyleButtonFunctionTypeConverter))]
        [XmlIgnore]
        public override ButtonFunction ButtonFunction
        {
            get { return base.ButtonFunction; }
            set
            {
                // Choosing SnapShot, Record, Live or MPO clears activeInSequence before the new
                // function is stored. Any other function leaves it as it is.
                if (value == ButtonFunction.SnapShot || value == ButtonFunction.Record || value == ButtonFunction.Live || value == ButtonFunction.MPO)
                {
                    // Avoid valid combinations, because it is not allowed to change them in UI.
                    activeInSequence = false;
                }
                base.ButtonFunction = value;
            }
        }

        [DefaultValue(mcfIdDefault)]
        [GlobalizedProperty(@"McfId", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        [TypeConverter(typeof(SoundTitleFreeStyleComboboxConverter))]
        public override string McfId
        {
            get
            {
                // A null or empty id is replaced by the default and written back to the field, so
                // reading this getter can change state.
                if (String.IsNullOrEmpty(mcfId)) mcfId = mcfIdDefault;
                if (MediaConfigurationCache != null)
                {
                    // With a cache, the id returned is the McfId of the sound found under the
                    // RemSlidingSpeech modality, so it can differ from the stored id.
                    return MediaConfigurationCache.GetSound(mcfId, TestModalityFlag.RemSlidingSpeech).McfId;
                }
                else
                {
                    return mcfId;
                }
            }
            set
            {
                // The check is made against the raw field, so assigning the current value does
                // nothing and raises no notification.
                if (mcfId != value)
                {
                    mcfId = value;
                    // When Media Configuration has been initialized look up sound and adjust loudness
                    if (MediaConfigurationCache != null)
                    {
                        // This lookup passes no modality, unlike the getter. Example: if
                        // SoundLeveldB is 90 and the sound's LevelMaxPlaydB is 85, the level is
                        // lowered to 85. A level of 70 is left unchanged.
                        sound = MediaConfigurationCache.GetSound(mcfId);
                        if (sound != null)
                        {
                            if (SoundLeveldB > sound.LevelMaxPlaydB) // Correct SoundLevel if it has higher value than max level for the sound.
                            {
                                SoundLeveldB = sound.LevelMaxPlaydB;
                            }
                        }
                    }
                    else
                    {
                        // Without a cache no sound can be resolved, so the inherited sound is
                        // cleared rather than left pointing at the previous id.
                        sound = null;
                    }
                    // Notification is raised once per real change, after the sound and level have
                    // been updated.
                    NotifyUnspecified(value);
                }
            }
        }

        [XmlIgnore]
        string IButtonConfig.McfId
        {
            get
            {
                // For MPO the shared MPO sound id is reported. Otherwise the public McfId getter
                // runs, with its fallback and cache lookup. The setter always writes the button's
                // own id, even for MPO.
                return ButtonFunctionType == ButtonFunctionType.MPO ? mpoConfig.McfId : McfId;
            }
            set { McfId = value; }
        }

        [XmlIgnore]
        Sound IButtonConfig.Sound
        {
            get
            {
                // Same MPO split as the sound id: the MPO sound comes from the shared mpoConfig,
                // and every other type uses this button's own Sound.
                return ButtonFunctionType == ButtonFunctionType.MPO ? mpoConfig.Sound :
                    Sound;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool ApplyVocalEffort
        {
            get
            {
                // True only when SoundLeveldB lies in 50–85 dB, inclusive at both ends, and the
                // signal type is connected-speech noise, modulated noise or speech. Example:
                // Speech at 65 dB gives true, and Speech at 90 dB gives false.
                if (SoundLeveldB >= 50 && SoundLeveldB <= 85)
                {
                    if (Sound.SignalType == SignalType.ConnectedSpeechNoise ||
                        Sound.SignalType == SignalType.ModulatedNoise ||
                        Sound.SignalType == SignalType.Speech
                        )
                        return true;
                }
                return false;
            }
        }

        [XmlIgnore]
        bool IButtonConfig.ApplyVocalEffort
        {
            get
            {
                // For MPO the vocal-effort decision is taken from mpoConfig rather than from the
                // level check above.
                return ButtonFunctionType == ButtonFunctionType.MPO ? mpoConfig.ApplyVocalEffort :
                    ApplyVocalEffort;
            }
        }

        [Browsable(false)]
        public override ButtonFunctionType ButtonFunctionType
        {
            get
            {
                return base.ButtonFunctionType;
            }
            set
            {
                // Only StandardMeasurement, MPO and SnapShot are accepted. Any other type is
                // passed to ThrowRangeException together with that list of allowed values.
                if (value != ButtonFunctionType.StandardMeasurement && value != ButtonFunctionType.MPO && value != ButtonFunctionType.SnapShot)
                    ThrowRangeException("ButtonFunction", value, new[] { ButtonFunctionType.StandardMeasurement, 
                        ButtonFunctionType.MPO, ButtonFunctionType.SnapShot });
                base.ButtonFunctionType = value;
            }
        }

        [XmlIgnore]
        int IButtonConfig.SoundLevel
        {
            get
            {
                if (ButtonFunctionType == ButtonFunctionType.MPO)
                {
                    // The MPO level depends on the current fitting mode: with FittingMode.None the
                    // real-ear level is used, and with any other mode the coupler level is used.
                    return RemMeasurement.FittingSetMode.FittingMode == FittingMode.None ?
                        MPORealEarSoundLevel : MPOCouplerSoundLevel;
                }
                else
                {
                    return SoundLevel;
                }
            }
            // Writes always go to SoundLevel, even when the button is MPO and the getter returns
            // an MPO level.
            set { SoundLevel = value; }
        }

        [XmlIgnore]
        double IButtonConfig.SoundLeveldB
        {
            get
            {
                if (ButtonFunctionType == ButtonFunctionType.MPO)
                {
                    return RemMeasurement.FittingSetMode.FittingMode == FittingMode.None ?
                        MPORealEarSoundLeveldB : MPOCouplerSoundLeveldB;
                }
                else
                {
                    return SoundLeveldB;
                }
            }
            set { SoundLeveldB = value; }
        }

        /// <summary>
        /// This member and the three below forward straight to the inherited MPO coupler and
        /// real-ear levels, with no MPO/non-MPO switch.
        /// </summary>
        [XmlIgnore]
        int IButtonConfig.MPOCouplerSoundLevel
        {
            get
            {
                return MPOCouplerSoundLevel;
            }
            set { MPOCouplerSoundLevel = value; }
        }

        [XmlIgnore]
        double IButtonConfig.MPOCouplerSoundLeveldB
        {
            get
            {
                return MPOCouplerSoundLeveldB;
            }
            set
            {
                MPOCouplerSoundLeveldB = value;
            }
        }

        [XmlIgnore]
        int IButtonConfig.MPORealEarSoundLevel
        {
            get
            {
                return MPORealEarSoundLevel;
            }
            set { MPORealEarSoundLevel = value; }
        }

        [XmlIgnore]
        double IButtonConfig.MPORealEarSoundLeveldB
        {
            get
            {
                return MPORealEarSoundLeveldB;
            }
            set
            {
                MPORealEarSoundLeveldB = value;
            }
        }

        [XmlIgnore]
        SpectrumType IButtonConfig.SpectrumType
        {
            get
            {
                // Spectrum type and duration (next member) follow the same rule: read from
                // mpoConfig for MPO, and always written to this button's own values.
                return ButtonFunctionType == ButtonFunctionType.MPO ? mpoConfig.SpectrumType :
                    SpectrumType;
            }
            set { SpectrumType = value; }
        }

        [XmlIgnore]
        double IButtonConfig.DurationTime
        {
            get
            {
                return ButtonFunctionType == ButtonFunctionType.MPO ? mpoConfig.DurationTime : DurationTime;
            }
            set { DurationTime = value; }
        }

        [DefaultValue(activeInSequenceDefault)]
        [GlobalizedProperty(@"ActiveInSequence", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        [TypeConverter(typeof(YesNoConverter))]
        public override bool ActiveInSequence
        {
            get { return activeInSequence; }
            set
            {
                // Routed through SetAndNotify so that listeners receive the
                // MeasurementSettingsNotificationID change.
                SetAndNotify(ref this.activeInSequence, value);
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override ButtonSaveFlags SaveFlags
        {
            get
            {
                // Fixed set of save flags for free-style buttons. It cannot be set, and it is
                // neither shown nor serialized.
                return ButtonSaveFlags.SaveOnStopAndLTASS | ButtonSaveFlags.SaveOnAutostopAndLTASS |
                    ButtonSaveFlags.SaveOnAutostopAndPeak;
            }
        }


        [GlobalizedProperty(@"McfSecondaryId", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        [TypeConverter(typeof(SoundTitleFreeStyleComboboxConverter))]
        [DefaultValue(mcfSecondaryIdDefault)]
        [Browsable(true)]
        public override string McfSecondaryId
        {
            get
            {
                // Same fallback as McfId: a null or empty secondary id is reset to the default and
                // stored back.
                if (String.IsNullOrEmpty(mcfSecondaryId))
                {
                    mcfSecondaryId = mcfSecondaryIdDefault;
                }
                if (MediaConfigurationCache != null)
                {
                    // With a cache, the returned id is the one the cache resolves for the
                    // RemSlidingSpeech modality.
                    return MediaConfigurationCache.GetSound(mcfSecondaryId, TestModalityFlag.RemSlidingSpeech).McfId;
                }
                else
                {
                    return mcfSecondaryId;
                }
            }
            set
            {
                if (mcfSecondaryId != value)
                {
                    mcfSecondaryId = value;
                    if (MediaConfigurationCache != null)
                    {
                        // The secondary sound is kept in a local only and is not stored on the
                        // button. It is used just to cap the primary SoundLeveldB at this sound's
                        // maximum play level.
                        var sound = MediaConfigurationCache.GetSound(mcfSecondaryId);
                        if (sound != null)
                        {
                            // Correct SoundLevel if it has higher value than max level for the sound.
                            if (SoundLeveldB > sound.LevelMaxPlaydB)
                            {
                                SoundLeveldB = sound.LevelMaxPlaydB;
                            }
                        }
                    }

                    // Raised only when the id actually changed, after any level correction.
                    NotifyUnspecified(value);
                }
            }
        }
        [GlobalizedProperty(@"Routing", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        [TypeConverter(typeof(RoutingTypeConverter))]
        [DefaultValue(Routing.FrontFront)]
        [Browsable(true)]
        public override Routing Routing
        {
            get { return routing; }
            // Stores the routing and raises a change notification through SetAndNotify.
            set { SetAndNotify(ref this.routing, value); }
        }

        [GlobalizedProperty(@"UseSecondarySignal", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        [TypeConverter(typeof(YesNoConverter))]
        [DefaultValue(false)]
        [Browsable(true)]
        public override bool UseSecondarySignal
        {
            get { return useSecondarySignal; }
            // Stores the secondary-signal switch and raises a change notification through
            // SetAndNotify.
            set { SetAndNotify(ref this.useSecondarySignal, value); }
        }


        [GlobalizedProperty(@"SecondaryRelativeSoundLeveldB", Table = @"BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "ButtonConfiguration")]
        [DefaultValue(secondaryRelativeSoundLeveldBDefault)]
        [Browsable(true)]
        public override double SecondaryRelativeSoundLeveldB
        {
            get { return secondaryRelativeSoundLeveldB; }
            set
            {
                // The value is first adjusted to the level step size, and then stored through
                // SetAndNotify with the -40 to 0 dB bounds.
                value = GetSoundLevelAdjustedForStepSize(value);
                SetAndNotify(ref this.secondaryRelativeSoundLeveldB, value, minRelativeSoundleveldB, maxRelativeSoundleveldB);
            }
        }

        public override object Clone()
        {
            // The base Clone is called first, and Sound is then replaced with its own Clone so
            // that the copy does not share the Sound object.
            var ret = (FreeStyleButtonConfig)Clone(this);
            ret.Sound = (Sound)Sound.Clone();
            // The same mpoConfig instance is kept, so MPO reads on the copy see the same shared
            // MPO settings as the original.
            ret.mpoConfig = mpoConfig;
            return ret;
        }
    }
}
