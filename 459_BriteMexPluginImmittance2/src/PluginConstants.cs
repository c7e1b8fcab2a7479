/*
 * Holds internal string identifiers, each a namespace-qualified name, for three immittance test
 * modalities and for the plugin itself.
 */
using NorsaVel.DataModel.Interface;

namespace BriteMex.Plugin.Immittance2
{
    static class PluginConstants
    {
        /// <summary>
        /// Because these are const, each value is copied into calling code at compile time.
        /// </summary>
        internal const string TympScreeningTm =
            "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm";

        internal const string ReflexThresholdTm =
            "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexThresholdTm";

        internal const string ReflexDecayTm =
            "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexDecayTm";

        internal const string Immittance2Plugin = "BriteMex.Plugin.Immittance2.Immittance2Plugin";
    }
}
