/*
 * Registers and unregisters this program as a Noah module through the ModuleInstallationServer COM
 * objects, driven by ini files. Each Install call may first copy the ini into the Support folder
 * as a manual installation file. It then runs Initialize, which stops if AuditBase is present,
 * asks the user to close a running Noah and creates the installation server once. Next it parses
 * the ini through InifileParser callbacks that fill the module and its protocol before
 * InstallModule is called. Rollback and Uninstall delete the manual file and uninstall every local
 * id recorded in NoahInfo; errors are caught, sent to the caller's log delegate, and reported as
 * false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.Types;
using BriteMex.Utility;
using Microsoft.Win32;
using ModuleInstallationServer;

namespace BriteMex.Kernel.Data.Noah3
{
    public class NoahInstaller : IDisposable
    {
        /// <summary>
        /// Owner window for the AuditBase message and the Noah-running dialog.
        /// </summary>
        readonly IWin32Window _parentWindowHandle;

        /// <summary>
        /// Created by Initialize at most once per instance; stays null when AuditBase is found,
        /// Noah remains running or creation throws, and every operation checks it before use.
        /// </summary>
        private ModuleInstServer _oMis;
        private Protocols _oProtocols;
        private Protocol _oProtocol1;
        /// <summary>
        /// Stored by each operation so the ini parser callbacks log through the same delegate.
        /// </summary>
        private LogMessageMethod _logMessage;
        /// <summary>
        /// Replaced by InitializeModule for each ini file and filled by the parser callbacks before
        /// InstallModule receives it.
        /// </summary>
        private ModuleInstallationServer.Module oMod;

        public NoahInstaller(IWin32Window parentWindowHandle)
        {
            _parentWindowHandle = parentWindowHandle;
        }

        private void Initialize()
        {
            // Return directly if AuditBase detected
            if (CheckAuditbase())
                return;

            // Ask the user to close Noah if it is running
            CheckNoah3();

            try
            {
                // Runs once per instance; a later Install reuses the server created here, while
                // each module parse starts with fresh protocol objects.
                if (_oMis == null)
                {
                    // Create the module installation server
                    if (!IsNoah3Running(false))
                    {
                        // Reached only when neither Noah nor NoahClient is running, so choosing
                        // Continue in the dialog while Noah runs leaves the server uncreated.
                        _oMis = new ModuleInstServerClass();
                        _oMis.Initialize();
                        _oProtocols = new ProtocolsClass();
                        _oProtocol1 = new ProtocolClass();
                    }
                }
            }
            catch (Exception)
            {
                // With a null server, Install logs that it could not be instantiated, while
                // Rollback and Uninstall skip uninstalling and still succeed.
                _oMis = null;
            }
        }

        /// <summary>
        /// Ends Noah processes only if this instance created the installation server; the running
        /// check counts NoahClient too.
        /// </summary>
        public void Dispose()
        {
            // Close Noah
            if (_oMis != null && IsNoah3Running(false))
            {
                KillNoah3();
            }
            _oMis = null;
        }

        /// <summary>
        /// Stops at the first failing file and leaves modules installed from earlier files in
        /// place; an empty list returns true.
        /// </summary>
        internal bool Install(NoahInfo noahInfo, LogMessageMethod logMessage,
            List<InstallParams> installParamsList)
        {
            foreach (InstallParams installParams in installParamsList)
            {
                if (!Install(noahInfo, logMessage, installParams))
                    return false;
            }
            // Success if we managed to go through all ini-files w/o error
            return true;
        }

        /// <summary>
        /// NoahInfo is only updated after InstallModule returns; any exception, such as an ini
        /// number that does not convert, is logged and gives false.
        /// </summary>
        private bool Install(NoahInfo noahInfo, LogMessageMethod logMessage, InstallParams installParams)
        {
            _logMessage = logMessage;
            bool success = false;
            logMessage("Noah Install begin");
            try
            {
                // Create an installation file
                CreateManualNOAH3InstallationFile(installParams.InifilePath);
                Initialize();
                if (_oMis != null)
                {
                    using (StreamReader sr = new StreamReader(installParams.InifilePath))
                    { InitializeModule(sr, installParams.Visible); }
                    oMod.Path = GetFullPath(string.Empty);
                    logMessage("InstallModule execute");
                    _oMis.InstallModule("Jaltatec", oMod);
                    // Save Noah info first now, because we already installed in Noah (if something goes wrong then next time we will uninstall)
                    noahInfo.Noah3Installed = true;
                    noahInfo.ManufacturerID = oMod.ManufacturerID;
                    // ManufacturerID is overwritten by each file while local ids accumulate, so
                    // every local id is later uninstalled under the last manufacturer id.
                    noahInfo.AddLocalId(oMod.LocalID);
                    logMessage("Noah Install complete (SUCCESS)");
                    success = true;
                }
                else
                {
                    logMessage("ModuleInstServerClass could not be instantiated!");
                }
            }
            catch (Exception e)
            {
                logMessage(e.ToString());
            }
            return success;
        }

        /// <summary>
        /// Succeeds even when nothing is uninstalled, as with a null NoahInfo or one not marked
        /// installed; only an exception gives false.
        /// </summary>
        internal bool Rollback(NoahInfo noahInfo, LogMessageMethod logMessage)
        {
            _logMessage = logMessage;
            bool success = false;
            logMessage("Noah Rollback begin");
            try
            {
                Initialize();
                DeleteManualNOAH3InstallationFile();
                // Uninstall Noah. If a backup exists and the module was installed before, then
                // the backup has automatically been restored by Noah at this point.
                if (_oMis != null && noahInfo != null && noahInfo.Noah3Installed)
                {
                    logMessage("UninstallModule execute");
                    foreach (short localId in noahInfo.LocalIds)
                        _oMis.UninstallModule(noahInfo.ManufacturerID, localId);
                }
                logMessage("Noah Rollback end (SUCCESS)");
                success = true;
            }
            catch (Exception e)
            {
                logMessage(e.ToString());
            }
            return success;
        }

        /// <summary>
        /// Runs the same steps as Rollback and differs only in its log messages.
        /// </summary>
        internal bool Uninstall(NoahInfo noahInfo, LogMessageMethod logMessage)
        {
            _logMessage = logMessage;
            bool success = false;
            logMessage("Noah Uninstall begin");
            try
            {
                Initialize();
                DeleteManualNOAH3InstallationFile();
                if (_oMis != null && noahInfo != null && noahInfo.Noah3Installed)
                {
                    logMessage("UninstallModule execute");
                    foreach (short localId in noahInfo.LocalIds)
                        _oMis.UninstallModule(noahInfo.ManufacturerID, localId);
                }
                logMessage("Noah Uninstall (SUCCESS)");

                success = true;
            }
            catch (Exception e)
            {
                logMessage(e.ToString());
            }
            return success;
        }

        /// <summary>
        /// Check is AuditBase is installed on the system. If installed, then prohibit ZalriVio Noah installation
        /// </summary>
        /// <returns></returns>
        private bool CheckAuditbase()
        {
            if (AuditBasePresent())
            {
                MessageBox.Show(_parentWindowHandle, "ZalriVio Setup has detected that AuditBase is installed.\n\nYou must manually register/unregister ZalriVio as a NOAH module in AuditBase now:\nOpen AuditBase. Click on ‘Modules’ in the menu bar, and select ‘System settings’\nfollowed by ‘NOAH module installation'.\nTo register ZalriVio, click ‘Install New Module’. Browse to the ‘Support\\NOAH 3 \nModule’-folder in the ZalriVio installation folder. Select ‘ZalriVio install.ini'.\nRestart AuditBase.\nTo unregister ZalriVio, select ZalriVio and click ‘Uninstall’. Restart AuditBase.\n\nZalriVio installation folder:\n" + GetFullPath(""), "ZalriVio Setup", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning true makes Initialize stop before the server is created.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the presence of the AuditBase System 4 version 4 key under
        /// HKEY_LOCAL_MACHINE\Software counts; the Software key is opened with write access.
        /// </summary>
        public static bool AuditBasePresent()
        {
            return Registry.LocalMachine.OpenSubKey("Software", true).OpenSubKey("AuditData\\AuditBase System 4\\Version 4") != null;
        }

        /// <summary>
        /// Fresh protocol objects per file keep data types from an earlier ini out of this module;
        /// the handlers are attached before Parse so its entries reach them.
        /// </summary>
        private void InitializeModule(TextReader sr, bool visible)
        {
            oMod = new ModuleClass();
            oMod.Show = visible;
            _oProtocols = new ProtocolsClass();
            _oProtocol1 = new ProtocolClass();
            InifileParser ip = new InifileParser();
            ip.KeyValue += ip_KeyValue;
            ip.CommaSeparated += ip_CommaSeparated;
            ip.Parse(sr);
        }

        /// <summary>
        /// Joins a name to the folder holding the executing assembly; an empty name gives that
        /// folder itself.
        /// </summary>
        private static string GetFullPath(string filename)
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), filename);
        }

        private void ip_KeyValue(string section, string key, string value)
        {
            _logMessage(string.Format("Section: {0}\tKey: {1}\tValue: {2}", section, key, value));
            // Section and key names are trimmed and compared in lower case, so their case in the
            // ini does not matter; only the module install section sets module fields.
            switch (section.Trim().ToLower(CultureInfo.InvariantCulture))
            {

                case "installation":
                    // Ignore this one the contains "Uninstall" key
                    break;
                case "module install":

                    // OK - found the info for the module install
                    switch (key.Trim().ToLower(CultureInfo.InvariantCulture))
                    {
                        case "clsid":
                            oMod.CLSID = value;
                            break;
                        case "name":
                            // Here we put a different name for the evaluation versions
                            oMod.Name = value + InstalledInfo.EvaluationString;
                            break;
                        case "manufacturerid":
                            // Values must fit a 16-bit signed integer; anything else throws, and
                            // Install returns false.
                            oMod.ManufacturerID = Convert.ToInt16(value, CultureInfo.InvariantCulture);
                            break;
                        case "localid":
                            oMod.LocalID = Convert.ToInt16(value, CultureInfo.InvariantCulture);
                            break;
                        case "logodllpath":
                            // A relative path is placed under the program folder; an absolute one
                            // is kept, since Path.Combine then returns it unchanged.
                            oMod.LogoDLLPath = GetFullPath(value);
                            break;
                        case "printhandler":
                            oMod.PrintHandler = value;
                            break;
                        case "imcserver":
                            oMod.IMCServer = value;
                            break;
                        case "protocols":
                            // Only the exact, untrimmed value 1 creates protocol 1. The same
                            // protocol object receives the protocol1datatypes entries whichever
                            // section comes first. Any other value leaves the module without
                            // protocols.
                            if (value == "1")
                            {
                                _oProtocol1.Number = Convert.ToInt16(value);
                                _oProtocols.Add(_oProtocol1);
                                oMod.Protocols = _oProtocols;
                            }
                            break;
                        case "category":
                            // Category names are matched without regard to case; when several
                            // match, the last wins, and with none the category stays unset.
                            foreach (ModuleCategory cat in _oMis.ModuleCategories)
                            {
                                if (cat.Name.ToLower(CultureInfo.InvariantCulture) == value.Trim().ToLower(CultureInfo.InvariantCulture))
                                {
                                    oMod.Category = cat;
                                }
                            }
                            break;
                        case "uninstallcmd":
                            oMod.UninstallCmd = value;
                            break;
                        case "canreplacemodules":
                            // An empty value is ignored; each non-empty line adds one replaceable
                            // module id, parsed as a 32-bit integer.
                            if (value.Length > 0)
                            {
                                CanReplaceModule canReplaceModule = new CanReplaceModuleClass
                                                                    {
                                                                        CanReplaceModuleID =
                                                                            Convert.ToInt32(value, CultureInfo.InvariantCulture)
                                                                    };
                                oMod.CanReplaceModules.Add(canReplaceModule);
                            }
                            break;
                        default:
                            // Logs the value only, not the key.
                            _logMessage("Ignored: " + value);
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the first two fields as code and format, so fields 100 and 2 give code 100 and
        /// format 2; further fields are ignored and fewer than two throw.
        /// </summary>
        private static DataType GetDataType(string[] str)
        {
            DataTypeClass dateType = new DataTypeClass();
            dateType.Code = Convert.ToInt16(str[0], CultureInfo.InvariantCulture);
            dateType.Format = Convert.ToInt16(str[1], CultureInfo.InvariantCulture);
            return dateType;
        }

        /// <summary>
        /// Data types go to the module's make or show lists or to protocol 1; other comma-separated
        /// sections are logged and skipped.
        /// </summary>
        private void ip_CommaSeparated(string section, string[] values)
        {
            switch (section.Trim().ToLower(CultureInfo.InvariantCulture))
            {
                case "canmakedatatypes":
                    oMod.CanMake.Add(GetDataType(values));
                    break;
                case "canshowdatatypes":
                    oMod.CanShow.Add(GetDataType(values));
                    break;
                case "protocol1datatypes":
                    _oProtocol1.DataTypes.Add(GetDataType(values));
                    break;
                default:
                    _logMessage("Ignored: " + section);
                    break;
            }
        }

        // The manual Noah3 installation file is a copy of the ini file in the Support folder
        // If it already exists, then the file will be overwritten
        private static void CreateManualNOAH3InstallationFile(string iniFilePath)
        {
            // A Noah3 install file is created only if requested
            if (!Path.GetExtension(iniFilePath).Equals(".Config"))
                return;

            // Only a path whose extension is exactly .Config, in that case, gets here, since the
            // comparison above is ordinal.
            if (!Directory.Exists(GetFullPath(@"Support\NOAH 3 Module\")))
                Directory.CreateDirectory(GetFullPath(@"Support\NOAH 3 Module\"));

            // Get the NOAH 3 installation file
            var newInstallationFile = GetFullPath(@"Support\NOAH 3 Module\ZalriVio install.ini");

            // Attributes are reset before the overwrite because File.Copy cannot replace a
            // read-only file, and again afterwards because the copy takes the source file's
            // attributes.
            if (File.Exists(newInstallationFile))
                File.SetAttributes(newInstallationFile, FileAttributes.Normal);
            File.Copy(iniFilePath, newInstallationFile, true);
            File.SetAttributes(newInstallationFile, FileAttributes.Normal);

            // Now, read the installation file and fix the search path to the icon dll.
            StreamReader sr = new StreamReader(newInstallationFile);
            string text = sr.ReadToEnd();
            sr.Close();
            // Prefixes every LogoDLLPath value with the program folder and a backslash, so
            // LogoDLLPath=logo.dll becomes LogoDLLPath=<program folder>\logo.dll.
            text = text.Replace("LogoDLLPath=", "LogoDLLPath=" + GetFullPath("") + @"\");
            StreamWriter sw = new StreamWriter(newInstallationFile);
            OdsTrace.Instance.WriteDebug("NoahInstaller.CreateManualNOAH3InstallationFile is writing to disk");
            OdsTrace.Instance.WriteDebug("The file name is: " + newInstallationFile);
            sw.Write(text);
            sw.Close();
        }

        private static void DeleteManualNOAH3InstallationFile()
        {
            // Once it's uninstalled, we don't want a Noah3 installation file
            var manualFile = GetFullPath(@"Support\NOAH 3 Module\ZalriVio install.ini");
            // A read-only attribute would make File.Delete fail, so attributes are reset first.
            if (File.Exists(manualFile))
            {
                File.SetAttributes(manualFile, FileAttributes.Normal);
                File.Delete(manualFile);
            }

            var dir = GetFullPath(@"Support\NOAH 3 Module");
            // NOAH 3 Module is removed first, then Support, each only when empty, so other content
            // in Support stays.
            if (Directory.Exists(dir) && Directory.GetFiles(dir).Length == 0)
                Directory.Delete(dir);

            dir = GetFullPath(@"Support");
            if (Directory.Exists(dir) &&
                Directory.GetFiles(dir).Length == 0 &&
                Directory.GetDirectories(dir).Length == 0)
                Directory.Delete(dir);
        }

        /// <summary>
        /// Repeats until no Noah process is found or the user picks Continue. Kill ends the
        /// processes and checks again, while Cancel keeps the loop flag set, so the dialog returns
        /// while Noah still runs. NoahClient is ignored once the installation server exists.
        /// </summary>
        private void CheckNoah3()
        {
            bool bRepeat;
            do
            {
                NoahRunningDialogResult userResult;
                bRepeat = IsNoah3Running(_oMis != null);
                if (bRepeat)
                {
                    userResult = NoahRunningDialog.ShowNoahRunningDialog(_parentWindowHandle, GetFullPath(""));
                }
                else
                {
                    // Neither Noah or NoahClient was running
                    break;
                }

                switch (userResult)
                {
                    case NoahRunningDialogResult.Continue:
                        bRepeat = false;
                        break;
                    case NoahRunningDialogResult.Kill:
                        KillNoah3();
                        break;
                    case NoahRunningDialogResult.Cancel:
                        break;
                }
            }
            while (bRepeat);
        }

        private static void KillNoah3()
        {
            // Ends every process named Noah or NoahClient and waits up to 3 seconds for each to
            // exit; errors from the wait are discarded.
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName.Equals("Noah") || process.ProcessName.Equals("NoahClient"))
                {
                    process.Kill();
                    try
                    {
                        process.WaitForExit(3000);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Returns true at the first process named Noah, or named NoahClient when ignoreNoahClient
        /// is false.
        /// </summary>
        private static bool IsNoah3Running(bool ignoreNoahClient)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                // if code excecuted from modulehost then ignore notification for NoahClient
                if (process.ProcessName.Equals("Noah") || (process.ProcessName.Equals("NoahClient") && !ignoreNoahClient))
                    return true;
            }
            // Neither Noah or NoahClient was running
            return false;
        }
    }
}
