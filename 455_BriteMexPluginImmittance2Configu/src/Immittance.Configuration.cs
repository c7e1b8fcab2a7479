/*
 * Holds compile-time string constants, which is what lets the properties use them inside
 * attributes. ConfigNameSpace prefixes XmlRoot namespaces, ConfigResource is passed as the Table
 * of GlobalizedProperty, and the category names are passed as its Category.
 */
using BriteMex.Plugin.Immittance2.Configuration.ETFP;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    internal static class Constants
    {
        internal const string Immittance = "Immittance";
        /// <summary>
        /// Joined with a suffix in XmlRoot, for example with ".ETFPViewOptions".
        /// </summary>
        internal const string ConfigNameSpace = "BriteMex.Plugin.Immittance2.Configuration";

        /// <summary>
        /// Passed as the Table argument of GlobalizedProperty for every option.
        /// </summary>
        internal const string ConfigResource = "BriteMex.Plugin.Immittance2.Configuration.ConfigurationResource";
        internal const string AdmittanceAxisCategory = "AdmittanceAxisCategory";
        internal const string TympVoCategory = "TympVoCategory";
        internal const string TympMsCategory = "TympMsCategory";
        internal const string ManualTympMsCategory = "ManualTympMsCategory";
        internal const string ReflexScreeningVoCategory = "ReflexScreeningViewOptionsCategory";
        internal const string ReflexScreeningMsCategory = "ReflexScreeningMeasurementSettingsCategory";
        internal const string ReflexThresholdCategory = "ReflexThresholdCategory";
        internal const string ReflexDecayCategory = "ReflexDecayCategory";
        internal const string ETFPCategory = "ETFPCategory";
        internal const string DecayStimulusTimingCategory = "DecayStimulusTimingCategory";
        internal const string MiscCategory = "MiscCategory";
        internal const string MonitorCategory = "MonitorCategory";


    }
}
