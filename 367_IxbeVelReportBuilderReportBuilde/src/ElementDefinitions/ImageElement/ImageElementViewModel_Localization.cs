/*
 * Supplies the localized display name of the image element from the resource set named after
 * ImageElementViewModel. A missing key throws an exception instead of returning null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement
{
    public partial class ImageElementViewModel
    {
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Created once, on first use of the nested class, and shared by all image elements.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement.ImageElementViewModel",
                typeof(ImageElementViewModel).Assembly);

            public static string Name()
            {
                string text = _rm.GetString("Name");
                // Fails loudly here, so DisplayName never comes back as null.
                if (text == null)
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                return text;
            }
        }
    }
}
