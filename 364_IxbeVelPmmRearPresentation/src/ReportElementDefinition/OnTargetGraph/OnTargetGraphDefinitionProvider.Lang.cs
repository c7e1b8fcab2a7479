/*
 * Looks up the localized texts that OnTargetGraphDefinitionProvider shows for its name, its tag
 * and its settings editors. One shared ResourceManager reads the resources embedded under the
 * provider's full type name. Each method fetches one fixed key for the current UI culture. When
 * that key yields no string, the method throws InvalidOperationException at the first call rather
 * than handing out a null label. The keys match the GenerateLangText attributes on the provider
 * class.
 */
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.Pmm.RearPresentation.ReportElementDefinition.OnTargetGraph
{
    public partial class OnTargetGraphDefinitionProvider
    {
        /// <summary>
        /// Kept out of coverage reports; every method below repeats one lookup-and-throw pattern.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Created once, when Lang is first used. The base name is the provider's full type
            /// name, so the resource file must be embedded under that name in the provider's
            /// assembly. If no resource set is found there, GetString throws
            /// MissingManifestResourceException instead of returning null.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager
                (typeof(OnTargetGraphDefinitionProvider).FullName, typeof(OnTargetGraphDefinitionProvider).Assembly);
            
            /// <summary>
            /// Element display name, passed to the base constructor, so a missing key makes
            /// constructing the provider throw.
            /// </summary>
            public static string OnTargetGraph()
            {
                var retVal = _rm.GetString("OnTargetGraph");
                // GetString returns null for an absent key; turning that into an exception that
                // names the key keeps null labels out of the editors.
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: OnTargetGraph" );
                return retVal;
            }
            
            /// <summary>
            /// Tag text, looked up again every time the provider's Tag property is read.
            /// </summary>
            public static string OnTargetGraphTag_PMM()
            {
                var retVal = _rm.GetString("OnTargetGraphTag_PMM");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: OnTargetGraphTag_PMM" );
                return retVal;
            }
            
            /// <summary>
            /// Title of the curve visibility editor group; the next method gives its description.
            /// </summary>
            public static string CurveVisibility_DisplayName()
            {
                var retVal = _rm.GetString("CurveVisibility_DisplayName");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_DisplayName" );
                return retVal;
            }
            
            public static string CurveVisibility_Description()
            {
                var retVal = _rm.GetString("CurveVisibility_Description");
                if (retVal == null) throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_Description" );
                return retVal;
            }
            
            /// <summary>
            /// Title of the curve color editor group; the next method gives its description.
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
            /// The Curve 1 to 5 labels are shared by the color item and the visibility item with
            /// the same curve number.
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
            
            /// <summary>
            /// The show-only name and description go to the base constructor along with the bool
            /// editor factory, so they are also read during construction.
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
        }
    }
}
