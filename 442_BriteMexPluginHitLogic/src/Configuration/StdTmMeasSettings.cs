/*
 * Holds one measurement-settings object: a HIT standard choice plus eleven child parameter sets.
 * It passes the children's change notifications on to listeners of this object. The constructor
 * subscribes to each child's OptionsChangedId event, so an edit made inside a child comes out here
 * through Notify with that child's own id. Changing HitStandard rewrites the children with the
 * matching AnsiConstants or IecConstants values and then records the standard in
 * Config.CurrentHitStandard. Each child property setter hands the incoming object to Initialize on
 * the existing child instead of replacing the reference. This keeps the constructor's event
 * subscriptions attached to the objects that stay in the fields.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// XmlSerializer matches the root element's namespace against this value, so changing it stops
    /// settings written with the current value from deserializing.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Hit.Logic.Configuration")]
    public class StdTmMeasSettings : HitMeasurementSettingBase
    {
        /// <summary>
        /// Shared Table value for every GlobalizedProperty attribute in this class.
        /// </summary>
        private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration." + "StringResources";

        // Declare the fields as non-static. 
        private SupportedHitStandard hitStandard = SupportedHitStandard.Ansi;

        /// <summary>
        /// Each frequency-response set is created with its own MeasurementSettingsId. The standard
        /// resets build replacements with the same ids and pass them to Initialize on these
        /// instances, so these objects live as long as this settings object.
        /// </summary>
        private FreqRespParameters osplFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.OsplFreqRespParameters);
        private FreqRespParameters rtsFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.RtsFreqRespParameters);
        private FreqRespParameters fogFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.FogFreqRespParameters);
        /// <summary>
        /// These eight children use parameterless constructors, so their ids come from their own
        /// classes. TelecoilMaslParameters, for example, gives its base
        /// MeasurementSettingsId.TelecoilParameters.
        /// </summary>
        private FrontBackRatioParameters fbParameters = new FrontBackRatioParameters();
        private ThdParameters thdParameters = new ThdParameters();
        private TelecoilParameters telecoilParameters = new TelecoilParameters();
        private TelecoilMaslParameters telecoilMaslParameters = new TelecoilMaslParameters();
        private EinParameters einParameters = new EinParameters();
        private BatteryDrainParameters batteryDrainParameters = new BatteryDrainParameters();
        private AttackParameters attackParameters = new AttackParameters();
        private InputOutputParameters inputOutputParameters = new InputOutputParameters();

        /// <summary>
        /// Every child that has an event handler attached here passes its change notifications up
        /// through this object.
        /// </summary>
        public StdTmMeasSettings()
        {
            // The constructor does not call Update, so the children keep their own constructor
            // defaults rather than AnsiConstants values until HitStandard is changed to another
            // value.
            hitStandard = SupportedHitStandard.Ansi;

            // These subscriptions are made once, on the instances created by the field
            // initializers. They stay valid only because no setter below ever assigns a new object
            // to a child field.
            OsplFreqRespParameters.OptionsChangedId += child_OptionsChangedId;
            rtsFreqRespParameters.OptionsChangedId += child_OptionsChangedId;
            fogFreqRespParameters.OptionsChangedId += child_OptionsChangedId;
            fbParameters.OptionsChangedId += child_OptionsChangedId;
            thdParameters.OptionsChangedId += child_OptionsChangedId;
            telecoilParameters.OptionsChangedId += child_OptionsChangedId;
            telecoilMaslParameters.OptionsChangedId += child_OptionsChangedId;
            einParameters.OptionsChangedId += child_OptionsChangedId;
            batteryDrainParameters.OptionsChangedId += child_OptionsChangedId;
            attackParameters.OptionsChangedId += child_OptionsChangedId;
            inputOutputParameters.OptionsChangedId += child_OptionsChangedId;
        }

        /// <summary>
        /// Passes the child's event args to Notify as they are, so listeners receive the child's
        /// id, such as MeasurementSettingsId.OsplFreqRespParameters, and not an id for this object.
        /// </summary>
        private void child_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsId> e)
        {
            Notify(e);
        }

        [GlobalizedProperty("SupportedHitStandard", Table = stringTable, Category = "HitStandardCategory")]
        [TypeConverter(typeof(HitEnumConverter))]
        [DefaultValue(SupportedHitStandard.Ansi)]
        public SupportedHitStandard HitStandard
        {
            get { return hitStandard; }
            set
            {
                // An equal value returns before any notification or reset. For example, assigning
                // Ansi while Ansi is current leaves hand-edited child values untouched.
                if (value == this.hitStandard) return;
                // The new standard is stored before Update runs, so any code reached from the
                // child setters during the reset already reads the new value from HitStandard.
                base.SetAndNotify(ref hitStandard, value, MeasurementSettingsId.HitStandard);
                // The reset runs on this object's own parameters.
                this.Update(value);
            }
        }

        /// <summary>
        /// Example: switching from Ansi to Iec runs updateIecParameters. That fires ten child
        /// setters, each calling Notify with its child's id, and clears the front/back flag in
        /// place. Only then is Iec stored in Config.CurrentHitStandard and the property cache
        /// invalidated.
        /// </summary>
        private void Update(SupportedHitStandard newHitStandard)
        {
            switch (newHitStandard)
            {
                case SupportedHitStandard.Ansi:
                    updateAnsiParameters();
                    break;
                case SupportedHitStandard.Iec:
                    updateIecParameters();
                    break;
                // Obsolete resets no children, but it still reaches the Config write and the cache
                // invalidation below.
                case SupportedHitStandard.Obsolete:
                    break;
                default:
                    // Any other enum value, such as an integer cast to the enum, throws here,
                    // before Config.CurrentHitStandard or the property cache is touched.
                    throw new ArgumentOutOfRangeException("newHitStandard");
            }
            // This method writes the global value only after the resets, so it still holds the
            // previous standard while the child notifications above are raised.
            Config.CurrentHitStandard = newHitStandard;
            // Runs after both the resets and the Config write, so whatever is rebuilt from the
            // cache sees the new standard and the new child values together.
            base.InvalidatePropertyCache();
        }

        /// <summary>
        /// Each object initializer reads the current child's FreqsPerOctave before the setter runs,
        /// so the three sweeps and the telecoil sweep keep their point density while levels and
        /// frequencies switch to AnsiConstants. Any value not listed is whatever the freshly built
        /// object holds when it is passed to Initialize.
        /// </summary>
        private void updateAnsiParameters()
        {
            OsplFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.OsplFreqRespParameters)
            {
                SignalLevel = AnsiConstants.OSPL_SignalLevel,
                FreqsPerOctave = OsplFreqRespParameters.FreqsPerOctave,
                RunAsDefault = true
            };

            RtsFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.RtsFreqRespParameters)
            {
                SignalLevel = AnsiConstants.RTS_SignalLevel,
                FreqsPerOctave = RtsFreqRespParameters.FreqsPerOctave,
                RunAsDefault = true
            };

            FogFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.FogFreqRespParameters)
            {
                SignalLevel = AnsiConstants.FOG_SignalLevel,
                FreqsPerOctave = FogFreqRespParameters.FreqsPerOctave,
                RunAsDefault = true
            };

            TelecoilParameters = new TelecoilParameters
            {
                StartFrequency = AnsiConstants.TeleCoil_StartFrequency,
                StopFrequency = AnsiConstants.TeleCoil_StopFrequency,
                MagneticInputLevel = AnsiConstants.TeleCoil_MagneticInput,
                FreqsPerOctave = TelecoilParameters.FreqsPerOctave,
                RunTelecoilAsDefault = true
            };

            // Under Ansi the MASL telecoil run is off by default. The Iec reset is the only place
            // in this class that turns it on.
            TelecoilMaslParameters = new TelecoilMaslParameters
            {
                RunTelecoilForMaslAsDefault = false
            };

            ThdParameters = new ThdParameters
            {
                SignalLevel1 = AnsiConstants.THD_SignalLevel1,
                SignalLevel2 = AnsiConstants.THD_SignalLevel2,
                SignalLevel3 = AnsiConstants.THD_SignalLevel3,
                RunThdAsDefault = true
            };

            EinParameters = new EinParameters
            {
                AveragingTime = AnsiConstants.EIN_AveragingTime,
                RunEinAsDefault = true
            };

            BatteryDrainParameters = new BatteryDrainParameters
            {
                SignalLevel = AnsiConstants.BatteryDrain_SignalLevel,
                SignalFrequency = AnsiConstants.BatteryDrain_SignalFrequency,
                RunBatteryDrainAsDefault = true
            };

            AttackParameters = new AttackParameters
            {
                LowSignalLevel = AnsiConstants.Attack_LowSignalLevel,
                HighSignalLevel = AnsiConstants.Attack_HighSignalLevel,
                Frequency = AnsiConstants.Attack_AgcFrequency,
                RunAttackReleaseAsDefault = true
            };

            InputOutputParameters = new InputOutputParameters
            {
                StartLevel = AnsiConstants.InputOutput_StartLevel,
                StopLevel = AnsiConstants.InputOutput_StopLevel,
                RunInputOutputAsDefault = true
            };
            // The front/back child is changed in place instead of through its setter. Its other
            // values are not reset, and this class sends no Notify with the
            // FrontBackRatioParameters id for it.
            FrontBackRatioParameters.RunFrontBackRatioAsDefault = false;
        }


        /// <summary>
        /// Matches updateAnsiParameters child for child, using IecConstants values. The only flag
        /// that differs is RunTelecoilForMaslAsDefault, which is true here.
        /// </summary>
        private void updateIecParameters()
        {
            OsplFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.OsplFreqRespParameters)
            {
                SignalLevel = IecConstants.OSPL_SignalLevel,
                FreqsPerOctave = OsplFreqRespParameters.FreqsPerOctave,
                RunAsDefault = true
            };

            RtsFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.RtsFreqRespParameters)
            {
                SignalLevel = IecConstants.RTS_SignalLevel,
                FreqsPerOctave = RtsFreqRespParameters.FreqsPerOctave,
                RunAsDefault = true
            };

            FogFreqRespParameters = new FreqRespParameters(MeasurementSettingsId.FogFreqRespParameters)
            {
                SignalLevel = IecConstants.FOG_SignalLevel,
                FreqsPerOctave = FogFreqRespParameters.FreqsPerOctave,
                RunAsDefault = true
            };

            TelecoilParameters = new TelecoilParameters
            {
                StartFrequency = IecConstants.TeleCoil_StartFrequency,
                StopFrequency = IecConstants.TeleCoil_StopFrequency,
                MagneticInputLevel = IecConstants.TeleCoil_MagneticInput,
                FreqsPerOctave = TelecoilParameters.FreqsPerOctave,
                RunTelecoilAsDefault = true
            };

            TelecoilMaslParameters = new TelecoilMaslParameters
            {
                RunTelecoilForMaslAsDefault = true
            };

            ThdParameters = new ThdParameters
            {
                SignalLevel1 = IecConstants.THD_SignalLevel1,
                SignalLevel2 = IecConstants.THD_SignalLevel2,
                SignalLevel3 = IecConstants.THD_SignalLevel3,
                RunThdAsDefault = true
            };

            EinParameters = new EinParameters
            {
                AveragingTime = IecConstants.EIN_AveragingTime,
                RunEinAsDefault = true
            };

            BatteryDrainParameters = new BatteryDrainParameters
            {
                SignalLevel = IecConstants.BatteryDrain_SignalLevel,
                SignalFrequency = IecConstants.BatteryDrain_SignalFrequency,
                RunBatteryDrainAsDefault = true
            };

            AttackParameters = new AttackParameters
            {
                LowSignalLevel = IecConstants.Attack_LowSignalLevel,
                HighSignalLevel = IecConstants.Attack_HighSignalLevel,
                Frequency = IecConstants.Attack_AgcFrequency,
                RunAttackReleaseAsDefault = true
            };

            InputOutputParameters = new InputOutputParameters
            {
                StartLevel = IecConstants.InputOutput_StartLevel,
                StopLevel = IecConstants.InputOutput_StopLevel,
                RunInputOutputAsDefault = true
            };
            FrontBackRatioParameters.RunFrontBackRatioAsDefault = false;
        }


        /// <summary>
        /// Example: updateAnsiParameters assigns a new FreqRespParameters here. The field keeps
        /// pointing at the object made at construction, which receives the new one through
        /// Initialize, and then Notify reports the OsplFreqRespParameters id with the new object as
        /// its value.
        /// </summary>
        [GlobalizedProperty("OsplFreqRespParameters", Table = stringTable, Category = "FrequencySweep")]
        public FreqRespParameters OsplFreqRespParameters
        {
            get { return osplFreqRespParameters; }
            set
            {
                osplFreqRespParameters.Initialize(value);
                Notify(MeasurementSettingsId.OsplFreqRespParameters, value);
            }
        }

        [GlobalizedProperty("RtsFreqRespParameters", Table = stringTable, Category = "FrequencySweep")]
        public FreqRespParameters RtsFreqRespParameters
        {
            get { return rtsFreqRespParameters; }
            set
            {
                rtsFreqRespParameters.Initialize(value);
                Notify(MeasurementSettingsId.RtsFreqRespParameters, value);
            }
        }

        [GlobalizedProperty("FogFreqRespParameters", Table = stringTable, Category = "FrequencySweep")]
        public FreqRespParameters FogFreqRespParameters
        {
            get { return fogFreqRespParameters; }
            set
            {
                fogFreqRespParameters.Initialize(value);
                Notify(MeasurementSettingsId.FogFreqRespParameters, value);
            }
        }

        /// <summary>
        /// Same pattern as the sweep setters. The standard resets never call this setter; they only
        /// change RunFrontBackRatioAsDefault on the existing object.
        /// </summary>
        [GlobalizedProperty("FrontBackRatioParameters", Table = stringTable, Category = "Misc")]
        public FrontBackRatioParameters FrontBackRatioParameters
        {
            get { return fbParameters; }
            set
            {
                fbParameters.Initialize(value);
                Notify(MeasurementSettingsId.FrontBackRatioParameters, value);
            }
        }

        [GlobalizedProperty("ThdParameters", Table = stringTable, Category = "Misc")]
        public ThdParameters ThdParameters
        {
            get { return thdParameters; }
            set
            {
                thdParameters.Initialize(value);
                Notify(MeasurementSettingsId.ThdParameters, value);
            }
        }

        [GlobalizedProperty("TelecoilParameters", Table = stringTable, Category = "FrequencySweep")]
        public TelecoilParameters TelecoilParameters
        {
            get { return telecoilParameters; }
            set
            {
                telecoilParameters.Initialize(value);
                Notify(MeasurementSettingsId.TelecoilParameters, value);
            }
        }

        [GlobalizedProperty("TelecoilMaslParameters", Table = stringTable, Category = "Misc")]
        public TelecoilMaslParameters TelecoilMaslParameters
        {
            get { return telecoilMaslParameters; }
            set
            {
                telecoilMaslParameters.Initialize(value);
                Notify(MeasurementSettingsId.TelecoilMaslParameters, value);
            }
        }

        [GlobalizedProperty("EinParameters", Table = stringTable, Category = "Misc")]
        public EinParameters EinParameters
        {
            get { return einParameters; }
            set
            {
                einParameters.Initialize(value);
                Notify(MeasurementSettingsId.EinParameters, value);
            }
        }

        [GlobalizedProperty("BatteryDrainParameters", Table = stringTable, Category = "Misc")]
        public BatteryDrainParameters BatteryDrainParameters
        {
            get { return batteryDrainParameters; }
            set
            {
                batteryDrainParameters.Initialize(value);
                Notify(MeasurementSettingsId.BatteryDrainParameters, value);
            }
        }

        [GlobalizedProperty("AttackParameters", Table = stringTable, Category = "Misc")]
        public AttackParameters AttackParameters
        {
            get { return attackParameters; }
            set
            {
                attackParameters.Initialize(value);
                Notify(MeasurementSettingsId.AttackParameters, value);
            }
        }

        [GlobalizedProperty("InputOutputParameters", Table = stringTable, Category = "InputOutput")]
        public InputOutputParameters InputOutputParameters
        {
            get { return inputOutputParameters; }
            set
            {
                inputOutputParameters.Initialize(value);
                Notify(MeasurementSettingsId.InputOutputParameters, value);
            }
        }

        /// <summary>
        /// Clone(this) comes from the base class. A clone resets its own parameters when its
        /// HitStandard changes; see the HitStandard setter.
        /// </summary>
        public override Object Clone()
        {
            // Clone(this) is the base helper. Since the clone's constructor builds and subscribes
            // its own children, the clone's notifications are independent of this instance's.
            return Clone(this);
        }
    }
}
