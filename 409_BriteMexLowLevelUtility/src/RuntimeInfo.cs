using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// The languages the program runs in.
    /// </summary>
    public static class RuntimeInfo
    {
        /// <summary>
        /// Name of the current UI language, e.g. "en" or "de".
        /// </summary>
        public static string CurrentLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
        }

        /// <summary>
        /// The folder name of the current UI language (as the satellite folders are named).
        /// </summary>
        public static string CurrentLanguageFolderName
        {
            get { return CurrentLanguage; }
        }

        /// <summary>
        /// US English (LCID 1033, the language of the resources built in, as Plugin.GetSupportedLanguages
        /// and the options' "English (Developer)" entry have it), plus every culture that has a folder
        /// next to the assembly holding its satellite resources.
        /// </summary>
        public static IEnumerable<CultureInfo> GetSupportedLanguages(Assembly assembly)
        {
            var cultures = new List<CultureInfo> { CultureInfo.GetCultureInfo(1033) };
            string directory = Path.GetDirectoryName(assembly.Location);
            string satellite = assembly.GetName().Name + ".resources.dll";
            foreach (string folder in Directory.GetDirectories(directory))
            {
                if (!File.Exists(Path.Combine(folder, satellite)))
                    continue;
                try
                {
                    CultureInfo culture = CultureInfo.GetCultureInfo(Path.GetFileName(folder));
                    if (!cultures.Contains(culture))
                        cultures.Add(culture);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return cultures;
        }
    }
}
