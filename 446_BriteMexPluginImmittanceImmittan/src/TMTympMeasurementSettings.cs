/*
 * Holds the parameters of a tympanometry measurement: probe tone, pump pressure range and speed,
 * reflex screening timing and criterion, norm data, and stimulus types, intensities and side.
 * Every public setter stores a value only when it differs from the current one, then calls
 * OnMeasurementSettingsChanged. The stimulus type selection forwards its OptionsChanged event to
 * that same call, and the three intensity properties read and write one shared StimulusIntensity
 * object. The two structured values, reflex time and pressure and norm data, are compared field by
 * field against fixed defaults. These comparisons drive the ShouldSerialize and Reset methods that
 * System.ComponentModel and XmlSerializer look up by property name. Dispose detaches the stimulus
 * type handler.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;

    using BriteMex.Utility;

    /// <summary>
    /// Settings class for Tymp measurement.
    /// </summary>
    [Serializable()]
    [CLSCompliant(false)]
    [TypeConverter(typeof(PropertySorter))]
    public class TMTympMeasurementSettings : MeasurementSettingsBase, IDisposable
    {
        /// <summary>
        /// Both default probe frequencies are 226 Hz. The DefaultValue attributes on ProbeFrequency
        /// and ReflexScreeningProbeFrequency repeat 226, so a change here should be mirrored there
        /// for designers to keep treating the initial value as the default.
        /// </summary>
        private const short c_shInitDefaultProbeFrequency = 226;

        /// <summary> Reflex screening probe tone frequency in Hz </summary>
        private const short c_nInitReflexScreeningProbeFreq = 226;

        /// <summary> The threshold above which a reflex is cosidered as being elicited. </summary>
        private const short c_nInitReflexScreeningReflexCriterion = 20;

        /// <summary> Probe tone level in dB </summary>
        private short myProbeToneLevel = 0;

        /// <summary> Probe tone frequency in Hz </summary>
        private short myProbeFrequency = c_shInitDefaultProbeFrequency;

        /// <summary> Stop when results availabe </summary>
        private bool myStopWhenResultsAreAvailable = true;

        /// <summary> Auto next curve </summary>
        private bool myAutoNextCurve = false;

        /// <summary> Pump direction </summary>
        private HHImpDef.e_PumpDirection myPumpdirection = 0;

        /// <summary> Minimum pressure of a tympanogram </summary>
        private short myPressureMin = -600;

        /// <summary> Maximum pressure of a tympanogram </summary>
        private short myPressureMax = 400;

        /// <summary> Pressure sweep speed in ms of a tympanogram </summary>
        private short myPumpSpeed = 400;

        /// <summary> Whether the analyzer keeps the pressure or pressure pressure range </summary>
        private short myMaintainPressured = 1;

        /// <summary> Keep pressure or pressure range of a tympanogram (used only if myMaintainPressued==1, myUserPressureRange==1) </summary>
        private short myUserPressureRange;

        /// <summary> Reflex Screeing-Probe tone frequency in Hz </summary>
        private short myReflexScreeningProbeFrequency = c_nInitReflexScreeningProbeFreq;

        /// <summary> Reflex Screeing-Time and pressure </summary>
        private HHImpDef.t_ReflexTimePressure myReflexScreeningTimePressure = DefaultTimePressure;

        /// <summary> Norm Data </summary>
        private HHImpDef.t_TympNormData myNormData = DefaultNormData;

        /// <summary> Reflex criterion </summary>
        private short myReflexCriterion = c_nInitReflexScreeningReflexCriterion;

        /// <summary> Stimulus types / Whether the stimulus for a specifix type or side is to be used in a tympmeasurement. </summary>                
        private StimulusTypesSelectionTymp myStimulusTypes = new StimulusTypesSelectionTymp();

        /// <summary> Stimulus intensity details </summary>
        private StimulusIntensity myStimulusIntensity = new StimulusIntensity(10, 85, 2);

        /// <summary> Stimulus side </summary>
        private HHImpDef.e_StimOutput myStimulusSide = HHImpDef.e_StimOutput.eSO_CurrentSide;

        /// <summary> To detect redundant calls </summary>
        private bool myDisposed;

        /// <summary>
        /// Ctor of <see cref="TMTympMeasurementSettings"/>.
        /// </summary>
        public TMTympMeasurementSettings()
        {
            // Assigning through the setter attaches StimulusTypesOptionsChanged to the new
            // instance. It also calls OnMeasurementSettingsChanged once, while the object is still
            // being constructed. The replaced field-initializer instance had no handler, so the
            // detach step in the setter does nothing for it.
            StimulusTypes = new StimulusTypesSelectionTymp();
        }

        /// <summary> Probe tone level in DB </summary>
        [GlobalizedProperty("ProbeToneLevel", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "Tymp")]
        [Browsable(false)]
        [DefaultValue(0)]
        public short ProbeToneLevel
        {
            get
            {
                return myProbeToneLevel;
            }

            set
            {
                if (myProbeToneLevel != value)
                {
                    myProbeToneLevel = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Probe tone frequency in Hz </summary>
        [GlobalizedProperty("ProbeFrequency", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "Tymp")]
        [Browsable(false)]
        [DefaultValue(226)]
        public short ProbeFrequency
        {
            get
            {
                return myProbeFrequency;
            }

            set
            {
                if (myProbeFrequency != value)
                {
                    myProbeFrequency = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Whether the analyzer should stop as soon as results are available </summary>
        [GlobalizedProperty("StopWhenResultsAreAvailable", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Tympanometry")]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyOrder(2)]
        [DefaultValue(true)]
        public bool StopWhenResultsAreAvailable
        {
            get
            {
                return myStopWhenResultsAreAvailable;
            }

            set
            {
                if (myStopWhenResultsAreAvailable != value)
                {
                    myStopWhenResultsAreAvailable = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Whether the analyzer should acqire a new measurement after one is finished </summary>
        [GlobalizedProperty("AutoNextCurve", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Tympanometry")]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyOrder(1)]
        [DefaultValue(false)]
        public bool AutoNextCurve
        {
            get
            {
                return myAutoNextCurve;
            }

            set
            {
                if (myAutoNextCurve != value)
                {
                    myAutoNextCurve = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Pump direction </summary>
        [GlobalizedProperty("Pumpdirection", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Auto")]
        [Browsable(false)]
        [DefaultValue(HHImpDef.e_PumpDirection.ePD_UpThenDown)]
        public HHImpDef.e_PumpDirection Pumpdirection
        {
            get
            {
                return myPumpdirection;
            }

            set
            {
                if (myPumpdirection != value)
                {
                    myPumpdirection = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Minimum pressure of a tympanogram </summary>
        [GlobalizedProperty("PressureMin", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Auto")]
        [Browsable(false)]
        [DefaultValue(-600)]
        public short PressureMin
        {
            get
            {
                return myPressureMin;
            }

            set
            {
                if (myPressureMin != value)
                {
                    myPressureMin = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Maximum pressure of a tympanogram </summary>
        [GlobalizedProperty("PressureMax", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Auto")]
        [Browsable(false)]
        [DefaultValue(400)]
        public short PressureMax
        {
            get
            {
                return myPressureMax;
            }

            set
            {
                if (myPressureMax != value)
                {
                    myPressureMax = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Pressure speed of a tympanogram in ms </summary>
        [GlobalizedProperty("PumpSpeed", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Auto")]
        [Browsable(false)]
        [DefaultValue(400)]
        public short PumpSpeed
        {
            get
            {
                return myPumpSpeed;
            }

            set
            {
                if (myPumpSpeed != value)
                {
                    myPumpSpeed = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Whether the analyzer keeps the pressure or pressure pressure range </summary>
        [GlobalizedProperty("MainTainPressured", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Auto")]
        [Browsable(false)]
        [DefaultValue(1)]
        public short MaintainPressured
        {
            get
            {
                return myMaintainPressured;
            }

            set
            {
                if (myMaintainPressured != value)
                {
                    myMaintainPressured = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Keep pressure or pressure range of a tympanogram (used only if myMaintainPressued==1, myUserPressureRange==1) </summary>
        [GlobalizedProperty("PressureMax", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Auto")]
        [Browsable(false)]
        [DefaultValue(0)]
        public short UserPressureRange
        {
            get
            {
                return myUserPressureRange;
            }

            set
            {
                if (myUserPressureRange != value)
                {
                    myUserPressureRange = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Reflex Screening probe tone frequency in Hz </summary>
        [GlobalizedProperty("ReflexScreeningProbeFrequency", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "ReflexScreening")]
        [Browsable(false)]
        [DefaultValue(226)]
        public short ReflexScreeningProbeFrequency
        {
            get
            {
                return myReflexScreeningProbeFrequency;
            }

            set
            {
                if (myReflexScreeningProbeFrequency != value)
                {
                    myReflexScreeningProbeFrequency = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Reflex Screening Time and Pressure </summary>
        [GlobalizedProperty("ReflexScreeningTimePressure", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "ReflexScreening")]
        [Browsable(false)]
        public HHImpDef.t_ReflexTimePressure ReflexScreeningTimePressure
        {
            get
            {
                return myReflexScreeningTimePressure;
            }

            set
            {
                // Uses CompareTimePressure instead of reference or default equality, so a value
                // that matches in all six compared fields is ignored and raises no notification.
                if (!this.CompareTimePressure(myReflexScreeningTimePressure, value))
                {
                    myReflexScreeningTimePressure = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Norm Data </summary>
        [GlobalizedProperty("NormData", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "Tympanometry")]
        [Browsable(false)]
        public HHImpDef.t_TympNormData NormData
        {
            get
            {
                return myNormData;
            }

            set
            {
                // A value that differs from the current one only in NormName passes every check in
                // CompareNormData. It is therefore neither stored nor reported.
                if (!this.CompareNormData(myNormData, value))
                {
                    myNormData = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Reflex Criterion </summary>
        [GlobalizedProperty("ReflexCriterion", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "AutoReflexScreening")]
        [TypeConverter(typeof(TympReflexCriterionConverter))]
        [DefaultValue(20)]
        public short ReflexCriterion
        {
            get
            {
                return myReflexCriterion;
            }

            set
            {
                if (myReflexCriterion != value)
                {
                    myReflexCriterion = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Stimulus types.
        /// </summary>
        [GlobalizedProperty("StimulusTypes", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "StimulusTypes")]
        [TypeConverter(typeof(ExpandableConverter<StimulusTypesSelectionTymp>))]
        public StimulusTypesSelectionTymp StimulusTypes
        {
            get
            {
                return myStimulusTypes;
            }

            set
            {
                // Detaches from the old selection before replacing it, so a discarded instance can
                // no longer trigger measurement-setting changes on this object.
                if (myStimulusTypes != null)
                {
                    myStimulusTypes.OptionsChanged -= StimulusTypesOptionsChanged;
                }

                myStimulusTypes = value;

                // Assigning null, as Dispose does, leaves no subscription and raises no
                // notification.
                if (myStimulusTypes != null)
                {
                    myStimulusTypes.OptionsChanged += StimulusTypesOptionsChanged;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Called when the stimulus types options changed.
        /// </summary>
        /// <param name="sender">Event originator.</param>
        /// <param name="e">Event arguments.</param>
        private void StimulusTypesOptionsChanged(object sender, EventArgs e)
        {
            this.OnMeasurementSettingsChanged();
        }

        /// <summary> Stimulus Intensity Increment in dB </summary>
        [GlobalizedProperty("StimulusIntensityIncrement", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "StimulusIntensities")]
        [TypeConverter(typeof(TympStimulusIntensityIncrementConverter))]
        [PropertyOrder(2)]
        [DefaultValue(10)]
        public short StimulusIntensityIncrement
        {
            get
            {
                // Increment is kept inside the shared StimulusIntensity object, so this property,
                // StimulusIntensityMax and NumberOfStimulusIntensities all edit the same instance.
                return myStimulusIntensity.Incement;
            }

            set
            {
                if (myStimulusIntensity.Incement != value)
                {
                    myStimulusIntensity.Incement = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Returns the same instance the public intensity properties edit. Changes made through
        /// this reference bypass their equality checks and the OnMeasurementSettingsChanged call.
        /// </summary>
        internal StimulusIntensity StimulusIntensity
        {
            get
            {
                return myStimulusIntensity;
            }
        }

        /// <summary> Stimulus Intensity Max in dB </summary>
        [GlobalizedProperty("StimulusIntensityMax", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "StimulusIntensities")]
        [TypeConverter(typeof(TympStimulusIntensityMaxConverter))]
        [PropertyOrder(1)]
        [DefaultValue(85)]
        public short StimulusIntensityMax
        {
            get
            {
                return myStimulusIntensity.MaxLevel;
            }

            set
            {
                // The check compares against the shared object's current value, so it also sees
                // changes made earlier through the internal StimulusIntensity property.
                if (myStimulusIntensity.MaxLevel != value)
                {
                    myStimulusIntensity.MaxLevel = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Stimulus Intensity Number Of </summary>
        [GlobalizedProperty("StimulusIntensityNumberOf", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsTymp", Category = "StimulusIntensities")]
        [TypeConverter(typeof(TympNumberOfStimulusIntensitiesConverter))]
        [PropertyOrder(3)]
        [DefaultValue(2)]
        public short NumberOfStimulusIntensities
        {
            get
            {
                // Update the Converter.
                (TypeConverterTool.GetTypeConverterForProperty(this, "NumberOfStimulusIntensities") as TympNumberOfStimulusIntensitiesConverter)
                   .Values = new ArrayList(myStimulusIntensity.ValidValuesForNumberOf);

                return myStimulusIntensity.NumberOf;
            }

            set
            {
                if (myStimulusIntensity.NumberOf != value)
                {
                    myStimulusIntensity.NumberOf = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Stimulus side </summary>
        [GlobalizedProperty("StimulusSide", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "StimulusSide")]
        [TypeConverter(typeof(StimulusSideConverter))]
        [DefaultValue(HHImpDef.e_StimOutput.eSO_CurrentSide)]
        public HHImpDef.e_StimOutput StimulusSide
        {
            get
            {
                return myStimulusSide;
            }

            set
            {
                if (myStimulusSide != value)
                {
                    myStimulusSide = value;
                    this.OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary> Determines whether the ReflexScreeningTimePressure should be serialized. </summary>
        public bool ShouldSerializeReflexScreeningTimePressure()
        {
            // True when at least one of the six compared fields differs from DefaultTimePressure.
            // For example, PreTime 300 instead of the default 200 makes it true, which causes the
            // property to be written out.
            return !this.CompareTimePressure(this.ReflexScreeningTimePressure, DefaultTimePressure);
        }

        /// <summary> Resets the ReflexScreeningTimePressure. </summary>
        public void ResetReflexScreeningTimePressure()
        {
            // Goes through the property setter, so resetting from a differing value raises
            // OnMeasurementSettingsChanged, while resetting a value that already matches the
            // default raises nothing.
            this.ReflexScreeningTimePressure = DefaultTimePressure;
        }

        /// <summary> Compares time pressure settings. </summary>
        private bool CompareTimePressure(HHImpDef.t_ReflexTimePressure lhs, HHImpDef.t_ReflexTimePressure rhs)
        {
            // Checks MaintainPressured, PostTime, PreTime, StimTime, TPPOffset and UseTPPOffset in
            // turn, returning false at the first mismatch. True means all six match.
            if (lhs.MaintainPressured != rhs.MaintainPressured)
            {
                return false;
            }

            if (lhs.PostTime != rhs.PostTime)
            {
                return false;
            }

            if (lhs.PreTime != rhs.PreTime)
            {
                return false;
            }

            if (lhs.StimTime != rhs.StimTime)
            {
                return false;
            }

            if (lhs.TPPOffset != rhs.TPPOffset)
            {
                return false;
            }

            if (lhs.UseTPPOffset != rhs.UseTPPOffset)
            {
                return false;
            }

            return true;
        }

        /// <summary> Determines whether the NormData should be serialized. </summary>
        public bool ShouldSerializeNormData()
        {
            // False for the default norm data and for any value that differs from it only in
            // NormName.
            return !this.CompareNormData(this.NormData, DefaultNormData);
        }

        /// <summary> Resets the NormData. </summary>
        public void ResetNormData()
        {
            // Also routed through the setter, which ignores the call when every compared field
            // already matches the default.
            this.NormData = DefaultNormData;
        }

        /// <summary> Compares the norm data settings. </summary>
        private bool CompareNormData(HHImpDef.t_TympNormData lhs, HHImpDef.t_TympNormData rhs)
        {
            // Compares the two compliance-unit arguments, the two pressure fields, and both
            // arguments of the minimum and maximum volume: eight fields in all. NormName is not
            // part of the comparison.
            if (lhs.ComplUnit.ArgUnit1 != rhs.ComplUnit.ArgUnit1)
            {
                return false;
            }

            if (lhs.ComplUnit.ArgUnit2 != rhs.ComplUnit.ArgUnit2)
            {
                return false;
            }

            if (lhs.PressureMax != rhs.PressureMax)
            {
                return false;
            }

            if (lhs.PressureMin != rhs.PressureMin)
            {
                return false;
            }

            if (lhs.VolumeMax.ArgCompl1 != rhs.VolumeMax.ArgCompl1)
            {
                return false;
            }

            if (lhs.VolumeMax.ArgCompl2 != rhs.VolumeMax.ArgCompl2)
            {
                return false;
            }

            if (lhs.VolumeMin.ArgCompl1 != rhs.VolumeMin.ArgCompl1)
            {
                return false;
            }

            if (lhs.VolumeMin.ArgCompl2 != rhs.VolumeMin.ArgCompl2)
            {
                return false;
            }

            return true;
        }

        private static HHImpDef.t_TympNormData DefaultNormData
        {
            get
            {
                // A new value is built on every read. It starts from default, so any field not
                // assigned below keeps its default value. The PressureMin -100 and PressureMax 50
                // here are the norm data's own fields, separate from this class's sweep range of
                // -600 to 400.
                HHImpDef.t_TympNormData normData = default(HHImpDef.t_TympNormData);
                normData.NormName = "Adult,226Hz";
                normData.ComplUnit.ArgUnit1 = 2;
                normData.ComplUnit.ArgUnit2 = 2;
                normData.PressureMin = -100;
                normData.PressureMax = 50;
                normData.VolumeMin.ArgCompl1 = 300;
                normData.VolumeMin.ArgCompl2 = 0;
                normData.VolumeMax.ArgCompl1 = 1700;
                normData.VolumeMax.ArgCompl2 = 0;

                return normData;
            }
        }

        private static HHImpDef.t_ReflexTimePressure DefaultTimePressure
        {
            get
            {
                // A new value is returned on each read, so a caller that modifies the result does
                // not alter the defaults used by ShouldSerializeReflexScreeningTimePressure and
                // ResetReflexScreeningTimePressure.
                return new HHImpDef.t_ReflexTimePressure
                {
                    MaintainPressured = 1,
                    PostTime = 500,
                    PreTime = 200, 
                    StimTime = 1300,
                    TPPOffset = 0, 
                    UseTPPOffset = 0
                };
            }
        }

        #region IDisposable Member

        /// <summary>
        /// Disposes the Class.
        /// </summary>
        public void Dispose()
        {
            if (myDisposed)
            {
                return;
            }

            // Setting StimulusTypes to null goes through the setter, which detaches the
            // OptionsChanged handler from the current selection without raising a change
            // notification.
            StimulusTypes = null;

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
