/*
 * Serves the localized texts of the legend element's definition provider. Each static method looks
 * up one fixed key in a ResourceManager bound to the provider's resources and returns the string
 * for the current UI culture. A key with no entry makes the method throw instead of returning
 * null, so a missing resource surfaces at the first call. The keys are the same as those listed in
 * the GenerateLangText attributes on RearLegendDefinitionProvider.
 */
using System;
using IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearLegend;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearLegend
{
    using System.Diagnostics.CodeAnalysis;

    // Nested in the provider, as the other providers' Lang, so that it hides the base class's Lang.
    public partial class RearLegendDefinitionProvider
    {
    [ExcludeFromCodeCoverage]
    static class Lang
    {
        public static string RearLegend()
        {
            // GetString uses the current UI culture and falls back through parent cultures to the
            // neutral resources. It returns null only when no culture in that chain has the key,
            // and the check below turns that case into an exception naming the key.
            var localized = _rm.GetString("RearLegend");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: RearLegend");
            }
            return localized;
        }

        public static string RearLegendTag()
        {
            var localized = _rm.GetString("RearLegendTag");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: RearLegendTag");
            }
            return localized;
        }

        public static string ShowOnlyDisplayName()
        {
            var localized = _rm.GetString("ShowOnlyDisplayName");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
            }
            return localized;
        }

        public static string ShowOnlyDescription()
        {
            var localized = _rm.GetString("ShowOnlyDescription");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
            }
            return localized;
        }

        public static string HeaderTextDisplayName()
        {
            var localized = _rm.GetString("HeaderTextDisplayName");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: HeaderTextDisplayName");
            }
            return localized;
        }

        public static string HeaderTextDescription()
        {
            var localized = _rm.GetString("HeaderTextDescription");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: HeaderTextDescription");
            }
            return localized;
        }

        public static string DefaultHeaderText()
        {
            var localized = _rm.GetString("DefaultHeaderText");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: DefaultHeaderText");
            }
            return localized;
        }

        /// <summary>
        /// The base name is the provider's full type name, and resources are looked up in the
        /// provider's own assembly. One shared static instance serves every method in this class.
        /// </summary>
        static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RearLegend.RearLegendDefinitionProvider", typeof(RearLegendDefinitionProvider).Assembly);
    }
    }
}
