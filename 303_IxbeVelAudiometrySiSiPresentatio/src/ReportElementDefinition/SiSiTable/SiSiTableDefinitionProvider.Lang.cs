/*
 * Gives the SISI table definition provider its localized labels, including the Left and Right ear
 * names, by reading its embedded resources with one method per key. A missing key raises an
 * InvalidOperationException that names it, so a wrong key fails at the first lookup instead of
 * producing a blank text. The trailing comment on each method is the default text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.Audiometry.SiSiPresentation.ReportElementDefinition.SiSiTable
{
    public partial class SiSiTableDefinitionProvider
    {
        /// <summary>
        /// The texts of this class's GenerateLangText attributes, read from its resources by key.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// One shared manager, built when Lang is first touched. The base name and assembly
            /// both come from the provider type, so renaming or moving the provider changes where
            /// the resources are looked for.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(typeof(SiSiTableDefinitionProvider).FullName, typeof(SiSiTableDefinitionProvider).Assembly);

            /// <summary>
            /// The key name is shared with the frequency table's provider, but the text is read
            /// from this provider's resources, so each table can name itself differently.
            /// </summary>
            public static string SisiTable() // "SISI Table"
            {
                string resource = _rm.GetString("SisiTable");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: SisiTable");
                return resource;
            }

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
            /// Left and Right are looked up in the current UI culture on every call; this class
            /// keeps no copy of the texts.
            /// </summary>
            public static string Left() // "Left"
            {
                string resource = _rm.GetString("Left");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Left");
                return resource;
            }

            public static string Right() // "Right"
            {
                string resource = _rm.GetString("Right");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: Right");
                return resource;
            }

            /// <summary>
            /// In this provider the ear setting's keys carry an underscore, EarState_DisplayName
            /// and EarState_Description, and the key passed to GetString must match the resource
            /// entry exactly.
            /// </summary>
            public static string EarState_DisplayName() // "Ear"
            {
                string resource = _rm.GetString("EarState_DisplayName");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: EarState_DisplayName");
                return resource;
            }

            public static string EarState_Description() // "Select ear to show data for."
            {
                string resource = _rm.GetString("EarState_Description");
                if (resource == null)
                    throw new InvalidOperationException(@"Could not find string resource with key: EarState_Description");
                return resource;
            }
        }
    }
}
