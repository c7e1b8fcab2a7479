/*
 * Registers, rolls back and unregisters this module with Noah4 through the Himsa registration API.
 * Each public call of NoahInstaller creates a new NoahInnerInstaller and returns false if that
 * construction throws. For install, each InstallParams names an ini file; parser events fill a
 * RegistrationData from it, which is completed with show flag, help path and version and then
 * passed to RegisterModule. The manufacturer id and local id are then recorded in NoahInfo.
 * Rollback and uninstall both unregister every local id recorded in NoahInfo. Inner methods report
 * progress and exceptions through the supplied log delegate and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.LowLevelUtility;
using BriteMex.GuiTools;

namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// Noah4 installation support
    /// </summary>
    class NoahInstaller
    {
        /// <summary>
        /// Stops at the first InstallParams whose install fails and returns false; registrations
        /// already made for earlier entries stay in place. An empty list returns true without
        /// registering anything.
        /// </summary>
        internal bool Install(NoahInfo noahInfo,
                              LogMessageMethod logMessage,
                              List<InstallParams> installParamsList)
        {
            NoahInnerInstaller installer = GetInstaller();
            if (installer != null)
            {
                foreach (InstallParams installParams in installParamsList)
                {
                    if (!installer.Install(noahInfo, logMessage, installParams))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when the inner installer cannot be created, without logging anything.
        /// </summary>
        internal bool Rollback(NoahInfo noahInfo,
                               LogMessageMethod logMessage)
        {
            NoahInnerInstaller installer = GetInstaller();
            return (installer != null && installer.Rollback(noahInfo, logMessage));
        }

        internal bool Uninstall(NoahInfo noahInfo,
                                LogMessageMethod logMessage)
        {
            NoahInnerInstaller installer = GetInstaller();
            return (installer != null && installer.Uninstall(noahInfo, logMessage));
        }

        /// <summary>
        /// Constructing NoahInnerInstaller runs its _dummy field initializer, which creates a Himsa
        /// type. Any exception from that construction is turned into null here.
        /// </summary>
        private NoahInnerInstaller GetInstaller()
        {
            try
            {
                return new NoahInnerInstaller();
            }
            catch
            {
                return null;
            }
        }

        private class NoahInnerInstaller
        {
            /// <summary>
            /// File name of the executable, resolved next to the ini file, that is used for ExePath
            /// and IMCServer.
            /// </summary>
            private const string AppName = "OTO4OMS4.exe";

            /// <summary>
            /// State shared between Install and the parser callbacks. _regData is filled by
            /// ip_KeyValue and ip_CommaSeparated, _iniFilePath must be set before parsing because
            /// GetFile resolves against it, and _logMessage is what the callbacks log through.
            /// </summary>
            private Himsa.Noah.Modules.Registration _registration;
            private Himsa.Noah.Modules.RegistrationData _regData;
            private LogMessageMethod _logMessage;
            private string _iniFilePath;

            /// <summary>
            /// Any exception while creating the registration objects is reported as false, which
            /// callers log as "NOAH4 not present".
            /// </summary>
            private bool Initialize()
            {
                try
                {
                    LocalInitialize();
                    return true;
                }
                catch(Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Creates new objects on every call, so each Install and uninstall starts from empty
            /// registration data.
            /// </summary>
            private void LocalInitialize()
            {
                _registration = new Himsa.Noah.Modules.Registration();
                _regData = new Himsa.Noah.Modules.RegistrationData();
            }

            internal bool Install(NoahInfo noahInfo,
                                  LogMessageMethod logMessage,
                                  InstallParams installParams)
            {
                _logMessage = logMessage;
                logMessage("Noah4 Install begin");
                try
                {
                    if (!Initialize())
                    {
                        logMessage("NOAH4 not present");
                        return false;
                    }

                    // The path is stored before parsing because the key handlers build file paths
                    // from its directory.
                    _iniFilePath = installParams.InifilePath;
                    using (StreamReader iniReader = new StreamReader(_iniFilePath))
                    {
                        InitializeModule(iniReader);
                    }

                    // These fields are not read from the ini file and are set after parsing, just
                    // before RegisterModule.
                    _regData.HelpPath = "";
                    _regData.Show = installParams.Visible;
                    _regData.Version = ReleaseInfo.GetInstalledZalriVioVersion().ToString();

                    logMessage("InstallModule execute");

                    _registration.RegisterModule(_regData);

                    // NoahInfo changes only after RegisterModule returns. Local ids accumulate
                    // across InstallParams entries, and uninstall later iterates over all of them.
                    noahInfo.Noah4Installed = true;
                    noahInfo.ManufacturerID = (short)_regData.ManufacturerId;
                    noahInfo.AddLocalId((short)_regData.ManufacturerModuleId);

                    logMessage("NOAH4 Install complete (SUCCESS)");
                }
                catch(Exception exception)
                {
                    logMessage(exception.ToString());
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Does the same work as Uninstall. succeeded stays false if LocalUninstall throws.
            /// </summary>
            internal bool Rollback(NoahInfo noahInfo,
                                   LogMessageMethod logMessage)
            {
                logMessage("NOAH4 Rollback begin");
                _logMessage = logMessage;
                bool succeeded = false;

                try
                {
                    succeeded = LocalUninstall(noahInfo, logMessage);
                    logMessage("NOAH4 Rollback end (SUCCESS)");
                }
                catch (Exception exception)
                {
                    logMessage(exception.ToString());
                }
                return succeeded;
            }

            internal bool Uninstall(NoahInfo noahInfo,
                                    LogMessageMethod logMessage)
            {
                logMessage("NOAH4 Uninstall begin");
                _logMessage = logMessage;
                bool succeeded = false;

                try
                {
                    succeeded = LocalUninstall(noahInfo, logMessage);
                    logMessage("NOAH4 Rollback end (SUCCESS)");
                }
                catch (Exception exception)
                {
                    logMessage(exception.ToString());
                }
                return succeeded;
            }

            /// <summary>
            /// Creates new registration objects first. When noahInfo is null or Noah4Installed is
            /// false, nothing is unregistered but the method still returns true. Each recorded
            /// local id is unregistered under the single ManufacturerID.
            /// </summary>
            private bool LocalUninstall(NoahInfo noahInfo,
                                        LogMessageMethod logMessage)
            {
                if (!Initialize())
                {
                    logMessage("NOAH4 not present");
                    return false;
                }

                if (noahInfo != null && noahInfo.Noah4Installed)
                {
                    logMessage("UninstallModule execute");

                    foreach (short localId in noahInfo.LocalIds)
                    {
                        _registration.UnRegisterModule((int)noahInfo.ManufacturerID,
                            (int)localId);
                    }
                }
                return true;
            }

            /// <summary>
            /// This initializer runs whenever NoahInnerInstaller is constructed; if it throws,
            /// GetInstaller returns null.
            /// </summary>
            private Himsa.Noah.Modules.Registration.Protocol _dummy = new Himsa.Noah.Modules.Registration.Protocol();

            /// <summary>
            /// Handlers are attached before Parse, so _regData is filled as the parser raises
            /// events. A protocolNdatatypes row is kept only if the matching protocol already
            /// exists when that row is raised.
            /// </summary>
            private void InitializeModule(TextReader sr)
            {
                BriteMex.Kernel.Data.Noah.InifileParser parser = new BriteMex.Kernel.Data.Noah.InifileParser();
                parser.KeyValue += new KeyValueEventHandler(ip_KeyValue);
                parser.CommaSeparated += new CommaSeparatedEventHandler(ip_CommaSeparated);
                parser.Parse(sr);
            }

            private string GetExeFile()
            {
                return GetFile(AppName);
            }

            /// <summary>
            /// Resolves a name against the ini file's directory. Example: an ini file at
            /// dir\setup.ini and the value icon.dll give dir\icon.dll.
            /// </summary>
            private string GetFile(string value)
            {
                string directoryName = Path.GetDirectoryName(_iniFilePath);
                return Path.Combine(directoryName, value);
            }

            /// <summary>
            /// Enum.Parse maps the category name to its position: Fitting 0, Measurement 1, Other
            /// 2, Product 3. An unknown name throws and fails Install.
            /// </summary>
            private enum Category { Fitting, Measurement, Other, Product };

            /// <summary>
            /// Every pair is logged first. Section and key names are trimmed and compared in
            /// lowercase, and only the "module install" section is used; any other section is
            /// ignored with no further log.
            /// </summary>
            private void ip_KeyValue(string section, string key, string value)
            {
                _logMessage(String.Format("Section: {0}\tKey: {1}\tValue: {2}", section, key, value));
                switch (section.Trim().ToLower(CultureInfo.InvariantCulture))
                {
                    case "installation":
                        //Ignored
                        break;
                    case "module install":
                        switch (key.Trim().ToLower(CultureInfo.InvariantCulture))
                        {
                            // The value is not used; the presence of this key sets ExePath to
                            // AppName beside the ini file.
                            case "clsid":
                                _regData.ExePath = GetExeFile();
                                break;
                            case "name":
                                _regData.ModuleName = value;
                                break;
                            case "manufacturerid":
                                // Convert.ToInt16 throws on non-numeric input or values outside
                                // -32768..32767, which fails Install.
                                _regData.ManufacturerId = Convert.ToInt16(value, CultureInfo.InvariantCulture);
                                break;
                            case "localid":
                                _regData.ManufacturerModuleId = Convert.ToInt16(value, CultureInfo.InvariantCulture);
                                break;
                            case "noah4icon":
                                _regData.ButtonDLLPath = GetFile(value);
                                break;
                            case "printhandler":
                                // Always set to empty, whatever the value.
                                _regData.PrintHandler = "";
                                break;
                            case "imcserver":
                                // A non-empty value makes the module's own executable the IMC
                                // server; the value itself is not used as a path.
                                if (!String.IsNullOrEmpty(value))
                                {
                                    _regData.IMCServer = GetExeFile();
                                }
                                else
                                {
                                    _regData.IMCServer = "";
                                }
                                break;
                            case "protocols":
                                // Each numeric value appends one protocol in file order; the first
                                // one receives protocol1datatypes rows and the second
                                // protocol2datatypes rows. Non-numeric values are skipped without
                                // a log.
                                int protocolCode = 0;
                                if (int.TryParse(value, out protocolCode))
                                {
                                    Himsa.Noah.Modules.Registration.Protocol protocol = new Himsa.Noah.Modules.Registration.Protocol();
                                    if (_regData.Protocols == null)
                                    {
                                        _regData.Protocols = new List<Himsa.Noah.Modules.Registration.Protocol>();
                                    }
                                    protocol.Code = (Int16)protocolCode;
                                    _regData.Protocols.Add(protocol);
                                }
                                break;
                            case "category":
                                {
                                    int categoryInt = (int)Enum.Parse(typeof(Category), value);
                                    _regData.ModuleCategory = categoryInt;
                                }
                                break;
                            case "uninstallcmd":
                                _regData.UninstallCmd = value;
                                break;
                            case "canreplacemodules":
                                {
                                    // The value is one Int32 that packs the manufacturer id in the
                                    // high 16 bits and the module id in the low 16 bits. Example:
                                    // 65539 (0x00010003) gives manufacturer 1 and module 3. An
                                    // empty value adds no alias.
                                    if (value.Length > 0)
                                    {
                                        Himsa.Noah.Modules.Registration.ModuleAlias moduleAlias = new Himsa.Noah.Modules.Registration.ModuleAlias();
                                        Int32 myCode = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                                        moduleAlias.ManufacturerId = (short)((myCode & 0xFFFF0000) >> 16);
                                        moduleAlias.ModuleId = (short)(myCode & 0x0000FFFF);
                                        if (_regData.ModuleAlias == null)
                                        {
                                            _regData.ModuleAlias = new List<Himsa.Noah.Modules.Registration.ModuleAlias>();
                                        }
                                        _regData.ModuleAlias.Add(moduleAlias);
                                    }
                                    break;
                                }
                            default:
                                // Unknown keys in this section are logged with their value.
                                _logMessage("Ignored: " + value);
                                break;
                        }
                        break;
                }
            }

            /// <summary>
            /// The first field is the data type code and the second is the standard format; any
            /// further fields are ignored. A row with fewer than two fields throws.
            /// </summary>
            private static Himsa.Noah.Modules.Registration.DataType GetDataType(string[] str)
            {
                return new Himsa.Noah.Modules.Registration.DataType()
                {
                    DataTypeCode = Convert.ToInt16(str[0], CultureInfo.InvariantCulture),
                    DataFmtStd = Convert.ToInt16(str[1], CultureInfo.InvariantCulture)
                };
            }

            /// <summary>
            /// Each row in a known section appends one data type. Rows for a protocol that has not
            /// been added yet are dropped without a log, and only the first two protocols can
            /// receive data types. Rows in any other section are logged as ignored.
            /// </summary>
            private void ip_CommaSeparated(string section, string[] values)
            {
                switch (section.Trim().ToLower(CultureInfo.InvariantCulture))
                {
                    case "canmakedatatypes":
                        if (_regData.ActionMake == null)
                        {
                            _regData.ActionMake = new List<Himsa.Noah.Modules.Registration.DataType>();
                        }
                        _regData.ActionMake.Add(GetDataType(values));
                        break;
                    case "canshowdatatypes":
                        if (_regData.ActionShow == null)
                        {
                            _regData.ActionShow = new List<Himsa.Noah.Modules.Registration.DataType>();
                        }
                        _regData.ActionShow.Add(GetDataType(values));
                        break;
                    case "protocol1datatypes":
                        if ((_regData.Protocols != null) && (_regData.Protocols.Count > 0))
                        {
                            if (_regData.Protocols[0].DataTypes == null)
                            {
                                _regData.Protocols[0].DataTypes = new List<Himsa.Noah.Modules.Registration.DataType>();
                            }
                            _regData.Protocols[0].DataTypes.Add(GetDataType(values));
                        }
                        break;
                    case "protocol2datatypes":
                        if ((_regData.Protocols != null) && (_regData.Protocols.Count > 1))
                        {
                            if (_regData.Protocols[1].DataTypes == null)
                            {
                                _regData.Protocols[1].DataTypes = new List<Himsa.Noah.Modules.Registration.DataType>();
                            }
                            _regData.Protocols[1].DataTypes.Add(GetDataType(values));
                        }
                        break;
                    default:
                        _logMessage("Ignored: " + section);
                        break;
                }
            }
        }
    }
}
