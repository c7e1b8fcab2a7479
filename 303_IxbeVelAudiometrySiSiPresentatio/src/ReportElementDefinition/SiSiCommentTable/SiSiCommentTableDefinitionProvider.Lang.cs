/*
 * Looks up the localized texts the SISI comment table definition provider shows, with one static
 * method per resource key. Each method asks a single shared resource manager for its key and
 * throws rather than return null. A key missing from the resources therefore shows up as an
 * exception at first use instead of an empty label. The trailing comment on each method gives the
 * default text of that key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiCommentTable
{
    public partial class SiSiCommentTableDefinitionProvider
    {
        /// <summary>
        /// The texts of this class's GenerateLangText attributes, read from its resources by key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the provider's full type name and the assembly is the provider's
            /// own, so lookups read the resources embedded beside the provider. GetString picks the
            /// current UI culture and falls back to the neutral resources before returning null.
            /// The manager is created once, when Lang is first used, and every method shares it.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(typeof(SiSiCommentTableDefinitionProvider).FullName, typeof(SiSiCommentTableDefinitionProvider).Assembly);

            /// <summary>
            /// Every method follows this pattern: a null from GetString means the key is absent in
            /// every culture searched, and the thrown message names that key.
            /// </summary>
            public static string Category() // "Audiometry Other"
            {
                string resource = _rm.GetString("Category");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Category");
                return resource;
            }

            public static string DefaultHeaderText() // "SISI Information"
            {
                string resource = _rm.GetString("DefaultHeaderText");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: DefaultHeaderText");
                return resource;
            }

            public static string ShowOnlyDisplayName() // "Show Only If content"
            {
                string resource = _rm.GetString("ShowOnlyDisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: ShowOnlyDisplayName");
                return resource;
            }

            public static string ShowOnlyDescription() // "Show element only if data is available"
            {
                string resource = _rm.GetString("ShowOnlyDescription");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: ShowOnlyDescription");
                return resource;
            }

            /// <summary>
            /// Key names belong to this provider's resources and have no underscore here; renaming
            /// a method's key also requires renaming the resource entry.
            /// </summary>
            public static string EarStateDisplayName() // "Ear"
            {
                string resource = _rm.GetString("EarStateDisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: EarStateDisplayName");
                return resource;
            }

            public static string EarStateDescription() // "Select ear to show data for"
            {
                string resource = _rm.GetString("EarStateDescription");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: EarStateDescription");
                return resource;
            }

            public static string HeaderTextDisplayName() // "Header Text"
            {
                string resource = _rm.GetString("HeaderTextDisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: HeaderTextDisplayName");
                return resource;
            }

            public static string HeaderTextDescription() // "Change Header Text"
            {
                string resource = _rm.GetString("HeaderTextDescription");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: HeaderTextDescription");
                return resource;
            }
        }
    }
}
