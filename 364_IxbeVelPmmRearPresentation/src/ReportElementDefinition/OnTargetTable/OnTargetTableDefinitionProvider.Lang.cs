/*
 * Looks up the localized texts that OnTargetTableDefinitionProvider needs for its tag, its name,
 * its show-only setting and its curve color editor. One shared ResourceManager reads the resources
 * embedded under the provider's full type name. Each method fetches a single fixed key for the
 * current UI culture and throws InvalidOperationException when that key yields no string. The keys
 * match the GenerateLangText attributes on the provider class.
 */
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.OnTargetTable
{
    public partial class OnTargetTableDefinitionProvider
    {
        /// <summary>
        /// Excluded from coverage; each member repeats the same lookup-and-throw pattern.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Initialized once, on first use of Lang. A resource file not embedded under the
            /// provider's full type name makes GetString throw MissingManifestResourceException
            /// instead of returning null.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager
                (typeof(OnTargetTableDefinitionProvider).FullName, typeof(OnTargetTableDefinitionProvider).Assembly);
            
            /// <summary>
            /// Tag text, read anew each time the provider's Tag property is read.
            /// </summary>
            public static string Tag()
            {
                var retVal = _rm.GetString("Tag");
                // An absent key comes back as null; throwing here names the key instead of letting
                // a null label through.
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: Tag" );
                return retVal;
            }
            
            /// <summary>
            /// Element name for the base constructor, so a missing key stops the provider from
            /// being constructed.
            /// </summary>
            public static string OnTargetTable_DisplayName()
            {
                var retVal = _rm.GetString("OnTargetTable_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: OnTargetTable_DisplayName" );
                return retVal;
            }
            
            /// <summary>
            /// The show-only name and description also go to the base constructor.
            /// </summary>
            public static string ShowOnlyDisplayName()
            {
                var retVal = _rm.GetString("ShowOnlyDisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName" );
                return retVal;
            }
            
            public static string ShowOnlyDescription()
            {
                var retVal = _rm.GetString("ShowOnlyDescription");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription" );
                return retVal;
            }
            
            /// <summary>
            /// Group title for the curve color editor; the next method gives its description.
            /// </summary>
            public static string CurveColor_DisplayName()
            {
                var retVal = _rm.GetString("CurveColor_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: CurveColor_DisplayName" );
                return retVal;
            }
            
            public static string CurveColor_Description()
            {
                var retVal = _rm.GetString("CurveColor_Description");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: CurveColor_Description" );
                return retVal;
            }
            
            /// <summary>
            /// The Curve 1 to 5 labels name the five color items.
            /// </summary>
            public static string Curve1_DisplayName()
            {
                var retVal = _rm.GetString("Curve1_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: Curve1_DisplayName" );
                return retVal;
            }
            
            public static string Curve2_DisplayName()
            {
                var retVal = _rm.GetString("Curve2_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: Curve2_DisplayName" );
                return retVal;
            }
            
            public static string Curve3_DisplayName()
            {
                var retVal = _rm.GetString("Curve3_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: Curve3_DisplayName" );
                return retVal;
            }
            
            public static string Curve4_DisplayName()
            {
                var retVal = _rm.GetString("Curve4_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: Curve4_DisplayName" );
                return retVal;
            }
            
            public static string Curve5_DisplayName()
            {
                var retVal = _rm.GetString("Curve5_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: Curve5_DisplayName" );
                return retVal;
            }
        }
    }
}
