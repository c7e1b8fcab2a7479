namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResourceStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Kernel.UI.Process.ResourceStrings", typeof(ResourceStrings).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AcceptToClose
        {
            get { return ResourceManager.GetString("AcceptToClose", resourceCulture); }
        }

        internal static string Applications
        {
            get { return ResourceManager.GetString("Applications", resourceCulture); }
        }

        internal static string BackupExists
        {
            get { return ResourceManager.GetString("BackupExists", resourceCulture); }
        }

        internal static string ClipboardError
        {
            get { return ResourceManager.GetString("ClipboardError", resourceCulture); }
        }

        internal static string CouldNotSaveData
        {
            get { return ResourceManager.GetString("CouldNotSaveData", resourceCulture); }
        }

        internal static string DataStoredBackup
        {
            get { return ResourceManager.GetString("DataStoredBackup", resourceCulture); }
        }

        internal static string EnterCommentToSaveDescription
        {
            get { return ResourceManager.GetString("EnterCommentToSaveDescription", resourceCulture); }
        }

        internal static string EnterCommentToSaveHeader
        {
            get { return ResourceManager.GetString("EnterCommentToSaveHeader", resourceCulture); }
        }

        internal static string ExportAllSettings
        {
            get { return ResourceManager.GetString("ExportAllSettings", resourceCulture); }
        }

        internal static string ExportConfiguration
        {
            get { return ResourceManager.GetString("ExportConfiguration", resourceCulture); }
        }

        internal static string ExportOnlyIndependentSettings
        {
            get { return ResourceManager.GetString("ExportOnlyIndependentSettings", resourceCulture); }
        }

        internal static string ExportWhichContentShouldBeExported
        {
            get { return ResourceManager.GetString("ExportWhichContentShouldBeExported", resourceCulture); }
        }

        internal static string FactoryDefaultsAreYouSure
        {
            get { return ResourceManager.GetString("FactoryDefaultsAreYouSure", resourceCulture); }
        }

        internal static string FactoryDefaultsNotFound
        {
            get { return ResourceManager.GetString("FactoryDefaultsNotFound", resourceCulture); }
        }

        internal static string FileOpenFilter
        {
            get { return ResourceManager.GetString("FileOpenFilter", resourceCulture); }
        }

        internal static string FileSaveAsPdfFilter
        {
            get { return ResourceManager.GetString("FileSaveAsPdfFilter", resourceCulture); }
        }

        internal static string FileSaveFilter
        {
            get { return ResourceManager.GetString("FileSaveFilter", resourceCulture); }
        }

        internal static string General
        {
            get { return ResourceManager.GetString("General", resourceCulture); }
        }

        internal static string ImportAllSettings
        {
            get { return ResourceManager.GetString("ImportAllSettings", resourceCulture); }
        }

        internal static string ImportConfiguration
        {
            get { return ResourceManager.GetString("ImportConfiguration", resourceCulture); }
        }

        internal static string ImportFailed
        {
            get { return ResourceManager.GetString("ImportFailed", resourceCulture); }
        }

        internal static string ImportFileNotZalriVio
        {
            get { return ResourceManager.GetString("ImportFileNotZalriVio", resourceCulture); }
        }

        internal static string ImportFileVersionNever
        {
            get { return ResourceManager.GetString("ImportFileVersionNever", resourceCulture); }
        }

        internal static string ImportFileVersionOlder
        {
            get { return ResourceManager.GetString("ImportFileVersionOlder", resourceCulture); }
        }

        internal static string ImportKeepCurrentDevices
        {
            get { return ResourceManager.GetString("ImportKeepCurrentDevices", resourceCulture); }
        }

        internal static string ImportWarning
        {
            get { return ResourceManager.GetString("ImportWarning", resourceCulture); }
        }

        internal static string ImportWhichContentShouldBeImported
        {
            get { return ResourceManager.GetString("ImportWhichContentShouldBeImported", resourceCulture); }
        }

        internal static string Licensing
        {
            get { return ResourceManager.GetString("Licensing", resourceCulture); }
        }

        internal static string Log
        {
            get { return ResourceManager.GetString("Log", resourceCulture); }
        }

        internal static string MinimumAvailableMemory
        {
            get { return ResourceManager.GetString("MinimumAvailableMemory", resourceCulture); }
        }

        internal static string MissingTemplate
        {
            get { return ResourceManager.GetString("MissingTemplate", resourceCulture); }
        }

        internal static string ModuleDublicateText
        {
            get { return ResourceManager.GetString("ModuleDublicateText", resourceCulture); }
        }

        internal static string OpenBackUpShared
        {
            get { return ResourceManager.GetString("OpenBackUpShared", resourceCulture); }
        }

        internal static string OptionsFileOpenFilter
        {
            get { return ResourceManager.GetString("OptionsFileOpenFilter", resourceCulture); }
        }

        internal static string OptionsFileSaveFilter
        {
            get { return ResourceManager.GetString("OptionsFileSaveFilter", resourceCulture); }
        }

        internal static string PathNotFound
        {
            get { return ResourceManager.GetString("PathNotFound", resourceCulture); }
        }

        internal static string PathNotWritable
        {
            get { return ResourceManager.GetString("PathNotWritable", resourceCulture); }
        }

        internal static string PrintToPdfNotSupportedForSelectedTemplate
        {
            get { return ResourceManager.GetString("PrintToPdfNotSupportedForSelectedTemplate", resourceCulture); }
        }

        internal static string PrintingNotSuccessfull
        {
            get { return ResourceManager.GetString("PrintingNotSuccessfull", resourceCulture); }
        }

        internal static string QuerySaveCaption
        {
            get { return ResourceManager.GetString("QuerySaveCaption", resourceCulture); }
        }

        internal static string QuerySaveText
        {
            get { return ResourceManager.GetString("QuerySaveText", resourceCulture); }
        }

        internal static string QuerySwitchTMCaptionFormat
        {
            get { return ResourceManager.GetString("QuerySwitchTMCaptionFormat", resourceCulture); }
        }

        internal static string QuerySwitchTMText
        {
            get { return ResourceManager.GetString("QuerySwitchTMText", resourceCulture); }
        }

        internal static string SaveDefaultWarning
        {
            get { return ResourceManager.GetString("SaveDefaultWarning", resourceCulture); }
        }

        internal static string SaveDefaultWithAutosaveWarning
        {
            get { return ResourceManager.GetString("SaveDefaultWithAutosaveWarning", resourceCulture); }
        }

        internal static string SaveSettingsLocally
        {
            get { return ResourceManager.GetString("SaveSettingsLocally", resourceCulture); }
        }

        internal static string SharedPathNotFound
        {
            get { return ResourceManager.GetString("SharedPathNotFound", resourceCulture); }
        }

        internal static string TMNotAvailable
        {
            get { return ResourceManager.GetString("TMNotAvailable", resourceCulture); }
        }

        internal static string Unknown
        {
            get { return ResourceManager.GetString("Unknown", resourceCulture); }
        }

        internal static string WarningText
        {
            get { return ResourceManager.GetString("WarningText", resourceCulture); }
        }

        internal static string WindowNameWarning
        {
            get { return ResourceManager.GetString("WindowNameWarning", resourceCulture); }
        }

        internal static string YouDoNotHaveAnyPrinterText
        {
            get { return ResourceManager.GetString("YouDoNotHaveAnyPrinterText", resourceCulture); }
        }

        internal static string strOptions
        {
            get { return ResourceManager.GetString("strOptions", resourceCulture); }
        }

        internal static string NoLicense
        {
            get { return ResourceManager.GetString("NoLicense", resourceCulture); }
        }

        internal static string BackUpDataFoundTitle
        {
            get { return ResourceManager.GetString("BackUpDataFoundTitle", resourceCulture); }
        }

        internal static string BackUpDataFoundText
        {
            get { return ResourceManager.GetString("BackUpDataFoundText", resourceCulture); }
        }

        internal static string BackUpDataMoveAndOpen
        {
            get { return ResourceManager.GetString("BackUpDataMoveAndOpen", resourceCulture); }
        }

        internal static string BackUpDataOpenFolder
        {
            get { return ResourceManager.GetString("BackUpDataOpenFolder", resourceCulture); }
        }

        internal static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        internal static string ActionDescription
        {
            get { return ResourceManager.GetString("ActionDescription", resourceCulture); }
        }

        internal static string OK
        {
            get { return ResourceManager.GetString("OK", resourceCulture); }
        }

        internal static string About
        {
            get { return ResourceManager.GetString("About", resourceCulture); }
        }

        internal static string AboutVersions
        {
            get { return ResourceManager.GetString("AboutVersions", resourceCulture); }
        }

        internal static string Version
        {
            get { return ResourceManager.GetString("Version", resourceCulture); }
        }

        internal static string LogLevel
        {
            get { return ResourceManager.GetString("LogLevel", resourceCulture); }
        }

        internal static string LogFolder
        {
            get { return ResourceManager.GetString("LogFolder", resourceCulture); }
        }

        internal static string OptionsFileMenu
        {
            get { return ResourceManager.GetString("OptionsFileMenu", resourceCulture); }
        }

        internal static string OptionsOpen
        {
            get { return ResourceManager.GetString("OptionsOpen", resourceCulture); }
        }

        internal static string OptionsSave
        {
            get { return ResourceManager.GetString("OptionsSave", resourceCulture); }
        }

        internal static string OptionsSaveAs
        {
            get { return ResourceManager.GetString("OptionsSaveAs", resourceCulture); }
        }

        internal static string OptionsSaveAsDefault
        {
            get { return ResourceManager.GetString("OptionsSaveAsDefault", resourceCulture); }
        }

        internal static string OptionsSaveUserTest
        {
            get { return ResourceManager.GetString("OptionsSaveUserTest", resourceCulture); }
        }

        internal static string OptionsRevert
        {
            get { return ResourceManager.GetString("OptionsRevert", resourceCulture); }
        }

        internal static string OptionsFactoryDefaults
        {
            get { return ResourceManager.GetString("OptionsFactoryDefaults", resourceCulture); }
        }

        internal static string SaveUserTestTitle
        {
            get { return ResourceManager.GetString("SaveUserTestTitle", resourceCulture); }
        }

        internal static string SaveUserTestShared
        {
            get { return ResourceManager.GetString("SaveUserTestShared", resourceCulture); }
        }

        internal static string SaveUserTestPrivate
        {
            get { return ResourceManager.GetString("SaveUserTestPrivate", resourceCulture); }
        }
    }
}
