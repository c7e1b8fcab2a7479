/*
 * Coordinates installing, rolling back and uninstalling the configuration of the selected
 * OmsModule values across three sub-installers (OTObase, Noah4, Noah3), each created on first use.
 * Install builds a list of InstallParams whose paths are the executing assembly's location plus a
 * per-module extension. It passes that list to OTObase first, then tries Noah4 and falls back to
 * Noah3, stopping at the first that reports success. Every public operation logs through the
 * caller's LogMessageMethod and logs exceptions instead of throwing them. Dispose releases the
 * Noah3 installer, the only sub-installer given the parent window.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Data.Noah3;
using BriteMex.Kernel.Data.Noah4;
using BriteMex.Kernel.Data.OTObase;
using BriteMex.Diagnostics;

namespace BriteMex.Kernel.Data.Noah
{
    public class NoahInstaller : IDisposable
    {
        public NoahInstaller(IWin32Window parentWindowHandle)
        {
            this.parentWindowHandle = parentWindowHandle;
        }

        /// <summary>
        /// Holds the full path of the assembly file, not its directory; GetIniFilePaths appends an
        /// extension straight onto it, so AUD yields that path followed by .AudConfig.
        /// </summary>
        private static string IniFilePath
        {
            get
            {
                return Assembly.GetExecutingAssembly().Location;
            }
        }

        #region sub installers

        private IWin32Window parentWindowHandle;
        private Noah4.NoahInstaller noah4Installer;
        private OTObase.NoahInstaller otoBaseInstaller;
        private Noah3.NoahInstaller noah3Installer;

        private Noah4.NoahInstaller Noah4Installer
        {
            get
            {
                if (noah4Installer == null)
                {
                    noah4Installer = new Noah4.NoahInstaller();
                }
                return noah4Installer;
            }
        }

        private OTObase.NoahInstaller OTOBaseInstaller
        {
            get
            {
                if (otoBaseInstaller == null)
                {
                    otoBaseInstaller = new OTObase.NoahInstaller();
                }
                return otoBaseInstaller;
            }
        }

        /// <summary>
        /// Created on first use with the window passed to the constructor, so Dispose only has
        /// something to release once an operation has touched it.
        /// </summary>
        private Noah3.NoahInstaller Noah3Installer
        {
            get
            {
                if (noah3Installer == null)
                {
                    noah3Installer = new Noah3.NoahInstaller(parentWindowHandle);
                }
                return noah3Installer;
            }
        }

        #endregion

        #region install

        /// <summary>
        /// Exceptions from any sub-installer are logged and swallowed, so the caller cannot tell
        /// success from failure except through the log; "NO NOAH" is logged when neither Noah4 nor
        /// Noah3 reports success.
        /// </summary>
        public void Install(NoahInfo noahInfo, LogMessageMethod logMessage, List<OmsModule> modulesToInstall, bool installAsNoah3Module)
        {
            logMessage("Noah Install begin");
            try
            {
                // GetIniFilePaths runs afresh for each sub-installer call, so the "Installing"
                // lines are logged once per call and each installer gets its own list.
                OTOBaseInstaller.Install(noahInfo, logMessage, GetIniFilePaths(logMessage, modulesToInstall));

                // With installAsNoah3Module true, Noah4 is skipped entirely; otherwise a false
                // result from Noah4 falls through to Noah3.
                if (!installAsNoah3Module)
                {
                    if (Noah4Installer.Install(noahInfo, logMessage, GetIniFilePaths(logMessage, modulesToInstall)))
                    {
                        return;
                    }
                }

                if (Noah3Installer.Install(noahInfo, logMessage, GetIniFilePaths(logMessage, modulesToInstall)))
                {
                    return;
                }

                logMessage("NO NOAH");
            }
            catch (Exception ex)
            {
                logMessage(ex.ToString());
            }
         }

        /// <summary>
        /// Produces one InstallParams per requested module in input order, duplicates included; if
        /// Base was not requested it is appended last with the second argument false. Example:
        /// [AUD] gives the .AudConfig path, then the .Config path.
        /// </summary>
        private List<InstallParams> GetIniFilePaths(LogMessageMethod logMessage, List<OmsModule> modulesToInstall)
        {
            List<InstallParams> iniFilesPaths = new List<InstallParams>();

            foreach (OmsModule omsModule in modulesToInstall)
            {
                logMessage(string.Format("Installing {0}", omsModule.ToString()));
                iniFilesPaths.Add(new InstallParams(IniFilePath + GetExtension(omsModule)));
            }

            if(!modulesToInstall.Contains(OmsModule.Base))
            {
                iniFilesPaths.Add(new InstallParams(IniFilePath + GetExtension(OmsModule.Base), false));
            }

            return iniFilesPaths;
        }
        
        private string GetExtension(OmsModule omsModule)
        {
            switch (omsModule)
            {
                case OmsModule.AUD: return ".AudConfig";
                case OmsModule.REM: return ".RemConfig";
                case OmsModule.VSM: return ".VsmConfig";
                case OmsModule.IMM: return ".ImmConfig";
                case OmsModule.CAM: return ".CamConfig";
                case OmsModule.HIT: return ".HitConfig";
                case OmsModule.OAE: return ".OaeConfig";
                // Base and any value not listed above land here, so unlisted modules share the
                // base extension.
                default: return ".Config"; // base
            }
        }
        #endregion
         
        #region Rollback

        public void Rollback(NoahInfo noahInfo, LogMessageMethod logMessage)
        {
            logMessage("Noah Rollback begin");
            try
            {
                // Only Noah3 is rolled back; whatever Install did through OTObase and Noah4 is
                // left as it is.
                Noah3Installer.Rollback(noahInfo, logMessage);
            }
            catch (Exception ex)
            {
                logMessage(ex.ToString());
            }
        }

        #endregion

        #region Uninstall

        public void Uninstall(NoahInfo noahInfo, LogMessageMethod logMessage)
        {
            logMessage("Noah Uninstall begin");
            try
            {
                // All three run inside one try in this order, so an exception from one
                // sub-installer skips the ones after it.
                OTOBaseInstaller.Uninstall(noahInfo, logMessage);
                Noah4Installer.Uninstall(noahInfo, logMessage);
                Noah3Installer.Uninstall(noahInfo, logMessage);
            }
            catch (Exception ex)
            {
                logMessage(ex.ToString());
            }
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            // Null when no operation used Noah3Installer, because it is only created on first use.
            if (noah3Installer != null)
            {
                noah3Installer.Dispose();
            }
        }

        #endregion

        #region IsNOAH4Present

        /// <summary>
        /// Any exception from the probe is reported as false rather than passed on.
        /// </summary>
        public static bool IsNOAH4Present()
        {
            try
            {
                return Noah4.Noah4Support.IsNOAH4Present();
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region IsOTObasePresent

        public static bool IsOTObasePresent()
        {
            try
            {
                return OTObase.OTObaseSupport.IsOTObasePresent();
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
