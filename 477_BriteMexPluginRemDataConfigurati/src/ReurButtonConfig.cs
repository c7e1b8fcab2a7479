/*
 * Fixes a button to plain file playback: its function, function type and sequence membership are
 * constant, vocal effort is off, and writes to them and to the MPO levels are ignored. McfId falls
 * back to a default file name and, while the shared media cache is set, reports the id the cache
 * resolves for the Reur modality. Changing the id reloads the sound and lowers the playback level
 * to that sound's maximum. The default duration is 5 instead of 14.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using IxbeVel.MediaConfiguration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    [TypeConverter(typeof(ExpandableObjectConverter<ReurButtonConfig, MeasurementSettingsNotificationID>))]
    public class ReurButtonConfig : RemButtonConfig
    {
        public ReurButtonConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReurButtonConfig"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        public ReurButtonConfig(string title)
            : base(title)
        {
        }

        /// <summary>
        /// Always File; writes are ignored, and the property is hidden and not serialized.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override ButtonFunction ButtonFunction
        {
            get
            {
                return ButtonFunction.File;
            }
            set
            {
                //nop
            }
        }

        [Browsable(false)]
        [DefaultValue(true)]
        public override bool ActiveInSequence
        {
            get
            {
                return true;
            }
            set
            {
                //nop
            }
        }

        /// <summary>
        /// Writes are ignored, but the getters still report the stored base levels, 85.0 by
        /// default.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override double MPOCouplerSoundLeveldB
        {
            get
            {
                return base.MPOCouplerSoundLeveldB;
            }
            set
            {
                //nop
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override double MPORealEarSoundLeveldB
        {
            get
            {
                return base.MPORealEarSoundLeveldB;
            }
            set
            {
                //nop
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool ApplyVocalEffort { get { return false; } }

        [XmlIgnore]
        [Browsable(false)]
        public override ButtonFunctionType ButtonFunctionType
        {
            // Fixed to StandardMeasurement, which together with File gives ButtonFunction.File in
            // the base mapping.
            get { return ButtonFunctionType.StandardMeasurement; }
            set { }
        }

        [GlobalizedProperty("McfId", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        [TypeConverter(typeof(SoundTitleReurComboboxConverter))]
        [DefaultValue(McfIdDefault)]
        public override string McfId
        {
            get 
            {
                // A null or empty stored id is replaced by the default and kept.
                if (string.IsNullOrEmpty(mcfId))
                {
                    mcfId = McfIdDefault;
                }
                if (MediaConfigurationCache != null)
                {
                    // Reports the id of the sound the cache resolves for the Reur modality, which
                    // can differ from the stored mcfId.
                    return MediaConfigurationCache.GetSound(mcfId, TestModalityFlag.Reur).McfId;
                }
                return mcfId;
            }
            set
            {
                // Only a real change goes on, so assigning the same id again causes no reload and
                // no notification.
                if (mcfId != value)
                {
                    mcfId = value;
                    if (MediaConfigurationCache != null)
                    {
                        sound = MediaConfigurationCache.GetSound(mcfId);
                        // If the current level exceeds the sound's maximum it is lowered: 80 dB
                        // against a maximum of 70 becomes 70, stored as 700 tenths.
                        if (sound != null && SoundLeveldB > sound.LevelMaxPlaydB)
                        {
                            SoundLeveldB = sound.LevelMaxPlaydB;
                        }
                    }
                    else
                    {
                        // Cleared so that the Sound getter loads it once a cache is set.
                        sound = null;
                    }
                    // Notifies after the sound and the level have been updated.
                    NotifyUnspecified(value);
                }
            }
        }

        private const string McfIdDefault = "Pink Noise.wav";

        protected override double DefaultDurationTime
        {
            get { return 5.0; }
        }

        public override object Clone()
        {
            // Passes this instance to the inherited Clone helper.
            return Clone(this);
        }
    }
}
