/*
 * Names of the XML attributes that the property builders read from configuration elements. For
 * example, DefaultDir is read by DirectoryCollectionBuilder and PropertyDefault by
 * TextPropertyBuilder. Each getter returns the same literal on every call, so changing a string
 * here changes what every reader looks for.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
    public static class PropertyAttributeNames
    {
        public static string EditorType => "EditorType";

        public static string PropertyDefault => "PropertyDefault";

        public static string DefaultDir => "DefaultDir";

        public static string Description => "Description";
        public static string DisplayValue => "DisplayValue";

        public static string IsVisible => "IsVisible";

        public static string IsReadonly => "IsReadonly";

        /// <summary>
        /// PropertyCollectionBuilder groups elements by this attribute, although it uses the same
        /// literal inline rather than this member.
        /// </summary>
        public static string PropertyName => "PropertyName";

        public static string PropertyOption => "PropertyOption";

        public static string PropertySelection => "PropertySelection";

        public static string Includes => "Includes";

        public static string Excludes => "Excludes";

        public static string InstallCondition => "InstallCondition";

        public static string IsSelected => "IsSelected";
    }
}
