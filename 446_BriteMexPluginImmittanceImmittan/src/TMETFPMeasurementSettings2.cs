using System;
using System.ComponentModel;
using System.Xml.Serialization;

using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using HHImpDef = HHImpDef;

    /// <summary>
    /// ETFP measurement settings.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    public class TMETFPMeasurementSettings : MeasurementSettingsBase
	{
        /// <summary>
        /// Defaults match the DefaultValue attributes on the properties: speed 50, direction up,
        /// and a pressure range of -400 to 400.
        /// </summary>
        private short myPumpSpeed = 50;
        private HHImpDef.e_PumpDirection myPumpDirection = HHImpDef.e_PumpDirection.EPD_UP;
        /// <summary>
        /// Neither setter checks PressureMin against PressureMax, so the pair can be saved with min
        /// greater than max.
        /// </summary>
        private short myPressureMin = -400;
        private short myPressureMax = 400;

        /// <summary>
        /// Same as <see cref="Data.ModuleDefaultsManager.PressureExcursionOptions.PumpSpeed"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to BriteMex.Plugin.Immittance_ModuleDefs.xml
        /// </remarks>
        [GlobalizedProperty(
            "PumpSpeed",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsETFP",
            Category = "PumpSpeed")]
        [TypeConverter(typeof(PumpSpeedConverter))]
        [DefaultValue(50)]
        public short PumpSpeed
        {
            get
            {
                return myPumpSpeed;
            }
            set
            {
                // Notifies only on a real change, so setting the current speed raises no
                // measurement-settings event.
                if (myPumpSpeed != value)
                {
                    myPumpSpeed = value;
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
        [GlobalizedProperty(
            "PumpDirection",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsETFP",
            Category = "PumpSpeed")]
        [DefaultValue(HHImpDef.e_PumpDirection.EPD_UP)]
        [Browsable(false)]
        public HHImpDef.e_PumpDirection PumpDirection
        {
            get
            {
                return myPumpDirection;
            }
            set
            {
                if (myPumpDirection != value)
                {
                    myPumpDirection = value;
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
        [GlobalizedProperty(
            "PressureMin",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsETFP",
            Category = "PumpSpeed")]
        [DefaultValue(-400)]
        [Browsable(false)]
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
        [GlobalizedProperty(
            "PressureMax",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsETFP",
            Category = "PumpSpeed")]
        [DefaultValue(400)]
        [Browsable(false)]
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
                    OnMeasurementSettingsChanged();
                }
            }
        }
	}

    /// <summary>
    /// ETFP view settings.
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    public class TMETFPSettings : ViewSettingsBase
	{
	    /// <summary>
	    /// The only view option for ETFP; it has no default attribute, so it starts at the enum's
	    /// zero value.
	    /// </summary>
	    private TMSettings.TETFPXScale eexsTMEtfpXAxisScale;

        /// <summary>
        /// Same as TMSettings.TETFPXScale which is based off of <see cref="SettingsFile.TMImpETFPLocalSettings.eexsTMEtfpXAxisScale"/>
        /// with <see cref="GlobalizedPropertyAttribute"/>s and TypeConverter.
        /// </summary>
        /// <remarks>
        /// Changes will be saved to Software Settings.
        /// </remarks>
        [GlobalizedPropertyAttribute(
            "EexsTMEtfpXAxisScale",
            Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsETFP",
            Category = "TimeAxis")]
        [TypeConverter(typeof(ETFPConverter))]
        public TMSettings.TETFPXScale EexsTMEtfpXAxisScale
        {
            get
            {
                return eexsTMEtfpXAxisScale;
            }
            set
            {
                // Raises a view-settings change rather than a measurement change, so listeners
                // refresh the chart, not the test parameters.
                if (eexsTMEtfpXAxisScale != value)
                {
                    eexsTMEtfpXAxisScale = value;
                    OnSettingsChanged(new ViewSettingsChangeEventArgs());
                }
            }
        }
	}
}
