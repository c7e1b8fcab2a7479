using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using HHImpDef = HHImpDef;

    /// <summary>
    /// Decay measurement settings.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    [TypeConverter(typeof(PropertySorter))]
    public class TMDecayMeasurementSettings : MeasurementSettingsBase, IDisposable
	{
        /// <summary>
        /// Each default below matches the DefaultValue attribute on its property; change both
        /// together or the designer shows the wrong value as modified.
        /// </summary>
        private bool myPumpDuringStimulus = true;
        private short myCustomTPPOffset = 20;
        private short myPreStimulus = 300;
        private short myStimulus = 10000;
        private short myPostStimulus = 1700;
        private short myPauseStimulus = 5000;
        private short myProbeFrequency = 226;
        private short myUseTPOffset;
        /// <summary>
        /// Kept in step with ShouldSerializeManual, which compares against the same default, so a
        /// manual equal to the default is left out when serialized.
        /// </summary>
        private HHImpDef.t_ReflexManual myManual = DefaultReflexManual;
        private StimulusTypesSelectionDecay myStimulusTypes = new StimulusTypesSelectionDecay();
        /// <summary>
        /// Starts at ESTO_IPSI_CTR, the default the property declares, so a fresh instance equals
        /// the declared default.
        /// </summary>
        private HHImpDef.e_StimOutput myStimulusSide = HHImpDef.e_StimOutput.ESTO_IPSI_CTR;

        private bool myDisposed;

        public TMDecayMeasurementSettings()
        {
            // Goes through the setter so this instance subscribes to OptionsChanged; the instance
            // made by the field initializer is never subscribed, so edits to it would raise no
            // change notice.
            StimulusTypes = new StimulusTypesSelectionDecay();
        }

        /// <summary>
        /// Builds a new struct on every read, so callers can change the returned value without
        /// touching the shared default.
        /// </summary>
        private static HHImpDef.t_ReflexManual DefaultReflexManual
        {
            get
            {
                HHImpDef.t_ReflexManual manual = new HHImpDef.t_ReflexManual();
                // The default level is set apart from the 50 to 105 dB limits, so code reading it
                // has to treat it as a separate value rather than a level inside the range.
                manual.DefaultLevel_dB = -32737;
                manual.Limits.Min_dB = 50;
                manual.Limits.Max_dB = 105;
                manual.Limits.Unsafe_dB = 108;
                manual.Limits.Warning_dB = 100;
                manual.StimFreq = HHImpDef.e_StimFreqMask.ERFM_226HZ;
                manual.StimOutput = HHImpDef.e_StimOutput.ESTO_IPSI_CTR;
                return manual;
            }
        }

        /// <summary>
        /// Same as
        /// <see cref="Data.ModuleDefaultsManager.DecayOptions.PumpDuringStimulus"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "PumpDuringStimulus",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "General")]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyOrderAttribute(1)]
        [DefaultValue(true)]
        public bool PumpDuringStimulus
        {
            get
            {
                return myPumpDuringStimulus;
            }
            set
            {
                // Every setter notifies only on a real change, so assigning the current value
                // raises no settings-changed event.
                if (myPumpDuringStimulus != value)
                {
                    myPumpDuringStimulus = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Same as: <see cref="Data.ModuleDefaultsManager.DecayOptions.CustomTppOffset"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "CustomTPPOffset",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "General")]
        [TypeConverter(typeof(CustomTTPOffsetConverter))]
        [PropertyOrderAttribute(2)]
        [DefaultValue(20)]
        public short CustomTPPOffset
        {
            get
            {
                return myCustomTPPOffset;
            }
            set
            {
                if (myCustomTPPOffset != value)
                {
                    myCustomTPPOffset = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }
        /// <summary>
        /// Same as <see cref="Data.ModuleDefaultsManager.DecayOptions.PreStimulus"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "PreStimulus",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(1)]
        [MaxMinValue(MaxValue = 3000, MinValue = 0)]
        [DefaultValue(300)]
        public short PreStimulus
        {
            get
            {
                return myPreStimulus;
            }
            set
            {
                if (myPreStimulus != value)
                {
                    myPreStimulus = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }
        /// <summary>
        /// Same as <see cref="Data.ModuleDefaultsManager.DecayOptions.Stimulus"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "Stimulus",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(2)]
        [MaxMinValue(MaxValue = 26000, MinValue = 5000)]
        [DefaultValue(10000)]
        public short Stimulus
        {
            get
            {
                return myStimulus;
            }
            set
            {
                if (myStimulus != value)
                {
                    myStimulus = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }
        /// <summary>
        /// Same as <see cref="Data.ModuleDefaultsManager.DecayOptions.PostStimulus"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "PostStimulus",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(3)]
        [MaxMinValue(MaxValue = 3000, MinValue = 500)]
        [DefaultValue(1700)]
        public short PostStimulus
        {
            get
            {
                return myPostStimulus;
            }
            set
            {
                if (myPostStimulus != value)
                {
                    myPostStimulus = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }
        /// <summary>
        /// Same as <see cref="Data.ModuleDefaultsManager.DecayOptions.PauseStimulus"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "PauseStimulus",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(4)]
        [MaxMinValue(MaxValue = 30000, MinValue = 1000)]
        [DefaultValue(5000)]
        public short PauseStimulus
        {
            get
            {
                return myPauseStimulus;
            }
            set
            {
                if (myPauseStimulus != value)
                {
                    myPauseStimulus = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// There was not an editor for this property so it is not browsable.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "ProbeFrequency",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "Decay")]
        [DefaultValue(226)]
        [Browsable(false)]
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
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Same as <see cref="BriteMex.Plugin.Immittance.LegacyImporter.ModuleDefs.ReflexManual{T}"/>.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedProperty(
            "Manual",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay",
            Category = "StimulusTiming")]
        [Browsable(false)]
        public HHImpDef.t_ReflexManual Manual
        {
            get
            {
                return myManual;
            }
            set
            {
                // The struct is compared field by field with CompareManual, so a new value that is
                // equal in every field raises no change notice.
                if (!CompareManual(myManual, value))
                {
                    myManual = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// There was not an editor for this property so it is not browsable.
        /// Did not have a setting visiable to user in legacy but was used by backend.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "UseTPOffset",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "TimePressure")]
        [DefaultValue(0)]
        [Browsable(false)]
        public short UseTPOffset
        {
            get
            {
                return myUseTPOffset;
            }
            set
            {
                if (myUseTPOffset != value)
                {
                    myUseTPOffset = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }
        /// <summary>
        ///  Same as <see cref="Data.ModuleDefaultsManager.DecayOptions.StimulusSide"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedProperty(
            "StimulusSide",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "StimulusSide")]
        [DefaultValue(HHImpDef.e_StimOutput.ESTO_IPSI_CTR)]
        [TypeConverter(typeof(StimulusSideConverter))]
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
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Same as <see cref="StimulusTypesSelection"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedProperty(
            "StimulusTypes",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon",
            Category = "StimulusTypes")]
        [TypeConverter(typeof(ExpandableConverter<StimulusTypesSelectionDecay>))]
        public StimulusTypesSelectionDecay StimulusTypes
        {
            get
            {
                return myStimulusTypes;
            }
            set
            {
                // Detach from the old instance first so it no longer raises change notices for
                // this object after it is replaced.
                if (myStimulusTypes != null)
                {
                    myStimulusTypes.OptionsChanged -= StimulusTypesOptionsChanged;
                }
                myStimulusTypes = value;
                // A null assignment only detaches and raises no change notice; Dispose depends on
                // this to release the handler quietly.
                if (myStimulusTypes != null)
                {
                    myStimulusTypes.OptionsChanged += StimulusTypesOptionsChanged;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Passes edits made inside the stimulus type selection up to this object's change notice.
        /// </summary>
        private void StimulusTypesOptionsChanged(object sender, EventArgs e)
        {
            OnMeasurementSettingsChanged();
        }

        /// <summary>Returns whether the manual setting differs from its default.</summary>
        public bool ShouldSerializeManual()
        {
            return (!CompareManual(Manual, DefaultReflexManual));
        }
        /// <summary>Resets the manual setting to the same default as graywolf.</summary>
        public void ResetReflexScreeningManual()
        {
            Manual = DefaultReflexManual;
        }
        /// <summary>
        /// Compares if the internal fields of the given structs are the same.
        /// </summary>
        /// <param name="lhs">
        /// Structure № 1.
        /// </param>
        /// <param name="rhs">
        /// Structure № 2.
        /// </param>
        /// <returns>
        /// True if the structures are equivalent.
        /// False is not.
        /// </returns>
        private bool CompareManual(HHImpDef.t_ReflexManual lhs, HHImpDef.t_ReflexManual rhs)
        {
            if (lhs.DefaultLevel_dB != rhs.DefaultLevel_dB)
            {
                return false;
            }
            if (lhs.Limits.Min_dB != rhs.Limits.Min_dB)
            {
                return false;
            }
            if (lhs.Limits.Max_dB != rhs.Limits.Max_dB)
            {
                return false;
            }
            if (lhs.Limits.Unsafe_dB != rhs.Limits.Unsafe_dB)
            {
                return false;
            }
            if (lhs.Limits.Warning_dB != rhs.Limits.Warning_dB)
            {
                return false;
            }
            if (lhs.StimFreq != rhs.StimFreq)
            {
                return false;
            }
            if (lhs.StimOutput != rhs.StimOutput)
            {
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            // myDisposed is never set to true here, so this guard never returns early and repeated
            // calls detach again.
            if (myDisposed)
            {
                return;
            }
            // Setting null detaches StimulusTypesOptionsChanged from the selection.
            StimulusTypes = null;
            GC.SuppressFinalize(this);
        }
	}

    /// <summary>
    /// Decay stimulus type selection.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Immittance.ImmittanceSettings")]
    public class StimulusTypesSelectionDecay : StimulusTypesSelectionBase
    {
        public StimulusTypesSelectionDecay()
        {
            OptionsChanged += StimulusTypesSelectionDecay_OptionsChanged;
        }
        /// <summary>
        /// Despite its name, returns nothing: it narrows the choices the property's
        /// TympStimulusTypeConverter offers in the editor.
        /// </summary>
        [CLSCompliant(false)]
        public void GetValidValues(HHImpDef.e_StimFreqMask curValue, string propertyName)
        {
            //valid values initially set to limits, then removed if not valid
            List<HHImpDef.e_StimFreqMask> validValues =
                    new List<HHImpDef.e_StimFreqMask>(new HHImpDef.e_StimFreqMask[] { 
                        HHImpDef.e_StimFreqMask.ERFM_226HZ, 
                        HHImpDef.e_StimFreqMask.ERFM_CLICK, 
                        HHImpDef.e_StimFreqMask.ERFM_NONE,
                    });

            // When OrderValidValues returns one or less and this slot holds a real stimulus, NONE
            // is removed so the editor cannot clear what may be the last selected stimulus.
            if (OrderValidValues() <= 1 && curValue != HHImpDef.e_StimFreqMask.ERFM_NONE)
            {
                //no need to remove the current value since it is the one being set
                validValues.Remove(HHImpDef.e_StimFreqMask.ERFM_NONE);
            }



            // The as cast gives null if the property has another converter, and the next line
            // would then throw; propertyName must name a property that uses
            // TympStimulusTypeConverter.
            TympStimulusTypeConverter converter =
                (TypeConverterTool.GetTypeConverterForProperty(this, propertyName) as TympStimulusTypeConverter);
            converter.ValidValues = validValues;
        }
        private void StimulusTypesSelectionDecay_OptionsChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Same as <see cref="StimulusTypesSelection"/> with
        /// <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// Stimulus 1 property.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute("StimulusTypeStimulus1", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [TypeConverter(typeof(TympStimulusTypeConverter))]
        [PropertyOrderAttribute(1)]
        [DefaultValue(HHImpDef.e_StimFreqMask.ERFM_NONE)]
        [CLSCompliant(false)]
        public HHImpDef.e_StimFreqMask StimulusType1
        {
            get
            {
                // The getter refreshes the valid values on each read so the editor's choices
                // reflect the other slot's current value.
                GetValidValues(Values[0], "StimulusType1");
                return Values[0];
            }
            set
            {
                // Writes into the base array by reference, so Values must have at least two
                // elements.
                SetAndNotify(ref Values[0], value);
            }
        }
        /// <summary>
        /// Same as <see cref="StimulusTypesSelection"/> with
        /// <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// Stimulus 2 property.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute("StimulusTypeStimulus2", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        [TypeConverter(typeof(TympStimulusTypeConverter))]
        [PropertyOrderAttribute(2)]
        [DefaultValue(HHImpDef.e_StimFreqMask.ERFM_NONE)]
        [CLSCompliant(false)]
        public HHImpDef.e_StimFreqMask StimulusType2
        {
            get
            {
                GetValidValues(Values[1], "StimulusType2");
                return Values[1];
            }
            set
            {
                SetAndNotify(ref Values[1], value);
            }
        }
        /// <summary>
        /// Copies the array, so the clone's values can change without affecting this instance;
        /// handlers subscribed to this instance are not carried over.
        /// </summary>
        public override object Clone()
        {
            return new StimulusTypesSelectionDecay()
            {
                Values = this.Values.Clone() as HHImpDef.e_StimFreqMask[]
            }
            ;
        }
    }
}
