/*
 * Supplies the localized texts used by LineElementDefinitionProvider from the resource set named
 * after that class. Any key not found throws instead of returning null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.LineElement
{
    public partial class LineElementDefinitionProvider
    {
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Resolved once, when the nested class is first used; the base name must match the
            /// embedded resource name.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.LineElement.LineElementDefinitionProvider",
                typeof(LineElementDefinitionProvider).Assembly);

            public static string LineName() => GetText("LineName");

            public static string LineElementTag_Basic() => GetText("LineElementTag_Basic");

            public static string SettingHeadLine() => GetText("SettingHeadLine");

            public static string SettingHeadLine_Description() => GetText("SettingHeadLine_Description");

            /// <summary>
            /// One shared lookup, so every accessor fails the same way on a missing key.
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
