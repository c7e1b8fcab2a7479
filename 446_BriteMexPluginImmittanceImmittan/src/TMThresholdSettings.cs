/*
 * Holds the display options of the reflex threshold view: deflection-axis scale, setting and unit,
 * a remembered x-axis scale, and the selected threshold frequencies. Each setter stores a value
 * only when it differs from the current one and then raises OnSettingsChanged. The frequency
 * selection object's OptionsChanged event is forwarded to that same notification, so listeners see
 * a single kind of change. The scale and unit getters also reconfigure their type converters on
 * every read, so the choices offered for editing follow the current unit and the threshold probe
 * frequency.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;
    using System.Xml.Serialization;

    using BriteMex.Utility;

    using Interop.Settings;

    /// <summary>
    /// Settings class for TM Threshold view.
    /// </summary>
    [Serializable()]
    [CLSCompliant(false)]
    public class TMThresholdSettings : ViewSettingsBase
    {
        private TMSettings.TRxYSCale eryscTMRxThrYAxisScale;
        private TMSettings.TRxYSEtting eryseTMRxThrYAxisSetting;
        private TRefYUnitWrapped eryuTMRxThrYAxisUnit;
        private TMSettings.TRxFrqMask erfmTMRxThrFrqMask;
        private int tmThrXAxisScale_AutoSave;
        private TRxFrqMaskSelectionThreshold myTRxFrqMaskSelection = new TRxFrqMaskSelectionThreshold();

        /// <summary>
        /// Ctor of <see cref="TMThresholdSettings"/>.
        /// </summary>
        public TMThresholdSettings()
        {
            // Field initializers bypass the ErfmTMRxThrFrqMask setter, so the default selection
            // must be subscribed here. Without this line, edits to it would raise no settings
            // change.
            myTRxFrqMaskSelection.OptionsChanged += TRxFrqMaskSelectionOptionsChanged;
        }

        /// <summary>
        /// Relays any option change in the frequency selection as a settings change of this view,
        /// with new default event arguments.
        /// </summary>
        void TRxFrqMaskSelectionOptionsChanged(object sender, EventArgs e)
        {
            this.OnSettingsChanged(new ViewSettingsChangeEventArgs());
        }

        /// <summary>
        /// Y axis scale.
        /// </summary>
        [GlobalizedProperty("EryscTMRxThrYAxisScale", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsThreshold", Category = "DeflectionAxis")]
        [TypeConverter(typeof(TRxYSCaleConverter))]
        public TMSettings.TRxYSCale EryscTMRxThrYAxisScale
        {
            get
            {
                // The converter is fetched on each read and adjusted in place, so the scale factor
                // it applies matches the unit at the moment the property is read.
                var e = TypeConverterTool.GetTypeConverterForProperty(this, "EryscTMRxThrYAxisScale") as TRxYSCaleConverter;

                // Reading the EryuTMRxThrYAxisUnit property rather than its field also runs that
                // getter's converter setup, so one read of the scale refreshes both converters.
                // ERYU_UL selects the micro scale factor; every other unit selects milli.
                if (EryuTMRxThrYAxisUnit == TRefYUnitWrapped.ERYU_UL)
                {
                    e.SetScaleFactor(TRxYSCaleConverter.ScaleFactor.micro);
                }
                else
                {
                    e.SetScaleFactor(TRxYSCaleConverter.ScaleFactor.milli);
                }

                return eryscTMRxThrYAxisScale;
            }

            set
            {
                // Assigning the value already held is ignored and raises no event; the other
                // setters in this class follow the same rule.
                if (eryscTMRxThrYAxisScale != value)
                {
                    eryscTMRxThrYAxisScale = value;
                    this.OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary>
        /// Y axis setting.
        /// </summary>
        [GlobalizedProperty("EryseTMRxThrYAxisSetting", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsThreshold", Category = "Reflex Threshold")]
        [Browsable(false)]
        public TMSettings.TRxYSEtting EryseTMRxThrYAxisSetting
        {
            get
            {
                return eryseTMRxThrYAxisSetting;
            }

            set
            {
                if (eryseTMRxThrYAxisSetting != value)
                {
                    eryseTMRxThrYAxisSetting = value;
                    this.OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary>
        /// Y axis unit.
        /// </summary>
        [GlobalizedProperty("EryuTMRxThrYAxisUnit", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsThreshold", Category = "DeflectionAxis")]
        [TypeConverter(typeof(TRefYUnitWrappedConverter))]
        public TRefYUnitWrapped EryuTMRxThrYAxisUnit
        {
            get
            {
                var e = TypeConverterTool.GetTypeConverterForProperty(this, "EryuTMRxThrYAxisUnit") as TRefYUnitWrappedConverter;

                // At a threshold probe frequency of exactly 1000, the unit converter offers only
                // ERYU_MMHO. Any other frequency, for example 226, re-enables all units. The
                // stored unit is returned unchanged either way, so a unit chosen before the
                // frequency changed can remain.
                if (SettingsManager.Measurement.Threshold.ProbeFrequency == 1000)
                {
                    e.EnableOnly(TRefYUnitWrapped.ERYU_MMHO);
                }
                else
                {
                    e.EnableAll();
                }

                return eryuTMRxThrYAxisUnit;
            }

            set
            {
                if (eryuTMRxThrYAxisUnit != value)
                {
                    eryuTMRxThrYAxisUnit = value;
                    this.OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary> Saved scale for current unit </summary>
        // This setting is used to remember the user's choice of x axis scale(0 or 1) in each unit for the next time. (By default 
        // when the unit is changed, the scale is changed to a default value.)
        [GlobalizedProperty("TMThrXAxisScale_AutoSave", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsThreshold", Category = "Reflex Threshold")]
        [Browsable(false)]
        public int TMThrXAxisScale_AutoSave
        {
            get
            {
                return tmThrXAxisScale_AutoSave;
            }
            set
            {
                if (tmThrXAxisScale_AutoSave != value)
                {
                    tmThrXAxisScale_AutoSave = value;
                    this.OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary> Number of frequencies and frequencies </summary>
        [TypeConverter(typeof(ExpandableConverter<TRxFrqMaskSelectionThreshold>))]
        [GlobalizedProperty("ErfmTMRxThrFrqMask", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsThreshold", Category = "ThresholdTable")]
        public TRxFrqMaskSelectionThreshold ErfmTMRxThrFrqMask
        {
            get
            {
                return myTRxFrqMaskSelection;
            }
            set
            {
                //Detach the previously subscribed event
                if (myTRxFrqMaskSelection != null)
                {
                    myTRxFrqMaskSelection.OptionsChanged -= new EventHandler(TRxFrqMaskSelectionOptionsChanged);
                }

                // Null is accepted: the view then holds no selection object and this setter raises
                // no notification.
                myTRxFrqMaskSelection = value;

                if (myTRxFrqMaskSelection != null)
                {
                    // The handler is attached before Initialize runs, so any OptionsChanged raised
                    // during Initialize already reaches this view.
                    myTRxFrqMaskSelection.OptionsChanged += new EventHandler(TRxFrqMaskSelectionOptionsChanged);
                    myTRxFrqMaskSelection.Initialize(value);
                    this.OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }

        /// <summary> Returns the current reflex threshold frequecy. </summary>
        public bool[] GetReflexThresholdFrequencies(ILocalSettings iLocalSettings)
        {
            // The result has 16 slots, but this method sets only index 0 (500 Hz) and index 1 (1
            // kHz); all others stay false. For a mask holding both ERFM_1_KHZ and ERFM_500_HZ, the
            // array is true, true, followed by fourteen false. The array is allocated before the
            // null check, so a null argument throws before anything is read.
            bool[] threshFreq = new bool[16];
            if (iLocalSettings == null)
            {
                throw new ArgumentNullException("iLocalSettings", "Error in TMThresholdSettings.GetReflexThresholdFrequencies");
            }

            // The mask comes from the supplied local settings, not from this object's frequency
            // selection, and each flag is tested with a bitwise AND.
            TMSettings.TRxFrqMask mask = iLocalSettings.erfmTMRxThrFrqMask;
            if ((mask & TMSettings.TRxFrqMask.ERFM_1_KHZ) != 0)
                threshFreq[1] = true;
            if ((mask & TMSettings.TRxFrqMask.ERFM_500_HZ) != 0)
                threshFreq[0] = true;

            return threshFreq;
        }
    }
}
