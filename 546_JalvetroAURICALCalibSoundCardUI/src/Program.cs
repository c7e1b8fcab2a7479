/*
 * Starts the tray application. A second running copy is refused, and the command line decides
 * between a conditional and a manual start. The trace log is named, the UI culture chosen, and
 * FormMain run. One argument containing CONDITIONAL, in any case, exits at once when the persisted
 * Enable flag is false; any other argument count sets the flag again and saves it. SetLanguage
 * reads a language from the current user's registry and matches it against the cultures the
 * assembly supports.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Jalvetro.AURICALCalibSoundCard.Logic;
using Jalvetro.AURICALCalibSoundCard.Logic.Properties;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using Microsoft.Win32;

namespace Jalvetro.AURICALCalibSoundCard.UI
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            bool conditional = false;
           
            // Identify Module
            string assemblyName = AppDomain.CurrentDomain.FriendlyName.Split('.')[0];

            // Only one instance.
            if (Process.GetProcessesByName(assemblyName, Environment.MachineName).Length > 1)
            {
                // The count includes this process, so more than one means another copy with the
                // same name is running; this copy warns and returns.
                MessageBox.Show(String.Format(Resources.ModuleDuplicateText,
                    assemblyName),
                    String.Format("{0} {1}", assemblyName,
                    Resources.Warning), MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            if (args != null)
            {
                // One argument without CONDITIONAL changes nothing: conditional stays false and
                // Enable is left as it is.
                if (args.Length == 1)
                {
                    if (args[0].ToUpper().Contains("CONDITIONAL"))
                    {
                        conditional = true;

                        // Exit without display if user has persisted Enable to false
                        if (!Configuration.PersistedConfiguration.Enable)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Reached with zero or with two or more arguments; such a start also shows the
                    // balloon, since conditional stays false.
                    if (!Configuration.PersistedConfiguration.Enable)
                    {
                        // User has executed the module manually - Enable to true and unconditional startup
                        Configuration.PersistedConfiguration.Enable = true;
                        Configuration.Save();
                    }
                }
            }

            // E.g. an assembly name "Tool" gives "Tool_Log.OTOlog".
            OdsTrace.CustomLogFile = String.Format("{0}_Log.OTOlog", assemblyName);

            // Runs before FormMain is built, so the forms load their resources in the chosen UI
            // culture.
            SetLanguage();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain(conditional));
        }

        private static void SetLanguage()
        {
            const string OTOKey = @"Software\GN Jaltatec\ZalriVio";
            string userLanguage = "en";
            // Fallback culture identifier, kept when no supported culture matches or an exception
            // is thrown.
            var lcid = 9;
            try
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(OTOKey, true);
                if (registryKey != null)
                {
                    // A missing value gives "en". A value that is not a string gives null, and the
                    // Substring call below then throws into the catch.
                    userLanguage = registryKey.GetValue("Language", "en") as string;
                }

                var culturesSupported =
                    new System.Collections.Generic.List<CultureInfo>(
                        RuntimeInfo.GetSupportedLanguages(Assembly.GetExecutingAssembly()));
                // Both tests run on each culture in turn, so an earlier prefix match wins over a
                // later exact match. E.g. "de-AT" matches a supported "de-DE" by its first two
                // letters. A language shorter than two characters makes Substring throw.
                foreach (var ci in culturesSupported)
                {
                    if (userLanguage == ci.Name)
                    {
                        lcid = ci.LCID;
                        break;
                    }
                    if (ci.Name.StartsWith(userLanguage.Substring(0, 2)))
                    {
                        lcid = ci.LCID;
                        break;
                    }
                }

                OdsTrace.Instance.WriteVerbose(String.Format("Language set to {0}", userLanguage));
            }
            catch (Exception)
            {
                OdsTrace.Instance.WriteError("Not able to open Language key from registry, default to english.");
            }
            finally
            {
                // Runs on every path, so the UI culture is always set, to the fallback value when
                // nothing matched.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lcid);
            }
        }
    }
}
