/*
 * Serves the localized texts of the response-table definition provider. Each static method reads
 * one fixed key from a ResourceManager bound to the provider's resources and returns the string
 * for the current UI culture. When the key is absent, the method throws InvalidOperationException
 * rather than returning null. The texts cover the element name and tag, the show-only-if-content
 * option, and the labels and descriptions of the ear, view mode and scale editors, including the
 * two scale option labels. Keys match the GenerateLangText attributes on
 * RemDataTableDefinitionProvider.
 */
using System;
using IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RemDataTable;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RemDataTable
{
    using System.Diagnostics.CodeAnalysis;

    // Nested in the provider, as the other providers' Lang, so that it hides the base class's Lang.
    public partial class RemDataTableDefinitionProvider
    {
    [ExcludeFromCodeCoverage]
    static class Lang
    {
        public static string RemDataTable()
        {
            // A null result means no culture in the fallback chain, up to the neutral resources,
            // has this key. The check turns that case into an exception naming the key, so callers
            // never receive null.
            var localized = _rm.GetString("RemDataTable");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: RemDataTable");
            }
            return localized;
        }

        public static string RemDataTable_Tag()
        {
            var localized = _rm.GetString("RemDataTable_Tag");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: RemDataTable_Tag");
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

        /// <summary>
        /// Label and description for the ear choice editor that the provider registers under
        /// RemDataTableEar.
        /// </summary>
        public static string Ear()
        {
            var localized = _rm.GetString("Ear");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: Ear");
            }
            return localized;
        }

        public static string EarDescription()
        {
            var localized = _rm.GetString("EarDescription");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: EarDescription");
            }
            return localized;
        }

        /// <summary>
        /// Label of the view mode editor. The key names the target type because the provider stores
        /// the chosen ViewModes value under RemDataTableTargetType.
        /// </summary>
        public static string TargetTypeTag()
        {
            var localized = _rm.GetString("TargetTypeTag");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: TargetTypeTag");
            }
            return localized;
        }

        public static string ScaleTag()
        {
            var localized = _rm.GetString("ScaleTag");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: ScaleTag");
            }
            return localized;
        }

        public static string TargetTypeDescription()
        {
            var localized = _rm.GetString("TargetTypeDescription");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: TargetTypeDescription");
            }
            return localized;
        }

        public static string ScaleDescription()
        {
            var localized = _rm.GetString("ScaleDescription");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: ScaleDescription");
            }
            return localized;
        }

        /// <summary>
        /// Display labels for the two Scale options. The stored values themselves are the enum
        /// member names "HL" and "SPL", set in the provider and unaffected by translation.
        /// </summary>
        public static string Scale_HL()
        {
            var localized = _rm.GetString("Scale_HL");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: Scale_HL");
            }
            return localized;
        }

        public static string Scale_SPL()
        {
            var localized = _rm.GetString("Scale_SPL");
            if (localized == null)
            {
                throw new InvalidOperationException("Could not find string resource with key: Scale_SPL");
            }
            return localized;
        }

        /// <summary>
        /// The base name is the provider's full type name, looked up in the provider's assembly.
        /// One static instance serves every method in this class.
        /// </summary>
        static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.RearPresentation.ReportElementDefinition.RemDataTable.RemDataTableDefinitionProvider", typeof(RemDataTableDefinitionProvider).Assembly);
    }
    }
}
