/*
 * Supplies the localized texts used by ImageElementDefinitionProvider, looked up by key in the
 * resource set named after that class. Any missing key raises an exception instead of returning
 * null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement
{
    public partial class ImageElementDefinitionProvider
    {
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Created once per AppDomain, when the nested class is first used; each lookup uses
            /// the current UI culture and falls back to the neutral resources.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement.ImageElementDefinitionProvider",
                typeof(ImageElementDefinitionProvider).Assembly);

            public static string ImageName() => GetText("ImageName");

            public static string ImageEditor_DisplayName() => GetText("ImageEditor_DisplayName");

            public static string ImageEditor_Description() => GetText("ImageEditor_Description");

            public static string ImageOpenDialogFilter() => GetText("ImageOpenDialogFilter");

            public static string ImageOpenDialogTitle() => GetText("ImageOpenDialogTitle");

            public static string ImageElementTag_Basic() => GetText("ImageElementTag_Basic");

            /// <summary>
            /// Shared by every accessor, so a key absent from all cultures fails loudly at the
            /// first call that needs it.
            /// </summary>
            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                return text;
            }
        }
    }
}
