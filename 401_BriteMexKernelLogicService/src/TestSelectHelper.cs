namespace BriteMex.Kernel.Logic.Service
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using BriteMex.Diagnostics;
    using BriteMex.Plugin;

    /// <summary>
    /// Provides supporting functionality around <see cref="ServiceInterface"/> calls associated with user test selection.
    /// </summary>
    public class TestSelectHelper
    {
        /// <summary>
        /// The cached list of factory default tests.
        /// </summary>
        private static List<string> factoryDefaultTests;

        /// <summary>
        /// Gets the available plugins.
        /// </summary>
        /// <param name="pluginTypeNames">
        /// The plugin type names for each available plugin (may be assigned as both <b>out</b> parameters and as return types).
        /// </param>
        /// <param name="pluginFriendlyNames">
        /// The "friendly" names for each available plugin (may be assigned as both <b>out</b> parameters and as return types).
        /// </param>
        /// <param name="activeNumber">
        /// Currently active plugin number.
        /// </param>
        public static void GetPluginInformation(
            out string[] pluginTypeNames,
            out string[] pluginFriendlyNames,
            out int activeNumber)
        {
            // Stays 0 when no enabled plugin matches the active text, so callers cannot tell
            // "first plugin" from "no match".
            activeNumber = 0;
            List<string> typeNames = new List<string>();
            List<string> friendlyNames = new List<string>();

            string activePluginText = service.ActivePluginText;
            // Counts only enabled plugins, so activeNumber is a position in the returned arrays,
            // not in service.Plugins.
            int index = 0;
            foreach (var p in service.Plugins)
            {
                if (!p.Disabled)
                {
                    typeNames.Add(p.TypeName);
                    friendlyNames.Add(p.Meta.Text);

                    if (activePluginText == p.Meta.Text)
                    {
                        activeNumber = index;
                    }

                    index++;
                }
            }

            pluginTypeNames = typeNames.ToArray();
            pluginFriendlyNames = friendlyNames.ToArray();
        }

        /// <summary>
        /// Gets the user specified tests.
        /// </summary>
        /// <param name="userSpecifiedTestsOut">
        /// The user specified tests (may be assigned as both <b>out</b> parameters and as return types).
        /// </param>
        /// <param name="factoryDefaultTestsOut">
        /// The factory default tests (may be assigned as both <b>out</b> parameters and as return types).
        /// </param>
        /// <param name="pluginTypeName">
        /// The plugin type name.
        /// </param>
        public static void GetUserTestFiles(
            out string[] userSpecifiedTestsOut,
            out string[] factoryDefaultTestsOut,
            string pluginTypeName)
        {
            List<string> userSpecified = new List<string>();
            List<string> personalRootFolderDefaulted = new List<string>();
            List<string> factoryDefaults = new List<string>();

            // An unknown plugin type name leaves this empty, and both output arrays come back
            // empty.
            var aliases = new string[0];

            foreach (var p in service.Plugins)
            {
                // Only the first plugin with this type name supplies the aliases.
                if (p.TypeName == pluginTypeName)
                {
                    aliases = p.Meta.Alias;
                    break;
                }
            }

            foreach (var alias in aliases)
            {
                // Each alias is searched under the factory, personal and shared roots, in that
                // order. Only the personal root falls back to the shared folder path when no
                // global value is set.
                InitPathArray(new GetGlobalValueNotification(GlobalValue.FactoryDefaultRootFolderPath), alias, factoryDefaults, null);
                InitPathArray(new GetGlobalValueNotification(GlobalValue.PersonalRootFolderPath), alias, userSpecified, service.MeasurementData.DefaultSharedFolderFilePath);
                InitPathArray(new GetGlobalValueNotification(GlobalValue.SharedRootFolderPath), alias, personalRootFolderDefaulted, null);
            }

            // Shared-folder files are merged into the user list only when the exact full path is
            // not already there. Duplicates already inside the user list are kept.
            foreach (var defaulted in personalRootFolderDefaulted)
            {
                if (!userSpecified.Contains(defaulted))
                {
                    userSpecified.Add(defaulted);
                }
            }

            // Both lists use the natural order of CompareStrings, so "Test2" sorts before
            // "Test10".
            userSpecified.Sort(CompareStrings);
            factoryDefaults.Sort(CompareStrings);
            userSpecifiedTestsOut = userSpecified.ToArray();
            factoryDefaultTestsOut = factoryDefaults.ToArray();
        }

        /// <summary>
        /// Gets the factory default tests.
        /// </summary>
        /// <returns>
        /// List of strings
        /// </returns>
        private static List<string> GetFactoryDefaultTests()
        {
            // Built once and reused for the process lifetime, so factory files added to the
            // folders later are not seen when tracking.
            if (factoryDefaultTests != null)
            {
                return factoryDefaultTests;
            }

            factoryDefaultTests = new List<string>();
            // Covers every plugin, including disabled ones, unlike GetPluginInformation.
            foreach (var p in service.Plugins)
            {
                foreach (var alias in p.Meta.Alias)
                {
                    InitPathArray(new GetGlobalValueNotification(GlobalValue.FactoryDefaultRootFolderPath), alias, factoryDefaultTests, null);
                }
            }

            return factoryDefaultTests;
        }

        /// <summary>
        /// Loads the specified file as the active options file.
        /// </summary>
        /// <param name="filePath">
        /// The file path.
        /// </param>
        /// <exception cref="System.ArgumentException">The filepath is null or empty.</exception>
        /// <exception cref="System.ApplicationException">The user test was not found.</exception>
        public static void LoadUserTest(string filePath)
        {
            // Both checks run before the load request, so a bad path never reaches the plugin.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("The filepath is null or empty.");
            }

            if (!File.Exists(filePath))
            {
                throw new ApplicationException(string.Format("The user test was not found: {0}", filePath));
            }

            service.SendNotification(new LoadOptionRequestNotification(filePath));

            if (service.ActivePlugin.ConnectionState != ConnectionStates.Ready)
            {
                service.ActivePlugin.ConnectionState = ConnectionStates.Ready;
            }

            TrackUserTestLoaded(filePath);
        }

        /// <summary>
        /// Tracks the specified file, by performing the necessary actions in the <see cref="TrackingAnalyst"/>
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public static void TrackUserTestLoaded(string filePath)
        {
            string trackString;
            // Matches the exact full path string as produced by FileInfo.FullName, so a
            // differently written path to a factory file counts as user specified.
            if (GetFactoryDefaultTests().Contains(filePath))
            {
                // Factory tests are tracked by file name, e.g. "KernelUserTestLoaded.Tone"; all
                // other files share one tracking key.
                trackString = string.Format("KernelUserTestLoaded.{0}", Path.GetFileNameWithoutExtension(filePath));
            }
            else
            {
                trackString = "KernelUserTestLoaded.User specified test";
            }

            TrackingAnalyst.Instance.TrackFeature(trackString);
        }

        /// <summary>
        /// Gets the service instance, as a convenience to this class.
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        private static ServiceInterface service
        {
            get
            {
                return ServiceInterface.Instance;
            }
        }

        /// <summary>
        /// Initialises the path array.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="subPath">The sub path.</param>
        /// <param name="items">The items.</param>
        /// <param name="defaultValue">Specify a default return value if the notification has no informaion.</param>
        private static void InitPathArray(GetGlobalValueNotification notification, string subPath, List<string> items, string defaultValue)
        {
            service.SendNotification(notification);
            // A null global value falls back to defaultValue; an empty result skips the folder
            // entirely.
            string val = notification.Value != null ? notification.Value.ToString() : defaultValue;
            if (!string.IsNullOrEmpty(val))
            {
                // With subPath "Audio" and root "C:\Root" this gives "C:\Root\Audio\". An empty
                // subPath uses the root as it is.
                string path = val + (string.IsNullOrEmpty(subPath) ? string.Empty : @"\" + subPath + @"\");
                OdsTrace.Instance.WriteVerbose(string.Format("{0}: {1}", notification.Key, path));

                if (Directory.Exists(path))
                {
                    var di = new DirectoryInfo(path);
                    // Only files directly in the folder with the OTOset extension are collected;
                    // subfolders are not searched.
                    foreach (var file in di.GetFiles("*.OTOset"))
                    {
                        items.Add(file.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a number from the string, starting at the specified index.  Used while parsing file names, chars without digit elemnts are ignored.
        /// </summary>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <returns>
        /// The created number string.
        /// </returns>
        private static string CreateDigitString(int index, string fileName)
        {
            string ret = string.Empty;
            // Returns an empty string when the character at index is not a digit or index is past
            // the end.
            while (fileName.Length > index && Char.IsDigit(fileName[index]))
            {
                ret += fileName[index];
                index++;
            }

            return ret;
        }

        /// <summary>
        /// Compares integers in strings.
        /// </summary>
        /// <param name="index">
        /// The current index.
        /// </param>
        /// <param name="fileName1">
        /// The first file name.
        /// </param>
        /// <param name="fileName2">
        /// The second file name.
        /// </param>
        /// <returns>
        /// The result of the comparison.
        /// </returns>
        private static int CompareInt(int index, string fileName1, string fileName2)
        {
            string i1 = CreateDigitString(index, fileName1);
            string i2 = CreateDigitString(index, fileName2);
            // A longer digit run counts as larger, so "9" < "10", and leading zeros count too:
            // "010" > "99".
            if (i1.Length < i2.Length)
            {
                return -1;
            }
            else if (i1.Length > i2.Length)
            {
                return 1;
            }

            // Runs of equal length are compared digit by digit, which matches numeric order.
            for (int i = 0; i < i1.Length; i++)
            {
                if (i1[i] < i2[i])
                {
                    return -1;
                }
                else if (i1[i] > i2[i])
                {
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Compares strings.
        /// </summary>
        /// <param name="fileName1">
        /// The first file name.
        /// </param>
        /// <param name="fileName2">
        /// The second file name.
        /// </param>
        /// <returns>
        /// The compare result.
        /// </returns>
        private static int CompareStrings(string fileName1, string fileName2)
        {
            int index1 = 0, index2 = index1, index = index2;
            while (true)
            {
                // When either name runs out, names of equal length count as equal, even if some
                // skipped characters differed. Otherwise the longer name sorts last.
                if ((fileName1.Length <= index) || (fileName2.Length <= index))
                {
                    if (fileName1.Length == fileName2.Length)
                    {
                        return 0;
                    }
                    else
                    {
                        return fileName1.Length > index
                            ? 1
                            : -1;
                    }
                }
                else
                {
                    index1 = index;
                    index2 = index;

                    // At the same position a digit sorts before any non-digit.
                    if (Char.IsDigit(fileName1[index1]) && !Char.IsDigit(fileName2[index2]))
                    {
                        return -1;
                    }
                    else if (!Char.IsDigit(fileName1[index1]) && Char.IsDigit(fileName2[index2]))
                    {
                        return 1;
                    }

                    // Only letter-to-letter and digit-to-digit pairs are compared. Other pairs,
                    // such as punctuation or a letter against a space, are skipped without
                    // affecting order.
                    if (Char.IsLetter(fileName1[index1]) && Char.IsLetter(fileName2[index2]))
                    {
                        if (fileName1[index1] != fileName2[index2])
                        {
                            // Letters are compared as strings, using the current culture rather
                            // than character codes.
                            return fileName1[index1].ToString().CompareTo(fileName2[index2].ToString());
                        }
                    }
                    else if (Char.IsDigit(fileName1[index1]) && Char.IsDigit(fileName2[index2]))
                    {
                        // Equal numbers return 0 here, and the loop then advances one character at
                        // a time through the rest of the run.
                        int res = CompareInt(index, fileName1, fileName2);
                        if (res != 0)
                        {
                            return res;
                        }
                    }
                }

                index++;
            }
        }
    }
}
