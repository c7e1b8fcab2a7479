using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.Data.Types
{
	/// <summary>
	/// Keeps persistent options for the application.
	/// </summary>
	[XmlType(Namespace = Options.NameSpace)]
	[XmlRoot(Namespace = Options.NameSpace)]
	public class Options : GlobalizedObject, ICloneable, IPrintOptions
	{
		/// <summary>
		/// XML namespace for the options document. XmlSerializer reads a saved root element only if
		/// it uses this exact namespace, so changing it stops earlier options files from loading.
		/// </summary>
		internal const string NameSpace = "urn:schemas-jaldera-com:kerneloptions";
		private const CalenderInterval CalibrationIntervalDefault = CalenderInterval.eNone;
        private string _optionsName = string.Empty;
        private Rectangle _optionsFormPosition = new Rectangle();
        private string _usertestName;
        [XmlIgnore]
        private string _globalOptionsName;

        private const JalvetroTraceLevel logLevelReleaseDefault = JalvetroTraceLevel.Error;
        private const JalvetroTraceLevel logLevelEvaluationDefault = JalvetroTraceLevel.Verbose;
        /// <summary>
        /// The starting level depends on ReleaseInfo.ReleaseVersion. It must use the same two
        /// defaults as ShouldSerializeLogLevel, so an unchanged level is not written.
        /// </summary>
        private JalvetroTraceLevel _logLevel = (ReleaseInfo.ReleaseVersion) ? logLevelReleaseDefault : logLevelEvaluationDefault;
        private bool _autoSave = true;
        private bool _promptForSaveOnPluginChange;
        private SaveFolder _saveFolder;
        private bool _openControlPanel;
        private bool _showClientDetails = true;
        /// <summary>
        /// Computed once per instance at construction. A deserialized Language attribute then
        /// replaces it.
        /// </summary>
        private string _language = GetCurrentLanguage();
        private StringCollection _disabledPlugins = new StringCollection();
        private string _alternativeClientName;
        private bool _slaveMode;
        private bool allowDataCollection = true;
        private string _lastSelectedReportTemplate;
        private bool _showConfidential = true;
        private bool _useWysiwygSettings = true;
        private string _defaultPrintTemplate;
        private IEPageOptions _reportPageOption = new IEPageOptions();
        private bool _printBackgroundColorsAndImages;
        const bool connectToNoahDataBaseStandAloneDefault = true;
        /// <summary>
        /// Each initial value equals the [DefaultValue] on its property. XmlSerializer leaves a
        /// value out while it still equals that default.
        /// </summary>
        private bool connectToNoahDataBaseStandAlone = true;
        const bool connectToOTOBaseDataBaseStandAloneDefault = false;
        private bool connectToOTOBaseDataBaseStandAlone = false;
        const bool fastViewDataEnabledDefault = false;
        private bool fastViewDataEnabled = false;
        const bool closeWithoutPromptingWhenAnotherNoahModuleIsLaunchedDefault = false;
        private bool closeWithoutPromptingWhenAnotherNoahModuleIsLaunched = false;

        /// <summary>
        /// Every tracked setter goes through here. A null destination always counts as a change,
        /// even when source is null too.
        /// </summary>
        protected virtual void SetAndDirty<T>(ref T destination, T source)
        {
            // OptionsDirty is accumulated, not overwritten. Assigning an equal value leaves it
            // as it was.
            OptionsDirty |= destination == null || !destination.Equals(source);
            destination = source;
        }

		/// <summary>
		/// Gets or sets the size and position given in screen coordinates where the Options application (Kernel OptionsForm) 
        /// should be drawn upon next form launch.
		/// </summary>
		public Rectangle OptionsFormPosition
		{
			get { return _optionsFormPosition; }
            // Rectangle is a struct, so Equals compares position and size rather than identity.
            set { SetAndDirty(ref _optionsFormPosition, value); }
		}

		/// <summary>
        /// <see cref="UsertestName"/> & <see cref="GlobalOptionsName"/>
		/// </summary>
		public string OptionsName
		{
			// Read-only, so XmlSerializer never writes it. It is filled only through UsertestName
			// or GlobalOptionsName, and whichever was assigned last wins.
			get { return _optionsName; }
		}

		/// <summary>
        /// When using XmlSerializer, XmlIgnore attribute expects this property and OptionsName 
        /// to be exactly synchronized. Using this property as OptionsName is considered as UserTest kind.
		/// </summary>
		[XmlIgnore]
		public string UsertestName
        {
            get { return _usertestName; }
            set
            {
                // _optionsName is updated before the event is raised, so handlers reading
                // OptionsName see the new name.
                SetAndDirty(ref _optionsName, value);
                _usertestName = value;
                // Raised on every assignment, including one with an unchanged value.
                OnOptionsNameChanged();
            }
		}
		/// <summary>
		/// When using XmlSerializer, XmlIgnore attribute is not defined because this property is used for rebuilding options from the registry. 
		/// In this case, this property and OptionsName are not synchronized. Using this property or OptionsName as OptionsName is subject to circumstances.
		/// </summary>
        public string GlobalOptionsName
        {
            get { return _globalOptionsName; }
            set
            {
                // Shares _optionsName with UsertestName. Setting this leaves _usertestName as it
                // was, so the two can disagree.
                SetAndDirty(ref _optionsName, value);
                _globalOptionsName = value;
                OnOptionsNameChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an option has been changed.
        /// </summary>
        [XmlIgnore]
        public bool OptionsDirty { get; set; }

        /// <summary>
        /// Gets or sets the tracings level of the application.
        /// </summary>
        /// <remarks>Default value is Error in release mode and Verbose in evaluation.</remarks>
        [Browsable(false)]
        [XmlAttribute]
        public JalvetroTraceLevel LogLevel
        {
            get { return _logLevel; }
            set
            {
                SetAndDirty(ref _logLevel, value);
                // Raised even when the level did not change.
                OnLogLevelChanged();
            }
        }

        /// <summary>
        /// Indicates whether <see cref="LogLevel"/> property should be serialized.
        /// </summary>
        /// <returns>Returns TRUE if the property should be serialized, false otherwise.</returns>
        public bool ShouldSerializeLogLevel()
        {
            // Follows the XmlSerializer ShouldSerialize pattern. Only a level that differs from
            // the current mode's default is written, e.g. Verbose in release mode.
            return (ReleaseInfo.ReleaseVersion) ? _logLevel != logLevelReleaseDefault : _logLevel != logLevelEvaluationDefault;
        }

        /// <summary>
        /// Allows triggering several dependant events when the log level has changed.
        /// </summary>
        /// <see cref="LogLevel"/>
        public event EventHandler LogLevelChanged;
        protected void OnLogLevelChanged()
        {
            if (LogLevelChanged != null)
            {
                LogLevelChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Boolean to indicate whether the test results should be written to the database (returns true if so).
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool AutoSave
        {
            get { return _autoSave; }
            set { SetAndDirty(ref _autoSave, value); }
        }

        /// <summary>
        /// Boolean to indicate whether to prompt for saving when the plugin is changed.
        /// </summary>
        public bool PromptForSaveOnPluginChange
        {
            get { return _promptForSaveOnPluginChange; }
            set { SetAndDirty(ref _promptForSaveOnPluginChange, value); }
        }

        /// <summary>
        /// Indicates whether new data should be saved as a private result or public results.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(SaveFolder.Private)]
        public SaveFolder SaveFolder{
            get { return _saveFolder; }
            set { SetAndDirty(ref _saveFolder, value); }
        }

        /// <summary>
        /// Boolean to indicate whether a database backup should be automaticly made when ez-DataBase is closed.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool CreateBackup{ get; set; }

        /// <summary>
        /// Boolean to indicate whether to prompt for test description when performing test actions.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool PromptForActionDescription { get; set; }

        /// <summary>
        /// Boolean to indicate whether to lock User tests from editing.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool LockUserTests { get; set; }

        /// <summary>
        /// Boolean to indicate whether to unlock User tests from editing.
        /// </summary>
        [XmlIgnore]
        [DefaultValue(false)]
        public bool AreUserTestsForcedOpen { get; set; }

        /// <summary>
        /// Boolean to indicate whether to lock User tests from editing.
        /// </summary>
        [XmlIgnore]
        public bool EffectiveLockUserTests
        {
            // Forcing open wins over LockUserTests. Because AreUserTestsForcedOpen is XmlIgnore,
            // the override lasts only for the current process.
            get { return !AreUserTestsForcedOpen && LockUserTests; }
        }

        /// <summary>
        /// Boolean flag to deciede if open ControlPanel (active devices box) when creating KernelForm
        /// </summary>
        [DefaultValue(false)]
        [XmlAttribute]
        public bool OpenControlPanel
        {
            get{ return _openControlPanel; }
            set { SetAndDirty(ref _openControlPanel, value);}
        }

        /// <summary>
        /// The field starts at true to match this default.
        /// </summary>
        [DefaultValue(true)]
        [XmlAttribute]
        public bool ShowClientDetails
        {
            get{ return _showClientDetails; }
            set { SetAndDirty(ref _showClientDetails, value);}
        }

        private static string GetLanguageName(System.Globalization.CultureInfo ci)
        {
            // Returns the culture name, e.g. "en-US" for LCID 1033 or "en" for LCID 9.
            return ci.Name;
        }

        /// <summary>
        /// Gets or sets the default language of the application. Setting values for this property do NOT cause UI changes, 
        /// and should only take effect at the next application startup.
        /// </summary>
        [XmlAttribute]
        public string Language
        {
            // Holds a culture name string, not an LCID.
            get { return _language; }
            set { SetAndDirty(ref _language, value); }
        }

        /// <summary>
        /// Gets the name of the current culture info in the user’s operating system.
        /// Outside release mode, US English is used. In release mode, neutral English is used if the system culture is US English.
        /// </summary>
        /// <returns>The name of the PROPOSED language ID.</returns>
        private static string GetCurrentLanguage()
        {
            // Outside release mode the result is always "en-US", whatever the system culture is.
            if (!ReleaseInfo.ReleaseVersion)
			{
                return GetLanguageName(new System.Globalization.CultureInfo(1033));
			}
            // In release mode a US English UI culture becomes neutral "en". Any other UI culture
            // passes through by name, e.g. "de-DE".
            return (System.Globalization.CultureInfo.CurrentUICulture.LCID == 1033) ? GetLanguageName(new System.Globalization.CultureInfo(9)) : GetLanguageName(System.Globalization.CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Gets or sets a collection (String[]) containing the assemblies (plugins) to exclude from initialization.
        /// </summary>
        [TypeConverter(typeof(CollectionConverter))]
        public StringCollection DisabledPluginTypeNames
        {
            get { return _disabledPlugins; }
            // Only replacing the collection marks the options dirty. Adding to or removing from
            // the returned collection in place leaves OptionsDirty unchanged.
            set { SetAndDirty(ref _disabledPlugins, value); }
        }

        /// <summary>
        /// Gets a value indicating whether Aud plugin are enabled in the current configuration.
        /// </summary>
        public bool IsAudPluginEnabled
        {
            // Exact, case-sensitive match on the full type name. DisabledPluginTypeNames must not
            // be null here.
            get { return !DisabledPluginTypeNames.Contains("BriteMex.Plugin.Aud.AudPlugin"); }
        }

	    /// <summary>
		/// Gets or sets value indicating whether the options automatically shall be saved after termination or after plugin change (if true).
		/// NOTE: Not used anymore
		/// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool AutoSaveOptions
        {
            // Always false. Having no setter, it is never written by XmlSerializer.
            get { return false; }
        }

        /// <summary>
        /// Allows triggering several dependant UI events when the options name has changed.
        /// </summary>
        /// <see cref="OptionsName"/>
        public event EventHandler OptionsNameChanged;
        protected void OnOptionsNameChanged()
        {
            if (OptionsNameChanged != null)
            {
                OptionsNameChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the Client name, used when replacing the default noah client with another one.
        /// </summary>
        [XmlAttribute]
        public string AlternativeClientName
        {
            get { return _alternativeClientName; }
            set { SetAndDirty(ref _alternativeClientName, value); }
        }

        /// <summary>
        /// Gets or sets a property which indicates whether the application should be launched in slave mode.
        /// </summary>
        [XmlAttribute]
        public bool SlaveMode
        {
            get { return _slaveMode; }
            set { SetAndDirty(ref _slaveMode, value); }
        }

        /// <summary>
        /// Gets or sets the property for data collection.
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DefaultValue(true)]
        public bool AllowDataCollection
        {
            get { return allowDataCollection; }
            set { SetAndDirty(ref allowDataCollection, value); }
        }

        public string LastSelectedReportTemplate
        {
            get { return _lastSelectedReportTemplate; }
            set { SetAndDirty(ref _lastSelectedReportTemplate, value); }
        }

        public bool ShowConfidential
        {
            get { return _showConfidential; }
            set { SetAndDirty(ref _showConfidential, value); }
        }

        public bool UseWysiwygSettings
        {
            get { return _useWysiwygSettings; }
            set { SetAndDirty(ref _useWysiwygSettings, value); }
        }

        public string DefaultPrintTemplate
        {
            get { return _defaultPrintTemplate; }
            set { SetAndDirty(ref _defaultPrintTemplate, value); }
        }

        public IEPageOptions ReportPageOption
        {
            get { return _reportPageOption; }
            set { SetAndDirty(ref _reportPageOption, value); }
        }

        public bool PrintBackgroundColorsAndImages
        {
            get { return _printBackgroundColorsAndImages; }
            set { SetAndDirty(ref _printBackgroundColorsAndImages, value);}
        }

        /// <summary>
		/// The templates selected as shown (and used) in the Print-dialog.
		/// List containing the selected templates which will be printed.
		/// </summary>
        public List<TemplateMetaData> SelectedPrintTemplates{ get; set;}

        /// <summary>
        /// Gets or sets a boolean value that indicates whether independent mode or not
        /// Setting this property to FALSE allows to access to the OTO database
        /// </summary>
        [DefaultValue(true)]
        public bool ConnectToNoahDataBaseStandAlone
        {
            get { return connectToNoahDataBaseStandAlone; }
            set{ SetAndDirty(ref connectToNoahDataBaseStandAlone, value); }
        }

        /// <summary>
        /// Gets or sets a boolean value that indicates whether independent mode or not
        /// Setting this property to TRUE allows to access to the OTOBase database
        /// </summary>
        [DefaultValue(false)]
        public bool ConnectToOTObaseDataBaseStandAlone
        {
            get { return connectToOTOBaseDataBaseStandAlone; }
            set { SetAndDirty(ref connectToOTOBaseDataBaseStandAlone, value); }
        }

        /// <summary>
        /// Gets or sets a boolean value that indicates whether fast view date used or not.
        /// Setting this property to TRUE allows to use fast view data.
        /// </summary>
        [DefaultValue(false)]
        public bool FastViewDataEnabled
        {
            get { return fastViewDataEnabled; }
            set{ SetAndDirty(ref fastViewDataEnabled, value);}
        }

        /// <summary>
        /// Gets or sets a boolean value that indicates whether the application closes without prompting
        /// when another Noah module is launched.
        /// </summary>
        [DefaultValue(false)]
        public bool CloseWithoutPromptingWhenAnotherNoahModuleIsLaunched
        {
            get { return closeWithoutPromptingWhenAnotherNoahModuleIsLaunched; }
            // Tracked like the other flags; its field's initial value matches the false default.
            set { SetAndDirty(ref closeWithoutPromptingWhenAnotherNoahModuleIsLaunched, value); }
        }
        /// <summary>
        /// ICloneable.Clone() implementation.
        /// </summary>
        /// <returns>A shallow copy of this instance.</returns>
        public object Clone()
        {
            // Reference members stay shared with the original: DisabledPluginTypeNames,
            // ReportPageOption, SelectedPrintTemplates and the event subscribers. OptionsDirty is
            // copied as it is.
            return MemberwiseClone();
        }
	}
}
