/*
 * Holds the decay view settings: the deflection-axis scale, setting and unit, the X-axis scale, an
 * auto-save value, and a frequency mask selection object. Each property setter stores the new
 * value and raises OnSettingsChanged only when the value really differs. The scale and unit
 * getters also configure their own type converters each time they are read, so the choices an
 * editor shows follow the current unit and the decay probe frequency. The frequency mask selection
 * is a child object whose OptionsChanged event is forwarded as a view-settings change;
 * GetReflexDecayFrequencies turns the mask held in local settings into a per-frequency bool array.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Interop.Settings;

using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using HHImpDef = HHImpDef;

    /// <summary>
    /// Decay view settings.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    public class TMDecaySettings : ViewSettingsBase
	{
        private TMSettings.TRxYSCale eryscTMRxDyYAxisScale;
        private TMSettings.TRxYSEtting eryseTMRxDyYAxisSetting;
        private TRefYUnitWrapped eryuTMRxDyYAxisUnit;
        private TMSettings.TImpXScale eixuTMRxDyXAxisScale;
        private int tmDecayXAxisScale_AutoSave;
        private TMSettings.TRxFrqMask erfmTMRxDeFrqMask;
        private TRxFrqMaskSelectionDecay tRxFrqMaskSelection = new TRxFrqMaskSelectionDecay();
        /// <summary>
        /// Backing store for ErfmTMRxDeFrqMask; it starts as a fresh instance so the constructor
        /// has an object to subscribe to.
        /// </summary>
        private TRxFrqMaskSelectionDecay myTRxFrqMaskSelection = new TRxFrqMaskSelectionDecay();

        /// <summary>
        /// The field initializer bypasses the ErfmTMRxDeFrqMask setter, so the handler must be
        /// attached here; without it, toggling the default selection would raise no view-settings
        /// change.
        /// </summary>
        public TMDecaySettings()
        {
            myTRxFrqMaskSelection.OptionsChanged += TRxFrqMaskSelectionOptionsChanged;
        }

        /// <summary>
        /// Forwards any option change in the current frequency mask selection as a change of these
        /// view settings.
        /// </summary>
        private void TRxFrqMaskSelectionOptionsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(new ViewSettingsChangeEventArgs());
        }


        /// <summary>
        /// Same as <see cref="BriteMex.Plugin.Immittance.LegacyImporter.GraywolfSettings.DecayXAxisSettings.DecayXAxisSetting.eryscTMRxDyYAxisScale"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to Software Settings.
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "EryscTMRxDyYAxisScale",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay",
            Category = "DeflectionAxis")]
        [TypeConverter(typeof(TRxYSCaleConverter))]
        public TMSettings.TRxYSCale EryscTMRxDyYAxisScale
        {
            // Reading this property has a side effect: before returning the stored scale, it sets
            // the converter's scale factor from the current unit. ERYU_UL gives micro; any other
            // unit gives milli. Reading EryuTMRxDyYAxisUnit here also runs that getter's converter
            // setup.
            get
            {
                TRxYSCaleConverter converter = (TypeConverterTool.GetTypeConverterForProperty(this, "EryscTMRxDyYAxisScale") as TRxYSCaleConverter);
                if (EryuTMRxDyYAxisUnit == TRefYUnitWrapped.ERYU_UL)
                {
                    converter.SetScaleFactor(TRxYSCaleConverter.ScaleFactor.micro);
                }
                else
                {
                    converter.SetScaleFactor(TRxYSCaleConverter.ScaleFactor.milli);
                }
                return eryscTMRxDyYAxisScale;
            }
            set
            {
                // The equality check means that assigning the same scale again raises no change
                // event.
                if (eryscTMRxDyYAxisScale != value)
                {
                    eryscTMRxDyYAxisScale = value;
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }
        /// <summary>
        /// Same as <see cref="BriteMex.Plugin.Immittance.LegacyImporter.GraywolfSettings.DecayXAxisSettings.DecayXAxisSetting.eryseTMRxDyYAxisSetting"/>.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to Software Settings.
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "EryseTMRxDyYAxisSetting",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay",
            Category = "Reflex Decay")]
        [Browsable(false)]
        public TMSettings.TRxYSEtting EryseTMRxDyYAxisSetting
        {
            get
            {
                return eryseTMRxDyYAxisSetting;
            }
            // Like the other setters, this one notifies only when the value actually changes.
            set
            {
                if (eryseTMRxDyYAxisSetting != value)
                {
                    eryseTMRxDyYAxisSetting = value;
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }
        /// <summary>
        /// Same as <see cref="BriteMex.Plugin.Immittance.LegacyImporter.GraywolfSettings.DecayXAxisSettings.DecayXAxisSetting.eryuTMRxDyYAxisUnit"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to Software Settings.
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "EryuTMRxDyYAxisUnit",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay",
            Category = "DeflectionAxis")]
        [TypeConverter(typeof(TRefYUnitWrappedConverter))]
        public TRefYUnitWrapped EryuTMRxDyYAxisUnit
        {
            // Before returning the unit, this getter narrows the converter's choices from the
            // decay probe frequency held in SettingsManager. Only the offered choices change; the
            // stored unit is returned as it is, even when it is not ERYU_MMHO.
            get
            {
                TRefYUnitWrappedConverter converter = (TypeConverterTool.GetTypeConverterForProperty(this, "EryuTMRxDyYAxisUnit") as TRefYUnitWrappedConverter);
                if (SettingsManager.Measurement.Decay.ProbeFrequency == 1000)
                {
                    //if the probe frequency is set to 1Khz then the only valid unit of measurement is Mhos so we restict it here
                    converter.EnableOnly(TRefYUnitWrapped.ERYU_MMHO);
                }
                else
                {
                    // For any probe frequency other than 1000, every unit is offered again,
                    // undoing an earlier restriction on the same converter.
                    converter.EnableAll();
                }
                return eryuTMRxDyYAxisUnit;
            }
            set
            {
                if (eryuTMRxDyYAxisUnit != value)
                {
                    eryuTMRxDyYAxisUnit = value;
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }
        /// <summary>
        /// Same as <see cref="TMSettings.TImpXScale "/> which is based on <see cref="BriteMex.Plugin.Immittance.LegacyImporter.GraywolfSettings.DecayXAxisSettings.DecayXAxisSetting.eixuTMRxDyXAxisScale"/>.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "EixuTMRxDyXAxisScale",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay",
            Category = "Reflex Decay")]
        [Browsable(false)]
        public TMSettings.TImpXScale EixuTMRxDyXAxisScale
        {
            // Not browsable, so it is only read and written in code or through serialization.
            get
            {
                return eixuTMRxDyXAxisScale;
            }
            set
            {
                if (eixuTMRxDyXAxisScale != value)
                {
                    eixuTMRxDyXAxisScale = value;
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }
        /// <summary>
        /// There was not an editor for some reason but there was a setting visiable to user in legacy SW so
        /// it is not browsable.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "TMDecayXAxisScale_AutoSave",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay",
            Category = "Reflex Decay")]
        [Browsable(false)]
        public int TMDecayXAxisScale_AutoSave
        {
            get
            {
                return tmDecayXAxisScale_AutoSave;
            }
            // A plain int; any value is accepted, and a change event fires only when it differs
            // from the stored one.
            set
            {
                if (tmDecayXAxisScale_AutoSave != value)
                {
                    tmDecayXAxisScale_AutoSave = value;
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary>
        /// Same as <see cref="TMSettings.TRxFrqMask"/> which is based off of
        /// <see cref="BriteMex.Plugin.Immittance.LegacyImporter.GraywolfSettings.DecayXAxisSettings.DecayXAxisSetting.erfmTMRxDeFrqMask"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [TypeConverter(typeof(ExpandableConverter<TRxFrqMaskSelectionDecay>))]
        [GlobalizedPropertyAttribute(
            "ErfmTMRxDeFrqMask",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay",
            Category = "DecayTable")]
        public TRxFrqMaskSelectionDecay ErfmTMRxDeFrqMask
        {
            // Returns the live selection object, not a copy, so edits through it reach this object
            // by way of the forwarded OptionsChanged event.
            get
            {
                return myTRxFrqMaskSelection;
            }
            set
            {
                // Detach from the old selection first, so an instance that has been replaced no
                // longer raises changes on these settings.
                if (myTRxFrqMaskSelection != null)
                {
                    myTRxFrqMaskSelection.OptionsChanged -= TRxFrqMaskSelectionOptionsChanged;
                }
                myTRxFrqMaskSelection = value;
                // Assigning null leaves no subscription and raises no change event.
                if (myTRxFrqMaskSelection != null)
                {
                    myTRxFrqMaskSelection.OptionsChanged += TRxFrqMaskSelectionOptionsChanged;
                    // Initialize receives the same object that was just stored, after the handler
                    // has been attached.
                    myTRxFrqMaskSelection.Initialize(value);
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary>
        /// Maps the frequency mask from the given local settings, not from this object's fields, to
        /// a 16-entry array. Indices 0 through 7 stand for RFM_63HZ through RFM_8KHZ in ascending
        /// order; indices 8 through 15 stay false. For example, a mask with RFM_1KHZ and RFM_4KHZ
        /// set yields true at indices 4 and 6 only.
        /// </summary>
        public bool[] GetReflexDecayFrequencies(ILocalSettings iLocalSettings)
        {
            bool[] myRFQMask = new bool[16];
            
            
            // This check runs before any read, so a null argument throws ArgumentNullException
            // instead of a null dereference.
            if (iLocalSettings == null)
                throw new ArgumentNullException(nameof(iLocalSettings), "Error in " + nameof(TMDecaySettings) + ".GetReflexDecayFrequencies");

            TMSettings.TRxFrqMask RFQMask = iLocalSettings.erfmTMRxDeFrqMask;


            // Each flag is tested on its own with a bitwise AND, so any combination maps
            // correctly; mask bits outside these eight flags are ignored.
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_8KHZ) != 0)
                myRFQMask[7] = true;
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_4KHZ) != 0)
                myRFQMask[6] = true;
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_2KHZ) != 0)
                myRFQMask[5] = true;
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_1KHZ) != 0)
                myRFQMask[4] = true;
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_500HZ) != 0)
                myRFQMask[3] = true;
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_250HZ) != 0)
                myRFQMask[2] = true;
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_125HZ) != 0)
                myRFQMask[1] = true;
            if ((RFQMask & TMSettings.TRxFrqMask.RFM_63HZ) != 0)
                myRFQMask[0] = true;


            // A zero mask returns sixteen false entries.
            return myRFQMask;
        }
	}

    /// <summary>
    /// Decay frequency mask selection.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Immittance.ImmittanceSettings")]
    public class TRxFrqMaskSelectionDecay : TRxFrqMaskSelectionBase
    {
        /// <summary>
        /// Same as <see cref="TMSettings.TRxFrqMask"/> with
        /// <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedPropertyAttribute("strEnumERFM_500HZ", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        public bool Val0
        {
            // Reads slot 0 of the inherited Values array; its label comes from the
            // strEnumERFM_500HZ resource key.
            get
            {
                return Values[0];
            }
            set
            {
                // The array slot is passed by reference, so the base helper writes the element in
                // place.
                SetAndNotify(ref Values[0], value);
            }
        }
        /// <summary>
        /// Same as <see cref="TMSettings.TRxFrqMask"/> with
        /// <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedPropertyAttribute("strEnumERFM_1KHZ", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon")]
        public bool Val1
        {
            // Reads slot 1 of Values; its label comes from the strEnumERFM_1KHZ resource key.
            get
            {
                return Values[1];
            }
            set
            {
                SetAndNotify(ref Values[1], value);
            }
        }

        /// <summary>
        /// Builds a new TRxFrqMaskSelectionDecay and fills it from this one through Initialize, so
        /// the result is a distinct object rather than this instance.
        /// </summary>
        public override object Clone()
        {
            var obj = new TRxFrqMaskSelectionDecay();
            obj.Initialize(this);
            return obj;
        }

    }
}
