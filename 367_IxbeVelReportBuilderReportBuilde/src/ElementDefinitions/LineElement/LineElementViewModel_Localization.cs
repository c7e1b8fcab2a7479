/*
 * Supplies localized names for LineElementViewModel from its own resource set. A missing key
 * throws an exception instead of returning null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.LineElement
{
    public partial class LineElementViewModel
    {
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.LineElement.LineElementViewModel",
                typeof(LineElementViewModel).Assembly);

            public static string Name_Text() => GetText("Name_Text");

            public static string Name_Box() => GetText("Name_Box");

            /// <summary>
            /// Looked up in the current UI culture; a key missing in every culture raises
            /// InvalidOperationException.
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
