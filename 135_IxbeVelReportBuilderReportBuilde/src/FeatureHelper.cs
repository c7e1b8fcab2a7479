namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    public static class FeatureHelper
    {
        // Provides feature string with '.' separator.
        public static string GetFeature(FeatureCategory category, Features feature)
        {
            // Enum values are formatted by name, e.g. FileOperations and SaveToPdf give
            // "FileOperations.SaveToPdf", so renaming an enum member changes the logged feature
            // string.
            return string.Format("{0}.{1}", category, feature);
        }

        // Provides feature string with '.' separator.
        public static string GetFeature(FeatureCategory category, string feature)
        {
            // Takes a free-form feature name for features without an enum member; the text is used
            // as given, with no check for null or empty.
            return string.Format("{0}.{1}", category, feature);
        }
    }
}
