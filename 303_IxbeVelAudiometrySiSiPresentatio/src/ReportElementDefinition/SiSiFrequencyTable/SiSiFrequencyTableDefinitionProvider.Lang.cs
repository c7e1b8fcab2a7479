/*
 * Reads the localized labels of the SISI frequency table definition provider from that provider's
 * embedded resources, with one method per key. Each method fails with InvalidOperationException
 * when its key cannot be found. The commented text after each method is the default value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiFrequencyTable
{
    public partial class SiSiFrequencyTableDefinitionProvider
    {
        /// <summary>
        /// The texts of this class's GenerateLangText attributes, read from its resources by key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Created once, on first use of Lang, from the provider's full type name and assembly,
            /// so only the resources compiled next to this provider are searched; culture fallback
            /// ends at the neutral resources.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(typeof(SiSiFrequencyTableDefinitionProvider).FullName, typeof(SiSiFrequencyTableDefinitionProvider).Assembly);

            /// <summary>
            /// The SisiTable key has the same name as a key of the plain SISI table provider, but
            /// it is read from this provider's own resources, so the two tables can hold different
            /// texts.
            /// </summary>
            public static string SisiTable() // "SISI Frequency Table"
            {
                string resource = _rm.GetString("SisiTable");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: SisiTable");
                return resource;
            }

            /// <summary>
            /// SISI_Tag keeps its underscore in both the method name and the key string, and the
            /// key must match the resource entry exactly.
            /// </summary>
            public static string SISI_Tag() // "Audiometry Other"
            {
                string resource = _rm.GetString("SISI_Tag");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: SISI_Tag");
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
            /// A null result means the key is absent from every culture the manager searched,
            /// including the neutral one; the exception names the key so the missing entry can be
            /// found.
            /// </summary>
            public static string DefaultHeaderText() // "SISI"
            {
                string resource = _rm.GetString("DefaultHeaderText");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: DefaultHeaderText");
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
