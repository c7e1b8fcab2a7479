/*
 * Holds the measurement settings for two groups of options, shown in the property grid under the
 * DpConfiguration and TeSeConfiguration categories, with defaults, bounds and display order. Each
 * property keeps its value in a private field but reads and writes it only through the base
 * class's GetPropertyValue and SetPropertyValue, passing that field by ref together with an id
 * found from the running accessor. Blocks and SweepsPerBlock limit each other, and the read-only
 * Sweeps is their product. After either of those two setters runs, an optional callback lets the
 * options dialog redraw.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {

    /// <summary>
    /// Carries XML, binary and data-contract serialization markers, so the parameterless
    /// constructor and the [DataMember] properties form the persisted shape, while the [XmlIgnore]
    /// Sweeps property is left out of the XML.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration"),
        Serializable, DataContract]
    public class OaeMeasurementOptions : OaeBaseOptions<ConfigurationId>, ICloneable, IOaeMeasurementOptions {

        /// <summary>
        /// Callback run after Blocks or SweepsPerBlock is set; when it is null, as after the
        /// parameterless constructor, no refresh happens.
        /// </summary>
        private System.Action refreshOptionsDialog;

        /// <summary>
        /// Each default below is used twice, once to initialize its field and once in the matching
        /// [DefaultValue] attribute, so changing a constant keeps both in step.
        /// </summary>
        private const double f2F1RatioDefault = 1.22;
        private const int blocksDefault = 3;
        private const int sweepsPerBlockDefault = 8;
        private const int retryDefault = 2;
        private const StimulusCorrection stimulusCorrectionDefault = StimulusCorrection.Peak;
        private const double noiseRejectLevelDefault = 10;
        private const double maxLevelCorrectionDefault = 20;

        private const TeSeStimulusCorrection teSeStimulusCorrectionDefault = TeSeStimulusCorrection.automatic;
        private const int teSeMaxLevelCorrectionDefault = 20;
        private const double artifactRejectLevelDefault = 40;
        private const int clickDurationDefault = 100;
        /// <summary>
        /// 2000/1000 is integer division that evaluates to 2, which is then stored as the double
        /// 2.0.
        /// </summary>
        private const double measurementRefreshRateDefault = 2000/1000;



        /// <summary>
        /// Ctor required for XML Serialization
        /// Do not remove, even when not used!
        /// </summary>     
        public OaeMeasurementOptions() : this(null, ClientType.Client, null, null) {
        }

        /// <summary>
        /// Stores the refresh callback and hands the configuration, client type and notification
        /// handler to the base, together with ConfigurationId.First.
        /// </summary>
        public OaeMeasurementOptions(IConfigurationBase configuration, ClientType clientType, Action<System.Collections.Generic.List<ConfigPropertyInfo>> notificationHandler, System.Action refreshOptionsDialog)
            : base(configuration, clientType, notificationHandler, ConfigurationId.First) {
            this.refreshOptionsDialog = refreshOptionsDialog;
        }

        private double f2F1Ratio = f2F1RatioDefault;
        [DefaultValue(f2F1RatioDefault)]
        [GlobalizedProperty("F2F1Ratio", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.F2F1Ratio)]
        [DataMember]
        [PropertyOrder(1)]
        public double F2F1Ratio {
            // Each accessor gets its id from PropertyHelper.GetId applied to
            // MethodBase.GetCurrentMethod(), so the id depends on which accessor is running and
            // the call must stay inside that accessor.
            get { return GetPropertyValue(ref f2F1Ratio, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // Passes 1.0 and 1.5 as the bounds, with the value and the field, to SetPropertyValue.
            set { SetPropertyValue(ref f2F1Ratio,  value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 1.0, 1.5); }
            }

        private int blocks = blocksDefault;
        [DefaultValue(blocksDefault)]
        [GlobalizedProperty("Blocks", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.Blocks)]
        [DataMember]
        [PropertyOrder(5)]
        public int Blocks {
            get { return GetPropertyValue(ref blocks, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            set { 
                // The upper bound keeps Blocks times SweepsPerBlock near 1024: with the default 8
                // sweeps per block, 1024 / 8 gives at most 128 blocks. A SweepsPerBlock of zero or
                // less is replaced by 1 so that the division cannot fail.
                SetPropertyValue(ref blocks, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 1, Math.Min(1024, 1024 / (SweepsPerBlock > 0 ?SweepsPerBlock : 1)));
                // Runs after the value is stored, so the dialog shows the new Sweeps product and
                // the new bound for SweepsPerBlock.
                if (refreshOptionsDialog != null)
                    refreshOptionsDialog();
            }
        }


        /// <summary>
        /// Computed only and marked read-only, with no field and no [DataMember], so it is shown in
        /// the grid but never stored.
        /// </summary>
        [GlobalizedProperty("Sweeps", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.Sweeps)]
        [XmlIgnore]
        [PropertyIsReadOnly]
        [PropertyOrder(6)]
        public int Sweeps {
            // Reads both values through their getters; with the defaults 3 and 8 this gives 24.
            get { return Blocks * SweepsPerBlock; }
        }


        private int sweepsPerBlock = sweepsPerBlockDefault;
        [DefaultValue(sweepsPerBlockDefault)]
        [GlobalizedProperty("SweepsPerBlock", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.SweepsPerBlock)]
        [DataMember]
        [PropertyOrder(7)]
        public int SweepsPerBlock {
            get { return GetPropertyValue(ref sweepsPerBlock, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            set { 
                // Capped at 32 and also at 1024 / Blocks. With Blocks at 3, 1024 / 3 is 341, so
                // the cap is 32; with Blocks at 64 the cap becomes 16. A Blocks value of zero or
                // less counts as 1.
                SetPropertyValue(ref sweepsPerBlock, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 1, Math.Min(32, 1024 / (Blocks > 0 ? Blocks : 1)));
                // Same refresh as in Blocks, so that Sweeps and the Blocks bound shown in the
                // dialog change with this value.
                if (refreshOptionsDialog != null)
                    refreshOptionsDialog();
            }
        }

        private int retry = retryDefault;
        [DefaultValue(retryDefault)]
        [GlobalizedProperty("Retry", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.Retry)]
        [DataMember]
        [PropertyOrder(4)]
        public int Retry {
            get { return GetPropertyValue(ref retry, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // The bounds passed are 0 and 24, so zero is a value SetPropertyValue is given as a
            // bound.
            set { SetPropertyValue(ref retry, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 0, 24); }
        }

        private StimulusCorrection stimulusCorrection = stimulusCorrectionDefault;
        [DefaultValue(stimulusCorrectionDefault)]
        [GlobalizedProperty("StimulusCorrection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.StimulusCorrection)]
        [DataMember]
        [PropertyOrder(0)]
        public StimulusCorrection StimulusCorrection {
            get { return GetPropertyValue(ref stimulusCorrection, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // Enum properties call SetPropertyValue without bounds.
            set { SetPropertyValue(ref stimulusCorrection, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
        }

        private double noiseRejectLevel = noiseRejectLevelDefault;
        [DefaultValue(noiseRejectLevelDefault)]
        [GlobalizedProperty("NoiseRejectLevel", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.NoiseRejectLevel)]
        [DataMember]
        [PropertyOrder(3)]
        [TypeConverter(typeof(DecibelConverter))]
        public double NoiseRejectLevel {
            get { return GetPropertyValue(ref noiseRejectLevel, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // Bounds are -10.0 and 25.0, and the default of 10 lies between them; DecibelConverter
            // controls how the value is shown and typed in.
            set { SetPropertyValue(ref noiseRejectLevel, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), -10.0, 25.0); }
        }

        private double maxLevelCorrection = maxLevelCorrectionDefault;
        [DefaultValue(maxLevelCorrectionDefault)]
        [GlobalizedProperty("MaxLevelCorrection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "DpConfiguration")]
        [PropertyId(ConfigurationId.MaxLevelCorrection)]
        [DataMember]
        [PropertyOrder(2)]
        [TypeConverter(typeof(DecibelConverter))]
        public double MaxLevelCorrection {
            get { return GetPropertyValue(ref maxLevelCorrection, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // Bounds are 3.0 and 30.0 around the default of 20.
            set { SetPropertyValue(ref maxLevelCorrection, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 3.0, 30.0); }
        }

        /// <summary>
        /// First of the TeSeConfiguration group; PropertyOrder restarts at 0 here because order is
        /// counted within each category.
        /// </summary>
        private TeSeStimulusCorrection teSeStimulusCorrection = teSeStimulusCorrectionDefault;
        [DefaultValue(teSeStimulusCorrectionDefault)]
        [GlobalizedProperty("TeSeStimulusCorrection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "TeSeConfiguration")]
        [PropertyId(ConfigurationId.TeSeStimulusCorrection)]
        [DataMember]
        [PropertyOrder(0)]
        public TeSeStimulusCorrection TeSeStimulusCorrection {
            get { return GetPropertyValue(ref teSeStimulusCorrection, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // Like StimulusCorrection, set without bounds.
            set { SetPropertyValue(ref teSeStimulusCorrection, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
        }

        private int teSeMaxLevelCorrection = teSeMaxLevelCorrectionDefault;
        [DefaultValue(teSeMaxLevelCorrectionDefault)]
        [GlobalizedProperty("TeSeMaxLevelCorrection", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "TeSeConfiguration")]
        [PropertyId(ConfigurationId.TeSeMaxLevelCorrection)]
        [DataMember]
        [PropertyOrder(1)]
        [TypeConverter(typeof(DecibelConverter))]
        public int TeSeMaxLevelCorrection {
            get { return GetPropertyValue(ref teSeMaxLevelCorrection, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // An int counterpart of MaxLevelCorrection with the same bounds, 3 to 30, written as
            // integers.
            set { SetPropertyValue(ref teSeMaxLevelCorrection, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 3, 30); }
        }

        private double artifactRejectLevel = artifactRejectLevelDefault;
        [DefaultValue(artifactRejectLevelDefault)]
        [GlobalizedProperty("ArtifactRejectLevel", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "TeSeConfiguration")]
        [PropertyId(ConfigurationId.ArtifactRejectLevel)]
        [TypeConverter(typeof(DecibelConverter))]
        [DataMember]
        [PropertyOrder(2)]
        public double ArtifactRejectLevel {
            get { return GetPropertyValue(ref artifactRejectLevel, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // Bounds are 30.0 and 60.0, with the default of 40 inside them.
            set { SetPropertyValue(ref artifactRejectLevel, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 30.0, 60.0); }
        }

        private int clickDuration = clickDurationDefault;
        [DefaultValue(clickDurationDefault)]
        [GlobalizedProperty("ClickDuration", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "TeSeConfiguration")]
        [PropertyId(ConfigurationId.ClickDuration)]
        [TypeConverter(typeof(MicroSecondConverter))]
        [DataMember]
        [PropertyOrder(3)]
        public int ClickDuration {
            get { return GetPropertyValue(ref clickDuration, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // The default, 100, is itself passed as the upper bound, so the bounds given are 75
            // and 100 and the default sits at the top.
            set { SetPropertyValue(ref clickDuration, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 75, clickDurationDefault); }
       }

        private double measurementRefreshRate = measurementRefreshRateDefault;
        [DefaultValue(measurementRefreshRateDefault)]
        [GlobalizedProperty("MeasurementRefreshRate", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "TeSeConfiguration")]
        [PropertyId(ConfigurationId.MeasurementRefreshRate)]
        [TypeConverter(typeof(PerSecondConverter))]
        [DataMember]
        [PropertyOrder(4)]
        public double MeasurementRefreshRate {
            get { return GetPropertyValue(ref measurementRefreshRate, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod())); }
            // Bounds are 0.5 and noiseRejectLevelDefault, which is 10, so the default of 2.0 lies
            // inside.
            set { SetPropertyValue(ref measurementRefreshRate, value, PropertyHelper.GetId<ConfigurationId>(System.Reflection.MethodBase.GetCurrentMethod()), 0.5, noiseRejectLevelDefault); }
        }

        /// <summary>
        /// Hands this instance to a Clone overload and returns whatever that overload builds.
        /// </summary>
        public override object Clone() {
            return Clone(this);
        }

    }
}
