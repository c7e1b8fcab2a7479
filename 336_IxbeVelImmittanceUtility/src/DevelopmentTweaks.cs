namespace IxbeVel.Immittance.Utility
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// This static class defines flags that enable development-time
    /// tweaks that are not otherwise selectable in released code.
    /// They are accessible by putting an empty file with the
    /// appropriate name in the folder of the executing assembly.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class DevelopmentTweaks
    {
        /// <summary>
        /// Dictionary storage for investigated development tweak files. First value is file
        /// identifier and second is the tweak value.
        /// </summary>
        private static Dictionary<string, bool> _investigatedFiles = new Dictionary<string, bool>();

        /// <summary>
        /// Check if file is found.
        /// </summary>
        /// <param name="file">Filename.</param>
        /// <returns>Indication if file exists.</returns>
        private static bool IsFileThere(string file)
        {
            // The folder is that of this assembly, which may differ from the entry executable's
            // folder.
            string filename = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                file);

            // A marker saved with an added ".txt" extension, as some editors do, also counts.
            return File.Exists(filename) || File.Exists(filename + ".txt");
        }

        /// <summary>
        /// Gets value indicating if tweak is enabled.
        /// </summary>
        /// <param name="file">Filename.</param>
        /// <returns>Indication of development tweak.</returns>
        public static bool IsEnabled(string file)
        {
            // Every lookup holds this lock so the cache and its Add stay consistent across
            // threads.
            lock (_investigatedFiles)
            {
                if (_investigatedFiles.TryGetValue(file, out bool value))
                {
                    return value;
                }

                // Only the first lookup per name touches the disk; creating or deleting the marker
                // file later has no effect until the process restarts.
                value = IsFileThere(file);

                _investigatedFiles.Add(file, value);

                return value;
            }
        }

        /// <summary>
        /// Set tweak.
        /// </summary>
        /// <param name="file">Filename.</param>
        /// <param name="val">Value.</param>
        public static void Set(string file, bool val)
        {
            lock (_investigatedFiles)
            {
                // Set overrides or pre-empts the file check, so a set value wins over any marker
                // file for the rest of the process.
                if (_investigatedFiles.ContainsKey(file))
                {
                    _investigatedFiles[file] = val;
                }
                else
                {
                    _investigatedFiles.Add(file, val);
                }
            }
        }

        /// <summary>
        /// Zodiac development tweaks.
        /// </summary>
        public static bool ZodiacDevelopmentTweaks => IsEnabled("ZodiacDevelopmentTweaks");

        /// <summary>
        /// Fast demo device.
        /// </summary>
        public static bool FastDemoDevice
        {
            // Only this tweak can be changed in code; the others depend only on marker files.
            get => IsEnabled("ZodiacDevelopmentTweaks.FastDemoDevice");
            set => Set("ZodiacDevelopmentTweaks.FastDemoDevice", value);
        }

        /// <summary>
        /// Show NR screening curves.
        /// </summary>
        public static bool ShowNRScreeningCurves => IsEnabled("ZodiacDevelopmentTweaks.ShowNRScreeningCurves");

        /// <summary>
        /// Gets value indicating whether development tweak "JALTATEC_PE" is enabled.
        /// </summary>
        public static bool JALTATEC_PE => IsEnabled("JALTATEC_PE");
    }
}
