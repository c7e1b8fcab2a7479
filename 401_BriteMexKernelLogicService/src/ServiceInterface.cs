/*
 * Acts as the kernel's central hub. One registered instance builds a dependency-injection
 * container, loads the plugin collection, and keeps plugins, settings files and external consumers
 * in step. Settings flow from persisters into each plugin or test modality when it is
 * instantiated: configuration, personal settings, and user settings with shared, backup, legacy
 * and factory-default fallbacks. Each cache refresh is pushed to external configuration consumers.
 * In the other direction, printable plugin actions plus an actors container are filtered by data
 * type and handed to external data consumers. The constructor, InitializePlugins and
 * LoadPluginOptions must run before code that reads plugins or settings, and FreePlugins or
 * Dispose tears that state down.
 */
namespace BriteMex.Kernel.Logic.Service
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using Jalvetro.Framework.DI.Interface.Initialize;
    using NorsaVel.NoahDataTypeCodes;
    using IxbeVel.MeasurementMetaData.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
    using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;
    using BriteMex.Diagnostics;
    using BriteMex.DiDependentTypes;
    using BriteMex.Kernel.Data.Types;
    using BriteMex.Kernel.DiContainer;
    using BriteMex.Kernel.Logic.ActionHandler;
    using BriteMex.Kernel.Logic.ActionSerializer;
    using BriteMex.Kernel.Logic.PluginManager;
    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin;
    using BriteMex.Utility;
    using UserControl = System.Windows.Controls.UserControl;

    /// <summary>
    /// Most state lives in instance fields, but _instance, _plugins and the startup status strings
    /// are static. Instance, GetNameOfType and StrLoad therefore reflect whichever object was
    /// constructed last. Dispose clears _instance and _plugins.
    /// </summary>
    public sealed class ServiceInterface : NotificationEngine, IPreliminaryStatus
    {
        /// <summary>
        /// Startup status read through StrLoad. The loading code in this class sets it to "shared",
        /// "backup" or "factory" according to where the user settings came from.
        /// </summary>
        private static string strLoad = string.Empty;
        /// <summary>
        /// Shared settings file path computed by LoadStartupSettings; it is static, so it outlives
        /// any one instance.
        /// </summary>
        private static string strSharedFile = string.Empty;

        /// <summary>
        /// Created only when the constructor is not in unit-test mode; Dispose disposes it and sets
        /// it back to null.
        /// </summary>
        private Jalvetro.Framework.DI.Interface.Initialize.IContainer _diContainer;
        /// <summary>
        /// Stays null when constructed for unit tests. ExternalReportingProvider checks for that,
        /// and plugins_Instansiated passes the value on unchanged.
        /// </summary>
        private readonly IDiResolver _diResolver;
        private IDomainCommandProcessor _domainCommandProcessor;
        private IRebusRemoteCallServer _remoteCallServer;
        private IRebusRemoteCallClient _remoteCallClient;

        private static ServiceInterface _instance;
        private static PluginCollection _plugins;
        /// <summary>
        /// True only while LoadPluginOptions runs; ServiceInterface_ViewOptionsChanged checks it so
        /// view-option changes raised by that initial load are not forwarded.
        /// </summary>
        private bool _loadingInitialOptions;
        /// <summary>
        /// Set by VerifyVersionCompatible. LoadSharedUserSettingBackup copies the backup over the
        /// shared settings file only when this is true.
        /// </summary>
        private bool isCompatibleVersion;
        private UserSettingsPersister _userSettings;
        private MeasurementSetupPersister _measurementSetup;
        private ViewOptionsPersister _viewOptions;
        private SessionFilePersister _sessionFile;
        private ConfigurationPersister _configurationPersister;
        private KernelOptions _optionsDialogConfiguration;
        private PersonalSettingsPersister _personalSettingsPersister;
        private OptionsPersister _optionsPersister;
        /// <summary>
        /// One-shot flag for remapping the selected print templates inside the Options getter. It
        /// is set before the remap runs, so the getter's own nested read of Options does not start
        /// the remap again.
        /// </summary>
        private bool _selectedPrintTemplatesFixedUpNewTemplateExtensions;

        #region Cache

        /// <summary>
        /// Set on the first read of ExternalReportingProvider even when nothing was resolved, so
        /// resolution is attempted only once per instance.
        /// </summary>
        private bool hasFetchedExternalReportingProvider;
        private IExternalReportingProvider externalReportingProvider;

        /// <summary>
        /// Maps a data type to the plugin chosen for it by PluginFromDataType, null results
        /// included, so repeated lookups skip the scan over all plugins.
        /// </summary>
        private readonly Dictionary<DataType, Plugin> _dataType2PluginCache = new Dictionary<DataType, Plugin>();

        #endregion

        #region Journal

        /// <summary>
        /// Plugin type name looked up by the JournalEntry property.
        /// </summary>
        private const string journalEntryTypeName = "BriteMex.Plugin.Journal.JournalPlugin";

        #endregion

        /// <summary>
        /// Test-only overload. The chained constructor runs first in unit-test mode, which skips
        /// the DI container and remote-call setup. Only after that are both flags checked, and
        /// ArgumentException is thrown unless both are true; by then _instance already points at
        /// this object.
        /// </summary>
        public ServiceInterface(ISynchronizeInvoke syncObject, bool forUnitTestOnly, bool forUnitTestOnly2)
            : this(syncObject, true)
        {
            if (!(forUnitTestOnly && forUnitTestOnly2))
            {
                throw new ArgumentException("forUnitTestOnly and forUnitTestOnly2 must be true");
            }
        }

        /// <summary>
        /// Production overload: runs the full setup, including the DI container, external consumers
        /// and the remote-call queues.
        /// </summary>
        public ServiceInterface(ISynchronizeInvoke syncObject)
            : this(syncObject, false)
        {
        }

        /// <summary>
        /// Does the work for all overloads. Outside unit-test mode it builds the DI container and
        /// registers the tracker, the logger and a WinForms sync object. It then resolves the
        /// domain command processor and the external consumer sets, and initializes both
        /// remote-call endpoints. The configuration load, log level and action-handler
        /// subscriptions at the end run in every mode.
        /// </summary>
        public ServiceInterface(ISynchronizeInvoke syncObject, bool forUnitTestOnly)
            : base(syncObject)
        {
            OdsTrace.Instance.WriteVerbose("ServiceInterface constructor says hello");
            // Assigned first so the static Instance is already usable by anything reached from the
            // rest of this constructor, such as LoadConfiguration.
            _instance = this;

            if (!forUnitTestOnly)
            {
                OdsTrace.Instance.WriteInfo("Adding to DI container BEGIN");
                _diContainer = BriteMex.Kernel.DiContainer.DiContainer.CreateContainer();
                _diContainer.AddInstance(TrackingAnalyst.Instance.InnerTracker);
                _diContainer.AddInstance(OdsTrace.Instance.Logger);
                _diContainer.AddInstance(new WinFormSyncObject());
                OdsTrace.Instance.WriteInfo("Adding to DI container END");

                OdsTrace.Instance.RemoveOwnership();
                _domainCommandProcessor = _diContainer.Resolve<IDomainCommandProcessor>();

                // The resolver wraps the container, and the lazy-resolve service obtained through
                // it is handed that same resolver. The cast requires the container to return the
                // concrete LazyResolver type for ILazyResolve.
                _diResolver = new ResolverClass(_diContainer);
                ((LazyResolver)_diResolver.Resolve<Jalvetro.Framework.DI.Interface.ILazyResolve>()).SetResolver(_diResolver);
                // Each consumer set is optional: when resolution yields null, the matching request
                // events are simply not hooked.
                ExternalDataConsumers = _diResolver.Resolve<IExternalDataConsumers>();
                if (ExternalDataConsumers != null)
                {
                    ExternalDataConsumers.RequestDataUpdate += ExternalDataConsumers_RequestDataUpdate;
                }

                ExternalConfigurationConsumers = _diResolver.Resolve<IExternalConfigurationConsumers>();
                if (ExternalConfigurationConsumers != null)
                {
                    ExternalConfigurationConsumers.RequestConfigurationUpdate += ExternalConfigurationConsumers_RequestConfigurationUpdate;
                    ExternalConfigurationConsumers.IsConfigurationTypeSupportedEventHandler += ExternalConfigurationConsumers_IsConfigurationTypeSupportedEventHandler;
                }

                // A failure to resolve or initialize either remote-call endpoint is only logged
                // and construction continues. One exception skips the rest of this block, so when
                // the server fails the client stays unset.
                try
                {
                    _remoteCallServer = _diResolver.Resolve<IRebusRemoteCallServer>();
                    _remoteCallServer.Initialize("ZalriVioRemoteCallQueue");
                    _remoteCallClient = _diResolver.Resolve<IRebusRemoteCallClient>();
                    _remoteCallClient.Initialize("ZalriVioRemoteClientResponseQueue");
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError(string.Format("RemoteCallSercer wwas no resolved successfully. The error was {0}", e.Message));
                }
            }

            // Backup requests from the action handler run actionHandler_BackupRequest; FreePlugins
            // removes this handler again.
            this.ActionHandler.BackupRequest += this.actionHandler_BackupRequest;

            // Load and save configuration
            this.LoadConfiguration();

            // The jalvetroLevel can be unknown at start (from some trace listners). Setting to Verbose might be helpful.
            OdsTrace.Instance.JalvetroLevel = this.Options.LogLevel;

            // Set the IMC handler
            this.ActionHandler.InitializeIMC += new EventHandler<IMCClientCmdEventArgs>(this.actionHandler_InitializeIMC);

            OdsTrace.Instance.WriteVerbose("ServiceInterface constructor says goodbye");
        }

        /// <summary>
        /// Answers a consumer's query by checking the type names it consumes against the loaded
        /// plugins and their test modalities.
        /// </summary>
        private void ExternalConfigurationConsumers_IsConfigurationTypeSupportedEventHandler(object sender, IsConfigurationTypeSupportedEventArgs e)
        {
            e.IsConfigurationTypeSupported = IsConfigurationTypesSupported(e.ConsumedConfigurationTypes);
        }

        #region ExternalConfigurationConsumers

        /// <summary>
        /// Sends the requested types only to the consumer that raised the event. A sender that is
        /// not an IExternalConfigurationConsumer turns into null, and the update then goes to all
        /// consumers.
        /// </summary>
        private void ExternalConfigurationConsumers_RequestConfigurationUpdate(object sender, EventArgs<IEnumerable<string>> e)
        {
            UpdateExternalConfigurationConsumers(e.Value, false, sender as IExternalConfigurationConsumer);
        }

        /// <summary>
        /// Builds key/value pairs for the given type names and pushes them out. SortTypes splits
        /// the names into three groups. Plugin configuration entries get the key "Config." plus the
        /// type; each kernel entry adds a SharedKernelConfiguration helper; each user-settings name
        /// yields a view-options entry and a measurement-settings entry. With refreshCache set,
        /// both caches are reloaded first. Example: ["Config.A", "B"] yields "Config.A" plus the
        /// two B entries when B has a cached value.
        /// </summary>
        private void UpdateExternalConfigurationConsumers(IEnumerable<string> types, bool refreshCache, IExternalConfigurationConsumer specificReceiver)
        {
            var updatedObjects = new List<KeyValuePair<string, object>>();

            List<string> pluginConfigurationTypes;
            List<string> kernelConfigurationTypes;
            List<string> userSettingsTypes;
            SortTypes(types, out pluginConfigurationTypes, out kernelConfigurationTypes, out userSettingsTypes);

            if (refreshCache)
            {
                UserSettings.RefreshCache(userSettingsTypes);
                Configuration.RefreshCache(pluginConfigurationTypes);
            }

            foreach (var pluginType in pluginConfigurationTypes)
            {
                updatedObjects.Add(new KeyValuePair<string, object>("Config." + pluginType, Configuration.GetCachedValue(pluginType)));
            }

            foreach (var configType in kernelConfigurationTypes)
            {
                // One entry is added per matching name, and every one carries the same key and a
                // helper over AllUsersKernelConfiguration.
                updatedObjects.Add(new KeyValuePair<string, object>("SharedKernelConfiguration", new SharedKernelConfigurationHelper(AllUsersKernelConfiguration)));
            }

            foreach (var userSettingType in userSettingsTypes)
            {
                // A name may arrive with the measurement-settings prefix or the view-options
                // prefix. Either is stripped so the cache lookup uses the bare type name; for
                // example "MeasSettingsX" is looked up as "X".
                var userSettingTypeName = userSettingType;
                if (userSettingTypeName.StartsWith("MeasSettings"))
                {
                    userSettingTypeName = userSettingTypeName.Remove(0, "MeasSettings".Length);
                }
                else if (userSettingTypeName.StartsWith(SerializerBase.ViewOptionsPrefix))
                {
                    userSettingTypeName = userSettingTypeName.Remove(0, SerializerBase.ViewOptionsPrefix.Length);
                }

                var v = UserSettings.GetCachedValue(userSettingTypeName);
                // Types with no cached value are skipped silently. A cached value that is not a
                // ValuePair makes the cast below throw InvalidCastException.
                if (v != null)
                {
                    var val = (ValuePair)v;
                    // The view-options key is the bare name followed by the ViewOptionsPrefix
                    // constant, while the measurement key puts its prefix in front. Consumers
                    // receive exactly these two forms.
                    updatedObjects.Add(new KeyValuePair<string, object>((userSettingTypeName ?? "") + SerializerBase.ViewOptionsPrefix, val.ViewOptions));
                    updatedObjects.Add(new KeyValuePair<string, object>("MeasSettings" + userSettingTypeName, val.MeasurementSettings));
                }
            }

            // A specific receiver is called with true as the second argument; the broadcast path
            // uses the one-argument call on the consumer set.
            if (specificReceiver != null)
            {
                specificReceiver.UpdateConfigurations(updatedObjects, true);
            }
            else
            {
                ExternalConfigurationConsumers.UpdateConfigurations(updatedObjects);
            }
        }

        /// <summary>
        /// Splits names into three lists in order of precedence. Example: ["Config.A",
        /// "SharedKernelConfiguration", "X", "X"] gives plugin ["A"], kernel
        /// ["SharedKernelConfiguration"] and user ["X"]. Except drops duplicates, so the kernel and
        /// user lists hold distinct names while the plugin list keeps repeats. The queries
        /// enumerate the input several times before ToList, so it must not change meanwhile.
        /// </summary>
        private static void SortTypes(IEnumerable<string> types, out List<string> pluginConfigurationTypes, out List<string> kernelConfigurationTypes, out List<string> userSettingsTypes)
        {
            var pluginConfigurationTypesEnumerable = types.Where(x => x.StartsWith("Config."));
            var remainingTypes = types.Except(pluginConfigurationTypesEnumerable);
            // Only the prefix is removed, so "Config.A.B" becomes "A.B".
            pluginConfigurationTypes = pluginConfigurationTypesEnumerable.Select(y => y.Substring("Config.".Length)).ToList();

            var kernelConfigurationTypesEnumerable = remainingTypes.Where(x => x.StartsWith("SharedKernelConfiguration"));
            remainingTypes = remainingTypes.Except(kernelConfigurationTypesEnumerable);
            kernelConfigurationTypes = kernelConfigurationTypesEnumerable.ToList();

            userSettingsTypes = remainingTypes.ToList();
        }

        /// <summary>
        /// Resends every type the consumers declared, without refreshing the caches, to all
        /// consumers.
        /// </summary>
        private void UpdateExternalConfigurationConsumers()
        {
            this.UpdateExternalConfigurationConsumers(this.ExternalConfigurationConsumers.ConsumedConfigurationTypes, false, null);
        }

        /// <summary>
        /// Set only when the constructor is not in unit-test mode; it stays null otherwise.
        /// </summary>
        private IExternalConfigurationConsumers ExternalConfigurationConsumers
        {
            get;
            set;
        }

        #endregion

        #region ExternalDataConsumers

        private void ExternalDataConsumers_RequestDataUpdate(object sender, EventArgs<IEnumerable<DataType>> e)
        {
            RefreshExternalDataConsumers(e.Value);
        }

        /// <summary>
        /// Finds the owning plugin for each requested data type and gathers each distinct plugin's
        /// printable actions. It adds an actors container when the actors type is requested, then
        /// keeps only actions whose data type is in the request. Example: types [Actors, T], where
        /// T maps to plugin P, give P's actions of type T plus one actors container. P's actions of
        /// other types are dropped by the filter.
        /// </summary>
        private void RefreshExternalDataConsumers(IEnumerable<DataType> dataTypes)
        {
            var plugins = new List<Plugin>();
            foreach (var dataType in dataTypes)
            {
                // Data types with no eligible plugin come back as null and are skipped.
                var plugin = PluginFromDataType(dataType);
                if (plugin != null)
                {
                    plugins.Add(plugin);
                }
            }

            var actions = new List<IActionWithOwner>();

            // Distinct keeps a plugin that owns several requested types from contributing its
            // actions more than once.
            foreach (var item in plugins.Distinct())
            {
                var loadTheseActions = item.Instance.GetActionsForPrinting();
                // Each action is paired with its owning plugin instance; the actors container
                // below has no owner, so it gets null.
                actions.AddRange(loadTheseActions.Select(x => new ActionWithOwner(x, item.Instance)));
            }

            if (dataTypes.Contains((DataType)DataTypeCodes.Actors))
            {
                actions.Add(new ActionWithOwner(new PrintDataContainer(Actors, (DataType)DataTypeCodes.Actors, SessionDate), null));
            }

            // The filter is lazy; it runs when UpdateExternalDataConsumers enumerates the
            // sequence.
            var filteredActions = actions.Where(action => Contain(dataTypes, action));

            this.UpdateExternalDataConsumers(filteredActions);
        }

        /// <summary>
        /// Full refresh over every data type the consumers declared.
        /// </summary>
        protected internal override void RefreshExternalDataConsumers()
        {
            this.RefreshExternalDataConsumers(ExternalDataConsumers.ConsumedDataTypes);
        }

        /// <summary>
        /// Matches an action by the data type of its id taken after WithoutInstance. A null action
        /// or one without action data never matches.
        /// </summary>
        private static bool Contain(IEnumerable<DataType> dataTypes, IAction action)
        {
            if (action == null)
            {
                return false;
            }

            if (action.ActionData == null)
            {
                return false;
            }

            return dataTypes.Contains(action.ActionData.WithoutInstance().ActionId.DataType);
        }

        #endregion

        #region Checks of configuration and data

        /// <summary>
        /// Indicate if all configuration type in the list are supported by the kernel and its plugins. 
        /// This is done in order to determine if it is meaningful for an external configuration consumer to receive configuration updates under the types in the list. 
        /// </summary>
        /// <param name="configurationTypes">The type names of the plugins and test modalities.</param>
        /// <returns>bool</returns>
        private bool IsConfigurationTypesSupported(IEnumerable<string> configurationTypes)
        {
            List<string> pluginConfigurationTypes, kernelConfigurationTypes, userSettingsTypes;
            SortTypes(configurationTypes, out pluginConfigurationTypes, out kernelConfigurationTypes, out userSettingsTypes);

            // Returns true as soon as one enabled plugin, or one test modality of an enabled
            // plugin, has its full type name in the list. Names are compared exactly as given, so
            // a prefixed form such as "Config.A" does not match plugin type "A". Disabled plugins
            // are skipped together with their test modalities. An empty list or no match gives
            // false.
            foreach (Plugin p in _plugins)
            {
                if (p.Disabled)
                {
                    continue;
                }

                if (configurationTypes.Contains(p.TypeName))
                {
                    return true;
                }

                foreach (TestModality tm in p.TestModalities)
                {
                    if (configurationTypes.Contains(tm.TypeName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void OnActorsChanged()
        {
            base.OnActorsChanged();
            //// The update from base is from all plugins.
            //// The actors data is therefore sent directly.
            UpdateExternalDataConsumers(new List<IActionWithOwner> { new ActionWithOwner(new PrintDataContainer(Actors, (DataType)DataTypeCodes.Actors, SessionDate), null) });
        }

        #endregion

        //// Links a datatype to a plugin - if such a link exists 
        private Plugin PluginFromDataType(DataType dataType, bool includeDisabledPlugins = false)
        {
            // The cache is keyed by data type only. Whatever the first call found, null included,
            // is returned on later calls regardless of includeDisabledPlugins.
            if (_dataType2PluginCache.ContainsKey(dataType))
            {
                return _dataType2PluginCache[dataType];
            }

            Plugin entry = null;
            foreach (Plugin p in _plugins)
            {
                // Among plugins that can create the type, disabled ones count only when
                // includeDisabledPlugins is set or they implement IPseudoPlugin. The lowest
                // Priority value wins and ties keep the earlier plugin. Example: enabled A with
                // priority 5 and enabled B with priority 2 gives B.
                if (p.CanCreate.Contains(dataType))
                {
                    var isPseudoPlugin = p.Implements<IPseudoPlugin>();
                    if ((includeDisabledPlugins || !p.Disabled) || isPseudoPlugin)
                    {
                        if (entry == null || (p.Priority < entry.Priority))
                        {
                            entry = p;
                        }
                    }
                }
            }

            _dataType2PluginCache[dataType] = entry;
            return entry;
        }

        /// <summary>
        /// Lazily wraps the resolved provider together with this object and the current Options.
        /// Without a resolver (unit-test construction), or when resolution yields null, every read
        /// returns null.
        /// </summary>
        public IExternalReportingProvider ExternalReportingProvider
        {
            get
            {
                if (!this.hasFetchedExternalReportingProvider)
                {
                    this.hasFetchedExternalReportingProvider = true;
                    BriteMex.Kernel.DiContainer.IExternalReportingProvider erp = null;
                    if (this._diResolver != null)
                    {
                        erp = this._diResolver.Resolve<BriteMex.Kernel.DiContainer.IExternalReportingProvider>();
                    }

                    if (erp != null)
                    {
                        this.externalReportingProvider = new ExternalReportingProvider(erp, this, this.Options);
                    }
                }

                return this.externalReportingProvider;
            }
        }

        /// <summary>
        /// True when the plugin is not instantiated or its instance owns no data types in the
        /// action table. The name must match a loaded plugin, because the lookup result is
        /// dereferenced directly.
        /// </summary>
        public bool EnsureNoOpenActionsForPlugin(string pluginTypeName)
        {
            var plugin = Plugins.FindPluginByType(pluginTypeName);
            if (plugin.IsInstansiated)
            {
                return this.ActionHandler.ActionTable.GetOwnedDataTypes(plugin.Instance).Length == 0;
            }

            return true;
        }

        #region IMC

        /// <summary>
        /// Handles an IMC initialization request. The result starts as done (no error, not
        /// supported). It becomes success only when the first plugin flagged as IMC server lists
        /// the requested protocol; that plugin is then given the handler. The first IMC-server
        /// plugin ends the search either way, so later ones are not tried. Exceptions are logged
        /// and leave the result as it stood.
        /// </summary>
        private void actionHandler_InitializeIMC(object sender, IMCClientCmdEventArgs e)
        {
            e.lResult = (int)IMCServerEvent.eDone; // No Error, Not supported
            try
            {
                foreach (Plugin plugin in _plugins)
                {
                    if (plugin.Property != null && plugin.Property.IsImcServer)
                    {
                        if ((plugin.Property.SupportedImcProtocols == null) || (!ArrayContains(plugin.Property.SupportedImcProtocols, e.lParam)))
                        {
                            break;
                        }

                        OdsTrace.Instance.WriteVerbose(string.Format("IMC: Initialize IMC - Supporting plugin found, setting protocol to no {0}", e.lParam));
                        // The protocol is set on the handler before the plugin receives it, so the
                        // plugin sees the chosen protocol. An instance that is not IPluginIMC
                        // makes the cast throw, which the catch below logs.
                        this.ActionHandler.ImcHandler.CurrentProtocol = (TOCProtocol)e.lParam;
                        ((IPluginIMC)plugin.Instance).SetIMCHandler(this.ActionHandler.ImcHandler);
                        OdsTrace.Instance.WriteVerbose("IMC: Initialize IMC - Handler initialized.");
                        e.lResult = (int)IMCServerEvent.eSuccess;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("IMC: InitializeIMC " + CreateExceptionString(ex, false));
            }
        }

        /// <summary>
        /// Linear membership test over the plugin's supported protocol numbers.
        /// </summary>
        private static bool ArrayContains(IEnumerable<int> array, int reference)
        {
            foreach (int val in array)
            {
                if (val == reference)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Journal

        /// <summary>
        /// Returns the journal plugin's instance when it implements IJournalEntry, otherwise null.
        /// That plugin must be in the collection, because the lookup result is dereferenced
        /// directly.
        /// </summary>
        public IJournalEntry JournalEntry
        {
            get { return _plugins.FindPluginByType(journalEntryTypeName).Instance as IJournalEntry; }
        }

        #endregion

        #region UI Communication

        /// <summary>
        /// Raised through the two OnUIRequest overloads with a plain or an extended argument;
        /// handlers run synchronously on the raising thread.
        /// </summary>
        public event EventHandler<CommandEventArgs> UIRequest;

        private void OnUIRequest(MenuCommand uiCommand)
        {
            if (this.UIRequest != null)
            {
                this.UIRequest(this, new CommandEventArgs(uiCommand));
            }
        }

        /// <summary>
        /// Used by OnTestSelector to pass TestSelectorArgs along with the command.
        /// </summary>
        private void OnUIRequest(MenuCommand uiCommand, object args)
        {
            if (this.UIRequest != null)
            {
                this.UIRequest(this, new CommandEventArgsEx(uiCommand, args));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Last constructed instance; null after Dispose.
        /// </summary>
        public static ServiceInterface Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Culture

        /// <summary>
        /// Returns null in standalone mode. Otherwise it converts the LCID from the action handler
        /// to a culture name, for example 1033 becomes "en-US", and stores that name through the
        /// options persister. An LCID that CultureInfo rejects leaves an empty string and nothing
        /// is stored.
        /// </summary>
        public string GetCulture()
        {
            if (RunningMode.Standalone)
            {
                return null;
            }

            var lcid = this.ActionHandler.GetCulture();
            var s = string.Empty;
            try
            {
                s = new CultureInfo(lcid).Name;
                this._optionsPersister.SaveOtoLanguageToRegDb(s, false);
            }
            catch (ArgumentException)
            {
                //// Wasn't a valid culture that could be persisted
            }

            return s;
        }

        #endregion

        /// <summary>
        /// Loads plugins, leaving out those named in Options.DisabledPluginTypeNames. Reading
        /// Options creates the options persister, which SaveKernelOptions then relies on. The
        /// Instansiated handler applies settings to each plugin or test modality as it is created.
        /// </summary>
        public void InitializePlugins()
        {
            var pluginConfig = PluginLoader.LoadPlugins(Options.DisabledPluginTypeNames);
            SaveKernelOptions();

            _plugins = pluginConfig.Plugins;
            _plugins.Instansiated += this.plugins_Instansiated;
        }

        /// <summary>
        /// Loads the plugins without disabled plugins and without saving the kernel options.
        /// </summary>
        /// <param name="empty">Unused dummy parameter.</param>
        public void InitializePlugins(object empty)
        {
            // A null disabled list loads every plugin, and kernel options are not saved.
            var pluginConfig = PluginLoader.LoadPlugins(null);
            _plugins = pluginConfig.Plugins;
            _plugins.Instansiated += this.plugins_Instansiated;
        }

        /// <summary>
        /// Tears down in three steps, each with its own catch, so a failure is logged and the next
        /// step still runs. First the active test modality, persisters and backup hook are dropped
        /// and undo is cleared. Then notifications are unhooked from instantiated plugins. Finally
        /// Instansiated is unhooked and the collection disposed, leaving _plugins null until
        /// plugins are loaded again.
        /// </summary>
        public void FreePlugins()
        {
            #region Release JALVETRO objects

            try
            {
                // Clearing the active test modality first deactivates it while its plugin is still
                // alive.
                this.ActiveTestModality = null;
                _optionsPersister = null;
                _measurementSetup = null;
                _userSettings = null;
                _configurationPersister = null;
                _viewOptions = null;
                this.ActionHandler.BackupRequest -= this.actionHandler_BackupRequest;
                ClearUndoStack();
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("FreePlugins - step 1" + CreateExceptionString(e, false));
            }

            #endregion

            #region Unregister plugins and testmodalities

            try
            {
                // Only instantiated plugins were subscribed in plugins_Instansiated, so only they
                // are unsubscribed here.
                foreach (Plugin p in _plugins)
                {
                    if (p.IsInstansiated)
                    {
                        p.Instance.PostNotification -= activePlugin_PostNotification;
                        p.Instance.SendNotification -= activePlugin_SendNotification;
                    }
                }
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("FreePlugins - step 2" + CreateExceptionString(e, false));
            }

            #endregion

            #region Free plugins and test modalities

            try
            {
                _plugins.Instansiated -= this.plugins_Instansiated;
                this.ActiveTestModality = null;

                _plugins.Dispose();
                _plugins = null;
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("FreePlugins - step 3" + CreateExceptionString(e, false));
            }

            #endregion
        }

        #region Session handling

        /// <summary>
        /// Plugins push their current actions first, so the returned array reflects the latest
        /// state. The actors and session date that GetActionData also yields are discarded.
        /// </summary>
        public NoahAction[] GetAllNoahActions()
        {
            this.BroadcastAllActionsChanged(true);
            NoahAction[] noahActions;
            Actors actors;
            DateTime sessionDate;
            this.ActionData.GetActionData(out actors, out sessionDate, out noahActions);
            return noahActions;
        }

        /// <summary>
        /// Replaces the loaded actions. The active test modality is deactivated, the undo stack
        /// emptied and the actions loaded, with null becoming an empty array. Every plugin then
        /// starts a normal session, and the same test modality is made active again. The session
        /// date is kept because null is passed for it.
        /// </summary>
        public void SetActionsAndUpdatePlugins(NoahAction[] noahActionList)
        {
            var currentTestModality = this.ActiveTestModality;

            // "Shutdown" current test modality
            this.ActiveTestModality = null;

            //// Remove all actions from the undo stack
            ClearUndoStack();

            this.ActionHandler.SetActionsLoaded(noahActionList ?? new NoahAction[0]);

            this.NewSessionInAllPlugins(false, null);

            this.ActiveTestModality = currentTestModality;
        }

        /// <summary>
        /// Clears undo history and loaded actions, then starts a new normal session in all plugins;
        /// failures are only logged.
        /// </summary>
        public void ClearPlugins()
        {
            try
            {
                ClearUndoStack();
                ClearStandaloneActionData();
                this.NewSessionInAllPlugins(false, null);
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("ClearPlugins" + CreateExceptionString(e, false));
            }
        }

        /// <summary>
        /// Clears the user-test name and drops the user-settings, measurement-setup and
        /// view-options persisters so they are rebuilt on next access. It then starts a new session
        /// with the given date. The two steps are guarded separately, so a failure in the first
        /// still lets the plugins be reset.
        /// </summary>
        public void ResetPlugins(bool loadingData, DateTime sessionDate)
        {
            try
            {
                // Reads _optionsPersister directly, so Options must have been read earlier;
                // otherwise the exception is logged and the rest of this step is skipped.
                this._optionsPersister.Options.UsertestName = string.Empty;

                _measurementSetup = null;
                _userSettings = null;
                _viewOptions = null;

                ClearUndoStack();
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("ResetPlugins - step 1" + CreateExceptionString(e, false));
            }

            try
            {
                this.NewSessionInAllPlugins(loadingData, sessionDate);
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError("ResetPlugins - step 2" + CreateExceptionString(e, false));
            }
        }

        /// <summary>
        /// Reset data in all plugins.
        /// </summary>
        /// <param name="loadingData">
        /// True if all actions must be added with 'LoadingData' state.
        /// False if all actions must be added with 'Normal' state.
        /// </param>
        /// <param name="sessionDate">The session date.</param>
        private void NewSessionInAllPlugins(bool loadingData, DateTime? sessionDate)
        {
            // Only instantiated plugins get a new session; loadingData decides the state in which
            // they add their actions.
            foreach (Plugin p in _plugins)
            {
                if (p.IsInstansiated)
                {
                    p.Instance.MakeNewSession(loadingData);
                }
            }

            // A null date keeps the current session date. A different date goes through the
            // property setter and raises SessionDateChanged.
            if (sessionDate != null)
            {
                this.SessionDate = sessionDate.Value;
            }

            // Consumers are reset before the actors container is sent, so they start the session
            // holding only the actors data.
            this.ExternalDataConsumers.ResetAll();

            this.UpdateExternalDataConsumers(new List<IActionWithOwner> { new ActionWithOwner(new PrintDataContainer(Actors, (DataType)DataTypeCodes.Actors, SessionDate), null) });
        }

        #endregion

        #region Exception data for eCSI logger

        /// <summary>
        /// Builds log text for an exception and its inner chain. Each level adds its message, and
        /// only the innermost adds its stack trace, writing "null" or "String.Empty" when there is
        /// none. Example: outer "A" with inner "B" gives "Exception caught: A", then "Inner
        /// Exception: B", then "StackTrace = " and B's trace. Any exception while building replaces
        /// the whole text with a fixed message.
        /// </summary>
        public static string CreateExceptionString(Exception e, bool inner)
        {
            string retString = inner ? ("Inner Exception: ") : ("Exception caught: ");
            try
            {
                retString += e.Message;
                if (e.InnerException != null)
                {
                    retString += "\r\n" + CreateExceptionString(e.InnerException, true);
                }
                else
                {
                    retString += "\r\nStackTrace = ";
                    if (e.StackTrace == null)
                    {
                        retString += "null";
                    }
                    else if (e.StackTrace == string.Empty)
                    {
                        retString += "String.Empty";
                    }
                    else
                    {
                        retString += e.StackTrace;
                    }
                }
            }
            catch
            {
                retString = "Exception thrown in CreateExceptionString";
            }

            return retString;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Loads configuration (optional), personal settings and user settings in that order. The
        /// loading flag covers all three so view-option changes made during the load are not
        /// forwarded. The finally block resets it even when a load throws.
        /// </summary>
        public void LoadPluginOptions(bool loadConfiguration)
        {
            try
            {
                this._loadingInitialOptions = true;
                OdsTrace.Instance.WriteVerbose("LoadPluginOptions BEGIN");
                //// Configuration
                if (loadConfiguration)
                {
                    this.LoadConfiguration();
                }

                //// Personal settings
                this.LoadPersonalSettings();

                //// Material file. Always load data file from shared folder.
                this.LoadSettings();
                OdsTrace.Instance.WriteVerbose("LoadPluginOptions END");
            }
            finally
            {
                this._loadingInitialOptions = false;
            }
        }

        /// <summary>
        /// Tries the startup settings first and stops if they load. Otherwise it tries the shared
        /// backup, and getUserSettingError then tries legacy files and factory defaults as further
        /// fallbacks while building a message. The message is logged as a warning only when a note
        /// was added to the base text.
        /// </summary>
        internal void LoadSettings()
        {
            OdsTrace.Instance.WriteVerbose("ServiceInterface.LoadSettings says hello");

            bool userSettingFileNotFoundStartup = false;
            bool userSettingFileNotFoundBackup = false;
            // Both not-found flags start false; the loaders set them only on
            // DirectoryNotFoundException or FileNotFoundException.
            if (this.LoadStartupSettings(ref userSettingFileNotFoundStartup))
            {
                OdsTrace.Instance.WriteVerbose("ServiceInterface.LoadSettings says: LoadStartupSettings returned true. I'm out of here.");
                //// No error messages to show.
                return;
            }

            var loadUserSettingsBackupResult = this.LoadSharedUserSettingBackup(ref userSettingFileNotFoundBackup);
            var userSettingError = this.getUserSettingError(userSettingFileNotFoundStartup, userSettingFileNotFoundBackup, loadUserSettingsBackupResult);
            if (!userSettingError.Equals(StringResources.strUserSettings))
            {
                OdsTrace.Instance.WriteWarning(userSettingError);
            }

            OdsTrace.Instance.WriteVerbose("ServiceInterface.LoadSettings says goodbye");
        }

        /// <summary>
        /// Besides building text, this loads settings: after a failed backup it tries legacy
        /// settings, then factory defaults. The result is the base string plus a note for a loaded
        /// backup, loaded factory defaults or plain defaults; a legacy success adds nothing.
        /// Factory success adds its note unless both files were reported missing. Example: a first
        /// run with no startup and no backup file gives no note, so LoadSettings logs nothing.
        /// </summary>
        private string getUserSettingError(bool fileNotFoundStartup, bool fileNotFoundBackup, bool was_LoadUserSettingsBackup_Successful)
        {
            var userSettingError = StringResources.strUserSettings;

            if (was_LoadUserSettingsBackup_Successful)
            {
                userSettingError = userSettingError + " " + StringResources.strLoadBackupUserSettings;
                return userSettingError;
            }
                
            if (this.LoadLegacySettings())
            {
                return userSettingError;
            }

            if (this.LoadFactoryDefaultSettings())
            {
                if ((!fileNotFoundStartup) || (!fileNotFoundBackup))
                {
                    userSettingError = userSettingError + " " + StringResources.strLoadFactoryDefaultsUserSettings;
                }

                return userSettingError;
            }

            userSettingError = userSettingError + " " + StringResources.strLoadDefaultsUserSettings;
            return userSettingError;
        }

        /// <summary>
        /// Backing fields for SharedDriver, AvailableNetworkDriver and StrStartupSetting; the drive
        /// is assumed available until a search says otherwise.
        /// </summary>
        private string sharedDriver = string.Empty;
        private bool availableDriver = true;
        private string strstartupsetting = string.Empty;

        public string SharedDriver
        {
            get
            {
                return this.sharedDriver;
            }

            set
            {
                this.sharedDriver = value;
            }
        }

        /// <summary>
        /// OnReadyForStartupSettings and LoadStartupSettings read this after the drive search has
        /// finished, and the startup logic branches on it.
        /// </summary>
        public bool AvailableNetworkDriver
        {
            get
            {
                return this.availableDriver;
            }

            set
            {
                this.availableDriver = value;
            }
        }

        /// <summary>
        /// LoadStartupSettings sets this to "load", which selects the shorter waiting message in
        /// OnReadyForStartupSettings.
        /// </summary>
        public string StrStartupSetting
        {
            get
            {
                return this.strstartupsetting;
            }

            set
            {
                this.strstartupsetting = value;
            }
        }

        /**
         * Waits for the shared drive. When it is not available the user is asked
         * to wait for it again or to cancel and go on without it.
         * */
        public void OnReadyForStartupSettings()
        {
            // The method blocks on Join of the search object's _driverThread until the search
            // ends. Only then is the result read from AvailableNetworkDriver.
            FindDriveThread aThread = new FindDriveThread("FindDriveThread");

            DialogResult dialog = DialogResult.None;

            // Any value other than "load" appends the hint that Cancel falls back to the backup
            // settings.
            string str = (Instance.StrStartupSetting == "load") ? StringResources.strWaitingForAccessToSharedSettings : StringResources.strWaitingForAccessToSharedSettings + "\n\n" + StringResources.strPressCancelToUseBackUpSettings;
            aThread._driverThread.Join();
            
            // While the drive is unavailable the user is asked repeatedly. Cancel stops the search
            // thread, marks the drive unavailable and leaves the loop. OK runs a fresh search and
            // ends the loop if the drive is found; otherwise the dialog is shown again. The local
            // dialog variable only steers the loop and does not hold the button that was pressed.
            if (!AvailableNetworkDriver)
            {
                do
                {
                    // We are going to wait until the thread has finished
                    if (ExceptionHandler.ShowWarningDialog(str, MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        // After you stop the thread, you will still wait. You have to tell that to the background threads
                        aThread._driverThread.Abort((object)100);
                        aThread._driverThread.Join();
                        AvailableNetworkDriver = false;
                        dialog = DialogResult.OK;
                    }
                    else
                    {
                        FindDriveThread aThreadVent = new FindDriveThread("FindDriveThreadVent");
                        dialog = DialogResult.Cancel;
                        aThreadVent._driverThread.Join();
                        if (AvailableNetworkDriver)
                        {
                            aThreadVent._driverThread.Abort((object)100);
                            aThreadVent._driverThread.Join();
                            dialog = DialogResult.OK;
                        }
                    }
                }
                while (dialog != DialogResult.OK);
            }
        }

        /// <summary>
        /// Static status string, not tied to one instance. It holds "shared", "backup" or "factory"
        /// as set by the loading code.
        /// </summary>
        public static string StrLoad
        {
            get
            {
                return strLoad;
            }

            set
            {
                strLoad = value;
            }
        }

        /**
         * Load Startup Settings 
         * fileNofFound=true, if the file didn't not exist.
         * */
        internal bool LoadStartupSettings(ref bool fileNotFound)
        {
            // In the normal special case when you start the Main Program. Here is the Setting (Special Case) loaded on Startup.
            try
            {
                // Load or Save settings
                strSharedFile = this.GetSharedFile();
                // Assigning through the property setter normalizes the value: an empty result
                // becomes the default shared folder path.
                this.UserSettingSharedConfigPath = strSharedFile;

                this.StrStartupSetting = "load";
                this.SharedDriver = this.UserSettingSharedConfigPath;
                // Blocks until the shared drive has been searched, possibly with dialogs. A Cancel
                // there leaves AvailableNetworkDriver false, so this method returns false and
                // LoadSettings moves on to the backup.
                this.OnReadyForStartupSettings();

                // If the shared drive is not found then the user wants to use the personal setting.
                if (!this.AvailableNetworkDriver)
                {
                    OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings says: " + this.UserSettingSharedConfigPath + ".\nThe startup otoset is unavailable!!");
                    return false;
                }

                if (this.AvailableNetworkDriver)
                {
                    // When a shared or backup settings file exists, the local default file is
                    // renamed with a ".deleted" suffix. File.Move throws if that target already
                    // exists; the outer catch then takes over and the method returns false.
                    if (File.Exists(this.UserSettingSharedConfigPath) || File.Exists(this.UserSettingBackupConfigFile))
                    {
                        if (File.Exists(this.UserSettings.DefaultFilePath))
                        {
                            File.Move(this.UserSettings.DefaultFilePath, this.UserSettings.DefaultFilePath + ".deleted");
                        }
                    }
                }

                // the share setting is  successfully loaded
                if (File.Exists(this.UserSettingSharedConfigPath) && this.AvailableNetworkDriver)
                {
                    // A read-only flag on the shared file is cleared before it is read and later
                    // written.
                    FileInfo configFile = new FileInfo(this.UserSettingSharedConfigPath);
                    
                    if (configFile.IsReadOnly)
                    {
                        configFile.IsReadOnly = false;
                    }

                    OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings sags load BEGIN - " + this.UserSettingSharedConfigPath);
                    try
                    {
                        // The version check reads the file's root element. A version newer than
                        // this assembly sets the status to backup and returns false, so
                        // LoadSettings falls back to the backup.
                        if (this.VerifyVersionCompatible("load"))
                        {
                            this.LoadUserSettingsFromSharedFolder();
                        }
                        else
                        {
                            StrLoad = "backup";
                            return false;
                        }
                    }
                    catch (XmlException ex)
                    {
                        OdsTrace.Instance.WriteError("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings FAIL - " + ex.Message + "\n" + ex.StackTrace);
                        // After an XML error, the version is checked again. The backup is loaded
                        // only when the version is incompatible. In the compatible case the method
                        // returns false, so LoadSettings tries the backup and the other fallbacks.
                        if (!this.VerifyVersionCompatible("load"))
                        {
                            // A failure of this load is not caught here; it goes to the outer
                            // catch, which returns false.
                            this.UserSettings.Load(this.UserSettingBackupConfigFile);
                            StrLoad = "backup";
                            OdsTrace.Instance.WriteError("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings FAIL - " + "Load the file " + this.UserSettingBackupConfigFile);
                        }
                        else
                        {
                            StrLoad = "backup";
                            return false;
                        }
                    }
                }
                else if (File.Exists(this.UserSettingBackupConfigFile))
                {
                    // With no shared file but an existing backup, the backup is copied over the
                    // shared path (overwrite allowed) and loaded from there, so the shared copy
                    // exists again.
                    File.Copy(this.UserSettingBackupConfigFile, this.UserSettingSharedConfigPath, true);
                    OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings says: Fileaccess - copying from " + this.UserSettingBackupConfigFile + " to " + Path.Combine(this.UserSettingSharedConfigPath != "" ? this.UserSettingSharedConfigPath : this.UserSettingsSharedPath, this.UserSettingSharedConfigFile));
                    this.UserSettings.Load(this.UserSettingSharedConfigPath);
                    StrLoad = "shared";
                }
                else if (Directory.Exists(string.IsNullOrEmpty(this.AllUsersKernelConfiguration.SharedFolderPath) ? _instance.UserSettingsSharedPath : this.AllUsersKernelConfiguration.SharedFolderPath))
                {
                    // The shared folder exists but holds neither file, so
                    // LoadDefaultStartupSettings asks about the local file or loads factory
                    // defaults. The folder checked is the configured shared folder, or the default
                    // shared path when none is configured.
                    this.LoadDefaultStartupSettings();
                    OdsTrace.Instance.WriteWarning("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings says load - " + this.UserSettings.DefaultFilePath);
                }
                else
                {
                    // With no shared folder at all, factory defaults are loaded directly.
                    this.UserSettings.Load(FactoryDefaultsPath);
                    StrLoad = "factory";
                    OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings says: Fileaccess - Load  FactoryDefaultsPath" + FactoryDefaultsPath);
                }
            }
            catch (Exception e)
            {
                // Any failure returns false. A missing file or folder sets fileNotFound, and a
                // missing folder is created for the local default file. The local default file is
                // then deleted, with errors ignored.
                if (e is DirectoryNotFoundException || e is FileNotFoundException)
                {
                    fileNotFound = true;
                }

                if (e is DirectoryNotFoundException)
                {
                    var createDir = new FileInfo(this.UserSettings.DefaultFilePath).Directory;
                    createDir.Create();
                }

                try
                {
                    File.Delete(this.UserSettings.DefaultFilePath);
                }
                catch (Exception)
                {
                }

                OdsTrace.Instance.WriteError("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings FAIL - " + e.Message + "\n" + e.StackTrace + "\nFile - " + this.UserSettingSharedConfigPath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the configured shared folder joined with the shared settings file name, or
        /// UserSettingsPath when no folder is configured. A two-character folder such as "S:" gets
        /// a backslash first, because Path.Combine("S:", name) gives the drive-relative "S:name"
        /// rather than "S:\name".
        /// </summary>
        private string GetSharedFile()
        {
            if (string.IsNullOrEmpty(this.AllUsersKernelConfiguration.SharedFolderPath))
            {
                return this.UserSettingsPath;
            }

            return Path.Combine(this.AllUsersKernelConfiguration.SharedFolderPath.Length == 2 ? this.AllUsersKernelConfiguration.SharedFolderPath + "\\" : this.AllUsersKernelConfiguration.SharedFolderPath, UserSettingsPersister.SharedConfigFile);
        }

        /// <summary>
        /// Loads the shared settings, then rebuilds the backup. The backup directory is created if
        /// needed, and an old backup file is deleted after clearing read-only, since File.Delete
        /// fails on read-only files. SaveUserSettingsBackup then copies the shared file into place.
        /// </summary>
        private void LoadUserSettingsFromSharedFolder()
        {
            this.UserSettings.Load(this.UserSettingSharedConfigPath);

            StrLoad = "shared";

            // the back up directory is not existing
            if (!Directory.Exists(this.UserSettingBackupSharedPath))
            {
                Directory.CreateDirectory(this.UserSettingBackupSharedPath);
            }

            // if the local settings are exists then delete them.
            if (File.Exists(this.UserSettingBackupConfigFile))
            {
                FileInfo bkpFile = new FileInfo(this.UserSettingBackupConfigFile);
                if (bkpFile.IsReadOnly)
                {
                    bkpFile.IsReadOnly = false;
                }

                File.Delete(this.UserSettingBackupConfigFile);
            }

            // Update the Backup file 
            this.SaveUserSettingsBackup();
        }

        /// <summary>
        /// Used when the shared folder exists but has no settings file. With a local default file
        /// the user chooses. No ends the process through Environment.Exit with code 0; Yes copies
        /// the local file to the shared and backup locations and loads it. Without a local file,
        /// factory defaults are loaded.
        /// </summary>
        private void LoadDefaultStartupSettings()
        {
            // Activate the user without a shared drive, use the personal setting ask the User 
            if (File.Exists(this.UserSettings.DefaultFilePath))
            {
                if (ExceptionHandler.ShowWarningDialog(StringResources.SettingNotLoading + "\n" + StringResources.strUsePersonalSetting, MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    Environment.Exit(0);
                }
                else
                {
                    this.AskUserForUsingSharedSettings();
                }
            }
            else
            {
                this.UserSettings.Load(FactoryDefaultsPath);
                StrLoad = "factory";
                OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings says: Fileaccess - Load  FactoryDefaultsPath" + FactoryDefaultsPath);
            }
        }

        /// <summary>
        /// Asks nothing itself. It publishes the local default file as both the shared file and the
        /// backup, creating the backup directory if needed, then loads the shared copy.
        /// </summary>
        private void AskUserForUsingSharedSettings()
        {
            File.Copy(this.UserSettings.DefaultFilePath, this.UserSettingSharedConfigPath, true);
            OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings says: Fileaccess - copying from " + this.UserSettings.DefaultFilePath + " to " + this.UserSettingSharedConfigPath);
            if (!Directory.Exists(this.UserSettingBackupSharedPath))
            {
                Directory.CreateDirectory(this.UserSettingBackupSharedPath);
            }

            File.Copy(this.UserSettings.DefaultFilePath, this.UserSettingBackupConfigFile, true);
            OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.LoadStartupSettings says: Fileaccess - copying from " + this.UserSettings.DefaultFilePath + " to " + this.UserSettingBackupConfigFile);
            this.UserSettings.Load(this.UserSettingSharedConfigPath);

            StrLoad = "shared";
        }

        /**
         * Special case
         * Load Legazy Setting.
         * */
        internal bool LoadLegacySettings()
        {
            // The two legacy files are loaded independently and each failure is ignored; the
            // result is true if at least one loaded.
            bool loadedAtLeastOneFile = false;

            try
            {
                this.LegacyViewOptions.Load(this.LegacyViewOptions.DefaultFilePath);
                loadedAtLeastOneFile = true;
            }
            catch
            {
            }

            try
            {
                this.LegacyMeasurementSetup.Load(this.LegacyMeasurementSetup.DefaultFilePath);
                loadedAtLeastOneFile = true;
            }
            catch
            {
            }

            return loadedAtLeastOneFile;
        }

        /// <summary>
        /// Fixed path of the factory-defaults settings file under the common application data
        /// folder.
        /// </summary>
        public static string FactoryDefaultsPath
        {
            get
            {
                return Path.Combine(Path.Combine(InstalledInfo.CommonApplicationData, "Jaltatec", "Factory Defaults\\"), "Factory Default Settings.OTOset");
            }
        }

        /**
         * Special case
         * Load Factory Default
         * */
        internal bool LoadFactoryDefaultSettings()
        {
            // Any failure, a missing factory file included, gives false.
            try
            {
                this.UserSettings.Load(FactoryDefaultsPath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the kernel configuration file and refreshes its .bak copy on success. A missing
        /// directory is created and nothing else is tried. Any other failure deletes the main file
        /// and tries the .bak. A warning dialog and a log line follow, except on a first run,
        /// recognized when both the main file and the backup are missing. In that case the
        /// load-complete marker is turned off and nothing is shown.
        /// </summary>
        internal void LoadConfiguration()
        {
            OdsTrace.Instance.WriteVerbose("LoadConfiguration says hello");
            try
            {
                var tempPath = this.Configuration.DefaultFilePath;
                this.Configuration.Load(tempPath);
                // Only a successful load refreshes the .bak, so it holds the last configuration
                // that loaded, or nothing if the copy failed.
                this.SaveConfigurationBackup();
            }
            catch (Exception e)
            {
                if (e is DirectoryNotFoundException)
                {
                    var createDir = new FileInfo(this.Configuration.DefaultFilePath).Directory;
                    createDir.Create();
                }
                else
                {
                    try
                    {
                        File.Delete(this.Configuration.DefaultFilePath);
                    }
                    catch
                    {
                    }

                    var critErrorString = StringResources.strConfiguration;
                    bool connotLoadConfigurationBackupBecauseFileDontExist = false;

                    if (this.LoadConfigurationBackup(ref connotLoadConfigurationBackupBecauseFileDontExist))
                    {
                        critErrorString = critErrorString + " " + StringResources.strLoadBackupConfiguration;
                    }
                    else if (e is FileNotFoundException && connotLoadConfigurationBackupBecauseFileDontExist)
                    {
                        //// We are running it the first time.
                        this.Configuration.UseLoadCompleteMarker = false;
                    }
                    else
                    {
                        critErrorString = critErrorString + " " + StringResources.strLoadDefaultsConfiguration;
                    }

                    if (!critErrorString.Equals(StringResources.strConfiguration))
                    {
                        ExceptionHandler.ShowWarningDialog(critErrorString, MessageBoxButtons.OK);
                        OdsTrace.Instance.WriteWarning(critErrorString);
                    }
                }
            }
            finally
            {
                OdsTrace.Instance.WriteVerbose("LoadConfiguration says goodbye");
                // The configuration persister captures the plugin collection when it is created.
                // If plugins are not loaded yet it is dropped, so the next Configuration read
                // builds a new one with the loaded collection.
                if (_plugins == null)
                {
                    _configurationPersister = null;
                }
            }
        }

        /// <summary>
        /// Loads personal settings from their default file; any failure is ignored.
        /// </summary>
        internal void LoadPersonalSettings()
        {
            OdsTrace.Instance.WriteVerbose("LoadPersonalSettings says hello");
            try
            {
                this.PersonalSettings.Load(this.PersonalSettings.DefaultFilePath);
            }
            catch
            {
            }
            finally
            {
                OdsTrace.Instance.WriteVerbose("LoadPersonalSettings says goodbye");
            }
        }

        #endregion

        #region Measurement backup

        private const string MeasurementBackupFileName = "CurrentMeasurements.xml";

        private string _measurementBackupFile;
        /// <summary>
        /// With the all-users option set, the path is recomputed on every read under the Backup
        /// folder of the shared data path. Otherwise the temp-folder path is computed once and
        /// cached. Example: a temp path of C:\Temp\ gives C:\Temp\CurrentMeasurements.xml.
        /// </summary>
        private string MeasurementBackupFile
        {
            get
            {
                if (this._allUsersKernelConfiguration.TheConfiguration.UseAllUserBackupMeasurementDataFolder)
                {
                    return _measurementBackupFile = Path.Combine(SerializerBase.DefaultSharedPath, "Backup", MeasurementBackupFileName);
                }

                return _measurementBackupFile ?? (_measurementBackupFile = Path.Combine(Path.GetTempPath(), MeasurementBackupFileName));
            }
        }

        /// <summary>
        /// Times each backup and also serves as the lock object that keeps backups from
        /// overlapping.
        /// </summary>
        private readonly HiPerfTimer _backupTimer = new HiPerfTimer();

        private void actionHandler_BackupRequest(object sender, EventArgs e)
        {
            // TryEnter does not block, so a request that arrives while a backup runs is dropped.
            // Exit in finally is reached only when the lock was taken.
            if (!Monitor.TryEnter(this._backupTimer)) //// MT: Lock backup unit
            {
                //// A backup is already in progress. No need to wait for next backup
                return;
            }

            try
            {
                // Backups happen only in standalone mode with the CreateBackup option on; errors
                // are logged, not thrown.
                if (RunningMode.Standalone)
                {
                    if (this.Options.CreateBackup)
                    {
                        _backupTimer.Start();
                        this.MeasurementData.Backup(this.MeasurementBackupFile);
                        _backupTimer.Stop();
                        OdsTrace.Instance.WriteVerbose("Backing up measurements took : " + _backupTimer.DurationMs + " mSec");
                    }
                }
            }
            catch (Exception exp)
            {
                OdsTrace.Instance.WriteError(exp.Message);
            }
            finally
            {
                Monitor.Exit(this._backupTimer);
            }
        }

        /// <summary>
        /// Path of the measurement backup file, or null when none exists. The location follows the
        /// same option as MeasurementBackupFile.
        /// </summary>
        public string ExistingBackup
        {
            get
            {
                if (!File.Exists(this.MeasurementBackupFile))
                {
                    return null;
                }

                return this.MeasurementBackupFile;
            }
        }

        /**
         * Copies the shared settings file to the backup file.
         * */
        internal void SaveUserSettingsBackup()
        {
            // Copies only when the shared file exists. On any failure the backup file is deleted,
            // with errors ignored.
            try
            {
                if (File.Exists(this.UserSettingSharedConfigPath))
                {
                    File.Copy(this.UserSettingSharedConfigPath, this.UserSettings.BackUpSharedFolderFilePath, true);
                    OdsTrace.Instance.WriteVerbose("Kernel.Logic.Service.ServiceInterface.SaveUserSettingsBackup says: Fileaccess - copying from " + this.UserSettingSharedConfigPath + " to " + this.UserSettings.BackUpSharedFolderFilePath);
                }
            }
            catch
            {
                try
                {
                    File.Delete(this.UserSettings.BackUpSharedFolderFilePath);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Loads the shared backup file. When the drive is available and the last version check
        /// passed, the backup is also copied over the default shared settings file. On failure,
        /// missing files set fileNotFound, and the shared settings file and its .bak are deleted
        /// with errors ignored. Returns true once the load succeeded, even if the copy afterwards
        /// throws.
        /// </summary>
        internal bool LoadSharedUserSettingBackup(ref bool fileNotFound)
        {
            bool retVal = false;
            try
            {
                this.UserSettings.Load(this.UserSettingBackupConfigFile);
                retVal = true;
                if (this.AvailableNetworkDriver && this.isCompatibleVersion)
                {
                    File.Copy(this.UserSettingBackupConfigFile, this.UserSettings.DefaultSharedFolderFilePath, true);
                }
            }
            catch (Exception e)
            {
                if (e is DirectoryNotFoundException || e is FileNotFoundException)
                {
                    fileNotFound = true;
                }

                try
                {
                    File.Delete(this.UserSettings.DefaultSharedFolderFilePath + ".bak");
                    File.Delete(this.UserSettings.DefaultSharedFolderFilePath);
                }
                catch
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same pattern for the local .bak beside the default user-settings file: load it, then
        /// copy it over the main file. A failure deletes both, and true means the load succeeded.
        /// </summary>
        internal bool LoadUserSettingsBackup(ref bool fileNotFound)
        {
            bool retVal = false;
            try
            {
                this.UserSettings.Load(this.UserSettings.DefaultFilePath + ".bak");
                retVal = true;
                File.Copy(this.UserSettings.DefaultFilePath + ".bak", this.UserSettings.DefaultFilePath, true);
            }
            catch (Exception e)
            {
                if (e is DirectoryNotFoundException || e is FileNotFoundException)
                {
                    fileNotFound = true;
                }

                try
                {
                    File.Delete(this.UserSettings.DefaultFilePath + ".bak");
                    File.Delete(this.UserSettings.DefaultFilePath);
                }
                catch
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies the configuration file to its .bak, overwriting. On failure the .bak is deleted,
        /// so no older backup survives a failed copy.
        /// </summary>
        internal void SaveConfigurationBackup()
        {
            try
            {
                File.Copy(this.Configuration.DefaultFilePath, this.Configuration.DefaultFilePath + ".bak", true);
            }
            catch
            {
                try
                {
                    File.Delete(this.Configuration.DefaultFilePath + ".bak");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Loads the configuration .bak and copies it back over the main file. A failure sets
        /// fileNotFound for missing files and deletes both files, ignoring errors.
        /// LoadConfiguration uses fileNotFound to recognize a first run.
        /// </summary>
        internal bool LoadConfigurationBackup(ref bool fileNotFound)
        {
            bool retVal = false;
            try
            {
                this.Configuration.Load(this.Configuration.DefaultFilePath + ".bak");
                retVal = true;
                File.Copy(this.Configuration.DefaultFilePath + ".bak", this.Configuration.DefaultFilePath, true);
            }
            catch (Exception e)
            {
                if (e is DirectoryNotFoundException || e is FileNotFoundException)
                {
                    fileNotFound = true;
                }

                try
                {
                    File.Delete(this.Configuration.DefaultFilePath + ".bak");
                    File.Delete(this.Configuration.DefaultFilePath);
                }
                catch
                {
                }
            }

            return retVal;
        }

        #endregion

        #region ProcessCommand

        public event CommandEventHandler ProcessCommand;

        /// <summary>
        /// Handlers run synchronously; SendProcessCommand lets other callers raise the same event.
        /// </summary>
        private void OnProcessCommand(CommandEventArgs commandArgs)
        {
            if (this.ProcessCommand != null)
            {
                this.ProcessCommand(this, commandArgs);
            }
        }

        public void SendProcessCommand(CommandEventArgs commandArgs)
        {
            this.OnProcessCommand(commandArgs);
        }

        #endregion

        #region ITestSelector Members

        /// <summary>
        /// Loads a user settings file for the given profile and updates the option names. The
        /// active test modality is captured first and restored if the load leaves none active. A
        /// missing file is logged as a warning and other errors go to a dialog. Either way the
        /// names are updated and OptionsDirty is cleared: GlobalOptions stores the file as the
        /// global name, FactoryDefaults clears that name, and UserTest stores the file as the
        /// user-test name.
        /// </summary>
        public override void OnRequestLoadOptions(string fileName, OptionsProfile optionsProfile)
        {
            try
            {
                var atm = this.ActiveTestModality;
                try
                {
                    // DO NOT CHANGE! The fileName can be displayed to the user.
                    this.UserSettings.Load(fileName, optionsProfile == OptionsProfile.UserTest, typeof(ValuePair));
                    // All consumers receive every type they consume, taken from the cache as the
                    // new file left it.
                    this.UpdateExternalConfigurationConsumers();
                }
                finally
                {
                    if (this.ActiveTestModality == null)
                    {
                        this.ActiveTestModality = atm;
                    }
                }
            }
            catch (FileNotFoundException fnfe)
            {
                OdsTrace.Instance.WriteWarning(fnfe.Message);
            }
            catch (Exception ee)
            {
                ExceptionHandler.ShowExceptionDialog(ee, true);
            }

            string file = fileName;
            if (optionsProfile == OptionsProfile.GlobalOptions)
            {
                this.Options.GlobalOptionsName = file;
            }

            if (optionsProfile == OptionsProfile.FactoryDefaults)
            {
                this.Options.GlobalOptionsName = string.Empty;
            }
            else if (optionsProfile == OptionsProfile.UserTest)
            {
                this.Options.UsertestName = file;
            }

            this.Options.OptionsDirty = false;
        }

        /// <summary>
        /// Forwards the test selection to the UI as a select-test command; exceptions thrown by UI
        /// handlers are caught here.
        /// </summary>
        internal override void OnTestSelector(TestSelectorArgs testSelectorArgs)
        {
            try
            {
                this.OnUIRequest(MenuCommand.CmdSelectTest, testSelectorArgs);
            }
            catch (FileNotFoundException fnfe)
            {
                OdsTrace.Instance.WriteWarning(fnfe.Message);
            }
            catch (Exception ee)
            {
                ExceptionHandler.ShowExceptionDialog(ee, true);
            }
        }

        /// <summary>
        /// Hands out a test modality instance only to the plugin that owns it. An unknown name, an
        /// uninstantiated owner or a different requester gives null.
        /// </summary>
        internal override ITestModality OnHandoutTestModalityInstance(IPlugin requestingPlugin, string testModalityTypeName)
        {
            TestModality testModality = _plugins.FindObjectByFullName(testModalityTypeName) as TestModality;
            ITestModality tmInstance = testModality == null ? null : testModality.Instance;

            if (tmInstance != null)
            {
                Plugin plugin = Plugins.FindParentPlugin(tmInstance);
                if (plugin.IsInstansiated && plugin.Instance == requestingPlugin)
                {
                    return tmInstance;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Display text for a plugin or test modality full name, or null when unknown. It uses the
        /// static collection, so plugins must be loaded.
        /// </summary>
        public static string GetNameOfType(string fullName)
        {
            PluginBase pb = _plugins.FindObjectByFullName(fullName);
            return pb == null ? null : pb.Meta.Text;
        }

        /// <summary>
        /// Plugins push their current actions first, so evaluation and saving work on current data;
        /// the result holds per-plugin evaluation results.
        /// </summary>
        public Dictionary<Plugin, EvaluationResult> Save(string fileName, string actionDescriptionPrefix, MeasurementEvaluationInfo evaluationInfo)
        {
            //// Update actions
            this.BroadcastAllActionsChanged(true);
            return this.MeasurementData.EvaluateAndSave(fileName, actionDescriptionPrefix, evaluationInfo);
        }

        /// <summary>
        /// Works through each instantiated plugin that evaluates measurements and has a result. It
        /// asks for that plugin's evaluation controls and disables each one before returning them.
        /// Plugins that return null are left out.
        /// </summary>
        public Dictionary<Plugin, List<UserControl>> CollectEvaluationUI(Dictionary<Plugin, EvaluationResult> evaluationResults)
        {
            Dictionary<Plugin, List<UserControl>> userControls = new Dictionary<Plugin, List<UserControl>>();
            foreach (Plugin p in _plugins)
            {
                if (p.IsInstansiated && p.Instance is IEvaluateMeasurements && evaluationResults.ContainsKey(p))
                {
                    List<UserControl> evalUi = ((IEvaluateMeasurements)p.Instance).GetEvaluationUI(evaluationResults[p]);
                    if (evalUi != null)
                    {
                        foreach (UserControl uc in evalUi)
                        {
                            uc.IsEnabled = false;
                        }

                        userControls.Add(p, evalUi);
                    }
                }
            }

            return userControls;
        }

        public void ClearStandaloneActionData()
        {
            this.ActionHandler.SetActionsLoaded(new NoahAction[0]);
        }

        #region Report handling

        /// <summary>
        /// Collects printable actions for plugins whose type name is in the list, keyed by the
        /// runtime type name of each instance. Keys must be unique, since Dictionary.Add throws on
        /// a repeated key.
        /// </summary>
        public Dictionary<string, IAction[]> CollectPrintData(List<string> pluginTypeNames)
        {
            Dictionary<string, IAction[]> actions = new Dictionary<string, IAction[]>();
            foreach (Plugin p in _plugins)
            {
                if (pluginTypeNames.Contains(p.TypeName))
                {
                    this.CollectPrintData(p, actions);
                }
            }

            return actions;
        }

        /// <summary>
        /// Sends the complete action table to this plugin first, so its printing data is current,
        /// then reads its printable actions.
        /// </summary>
        private void CollectPrintData(Plugin plugin, Dictionary<string, IAction[]> actions)
        {
            //// Make sure intended plugin contains the latest actions.
            //// Updt the 'ActionList'
            this.UpdateSpecificPluginAllActions(plugin);

            //// Retrive data from specific plugin
            IAction[] dat = plugin.Instance.GetActionsForPrinting();
            actions.Add(plugin.Instance.GetType().ToString(), dat);
        }

        /**
         * Added for the support of different reports
         * */
        public IAction[] CollectPrintDataInArray(List<string> pluginTypeNames)
        {
            // Flattens the per-plugin arrays in dictionary enumeration order.
            return this.CollectPrintData(pluginTypeNames).SelectMany(kv => kv.Value).ToArray();
        }

        /// <summary>
        /// Copies the action table and sends all of it to this one plugin through
        /// SendActionChanged, with false as the last argument.
        /// </summary>
        private void UpdateSpecificPluginAllActions(Plugin plugin)
        {
            ActionCollection actionTable = this.ActionHandler.ActionTable;
            var allActions = new List<IAction>();
            foreach (IAction action in actionTable)
            {
                allActions.Add(action);
            }

            this.SendActionChanged(allActions.ToArray(), plugin.Instance, false);
        }

        #endregion

        #region Plugins

        public override PluginCollection Plugins
        {
            get
            {
                return _plugins;
            }
        }

        /// <summary>
        /// Menu text of the plugin that owns the active test modality, or null when none is active.
        /// </summary>
        public string ActivePluginText
        {
            get
            {
                if (this.ActiveTestModality == null)
                {
                    return null;
                }

                return _plugins.FindParentPlugin(this.ActiveTestModality).Meta.Text;
            }
        }

        /// <summary>
        /// Compares the active plugin number, which the ActiveTestModality setter takes from the
        /// plugin's SubModuleId, with a fixed value.
        /// </summary>
        public bool IsActivePluginAudiometry
        {
            get
            {
                return this.ActivePluginNumber == 9653;
            }
        }
        
        public string[] ActivePluginAlias
        {
            get
            {
                if (this.ActiveTestModality == null)
                {
                    return null;
                }

                return _plugins.FindParentPlugin(this.ActiveTestModality).Meta.Alias;
            }
        }

        /// <summary>
        /// Looks up the display text by the runtime full type name of the active instance.
        /// </summary>
        public override string ActiveTestModalityText
        {
            get
            {
                if (this.ActiveTestModality == null)
                {
                    return null;
                }

                return _plugins.FindObjectByFullName(this.ActiveTestModality.GetType().FullName).Meta.Text;
            }
        }

        public override string ActiveTestModalityType
        {
            get
            {
                if (this.ActiveTestModality == null)
                {
                    return null;
                }

                return this.ActiveTestModality.GetType().FullName;
            }
        }

        /// <summary>
        /// The active test modality always belongs to the active plugin. Setting the current value
        /// again does nothing. Otherwise the old one is deactivated and the new one's type name is
        /// stored in the view options as the selected test modality. The owning plugin becomes
        /// active with its SubModuleId recorded, and the new test modality is activated. Null
        /// clears the active plugin and its number.
        /// </summary>
        public ITestModality ActiveTestModality
        {
            get
            {
                return this.ActivePlugin == null ? null : this.ActivePlugin.ActiveTestModality;
            }

            set
            {
                if (this.ActivePlugin != null && this.ActivePlugin.ActiveTestModality != null && this.ActivePlugin.ActiveTestModality == value)
                {
                    return;
                }

                if (this.ActivePlugin != null && this.ActivePlugin.ActiveTestModality != null)
                {
                    this.ActivePlugin.ActiveTestModality.Active = false;
                }

                if (value != null)
                {
                    // The value must belong to a loaded plugin, because its parent is looked up
                    // and the instance used directly.
                    var plugin = _plugins.FindParentPlugin(value);
                    var pluginInstance = plugin.Instance;

                    ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)this.OptionsDialogConfiguration.ViewOptions).SelectedTM = value.GetType().ToString();

                    this.ActivePlugin = pluginInstance;
                    this._activePluginNumber = plugin.SubModuleId;
                    this.ActivePlugin.ActiveTestModality = value;
                }
                else
                {
                    this.ActivePlugin = null;
                    this._activePluginNumber = null;
                }

                if (this.ActivePlugin != null && this.ActivePlugin.ActiveTestModality != null)
                {
                    this.ActivePlugin.ActiveTestModality.Active = true;
                }
            }
        }

        #endregion

        #region IPreliminaryStatus Members

        /// <summary>
        /// Reads the shared folder file path of the user settings. The setter compares through the
        /// UserSettings property, which creates the persister if needed, so _userSettings is set
        /// before SetPath is called. An equal value does nothing.
        /// </summary>
        public string UserSettingsPath
        {
            get
            {
                return this.UserSettings.SharedFolderFilePath;
            }

            set
            {
                if (value != this.UserSettings.SharedFolderFilePath)
                {
                    _userSettings.SetPath(value);
                }
            }
        }

        /// <summary>
        /// Default shared folder: the Shared subfolder of the default shared data path.
        /// </summary>
        public string UserSettingsSharedPath
        {
            get
            {
                return Path.Combine(SerializerBase.DefaultSharedPath, "Shared");
            }
        }

        public string UserSettingSharedConfigFile
        {
            get
            {
                return UserSettingsPersister.SharedConfigFile;
            }
        }

        /// <summary>
        /// Stored in a static member of UserSettingsPersister. The setter turns an empty string or
        /// null into the shared folder path. It places the bare shared file name inside the shared
        /// folder and stores any other value unchanged.
        /// </summary>
        public string UserSettingSharedConfigPath
        {
            get
            {
                return UserSettingsPersister.SharedSelectedConfigPath;
            }

            set
            {
                if (value == string.Empty)
                {
                    UserSettingsPersister.SharedSelectedConfigPath = Path.Combine(this.UserSettingsSharedPath, value);
                }
                else
                {
                    if (value == this.UserSettingSharedConfigFile)
                    {
                        UserSettingsPersister.SharedSelectedConfigPath = Path.Combine(this.UserSettingsSharedPath, value);
                    }
                    else
                    {
                        UserSettingsPersister.SharedSelectedConfigPath = (string.IsNullOrEmpty(value)) ? (this.UserSettingsSharedPath) : (value);
                    }
                }
            }
        }

        public string UserSettingBackupSharedPath
        {
            get
            {
                return UserSettingsPersister.BackupSharedPath;
            }
        }

        /// <summary>
        /// Backup copy of the shared settings file, as reported by the user-settings persister.
        /// </summary>
        public string UserSettingBackupConfigFile
        {
            get
            {
                return this.UserSettings.BackUpSharedFolderFilePath;
            }
        }

        #endregion

        /// <summary>
        /// Reads just the root element of the shared settings file to record its version. If the
        /// root is named ZalriVioInfo, its Version attribute value is stored; a missing attribute
        /// leaves the stored version as it was. Any other root, a missing file or an XML error
        /// stores an empty version.
        /// </summary>
        public void ReadStartupSettingsFile()
        {
            XmlTextReader reader = new XmlTextReader(this.UserSettingSharedConfigPath);
            // A null resolver stops the reader from fetching external resources, such as DTDs
            // referenced by the file.
            reader.XmlResolver = null;

            try
            {
                // Only the first element is checked. The version is taken from its "Version"
                // attribute only when that element is named "ZalriVioInfo". Otherwise the version
                // is cleared.
                if (reader.IsStartElement() && reader.Name.Equals("ZalriVioInfo"))
                {
                    reader.MoveToAttribute("Version");
                    if (reader.ReadAttributeValue())
                    {
                        SerializerBase.SetVersionInfo(reader.Value.ToString());
                    }
                }
                else
                {
                    SerializerBase.SetVersionInfo(string.Empty);
                }
            }
            catch (Exception ex)
            {
                SerializerBase.SetVersionInfo(string.Empty);
                OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.ReadStartupSettingsFile says - the shared.otoset in not existing " + ex.Message + "\n" + ex.StackTrace);
            }

            reader.Close();
        }

        public bool VerifyVersionCompatible(string strMessage)
        {
            this.ReadStartupSettingsFile();

            if (SerializerBase.VersionInfoFromSetting == string.Empty)
            {
                return true;
            }

            Version currentVersion = GetVersion();

            try
            {
                Version versionInfoFromSetting = new Version(SerializerBase.VersionInfoFromSetting);
                if (versionInfoFromSetting <= currentVersion)
                {
                    OdsTrace.Instance.WriteVerbose("BriteMex.Kernel.Logic.Service.ServiceInterface.VerifyVersionCompatible says: Your version is " + versionInfoFromSetting + " and the actual version is " + currentVersion);
                    this.IsCompatibleVersion = true;
                    return true;
                }

                OdsTrace.Instance.WriteWarning("BriteMex.Kernel.Logic.Service.ServiceInterface.VerifyVersionCompatible says: Different version - Your version is " + SerializerBase.VersionInfoFromSetting + " and the actual version is " + currentVersion.ToString());

                ExceptionHandler.ShowWarningDialog(string.Format(CultureInfo.InvariantCulture, (strMessage == "save") ? StringResources.DifferentVersionText : StringResources.VersionWarningInfo), MessageBoxButtons.OK);
                this.IsCompatibleVersion = false;
                return false;
            }
            catch (ArgumentException ex)
            {
                OdsTrace.Instance.WriteWarning("BriteMex.Kernel.Logic.Service.ServiceInterface.VerifyVersionCompatible says " + ex.Message + ex.StackTrace);
                this.IsCompatibleVersion = true;
                return true;
            }
        }

        /// <summary>
        /// Version of the assembly containing this code.
        /// </summary>
        public static Version GetVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        public bool IsCompatibleVersion
        {
            get
            {
                return isCompatibleVersion;
            }

            set
            {
                isCompatibleVersion = value;
            }
        }

        #region Options

        /// <summary>
        /// Created on first use from the plugin collection and the options dialog configuration,
        /// with a hook that forwards cache additions to configuration consumers. ResetPlugins and
        /// FreePlugins null it so the next access rebuilds it.
        /// </summary>
        public IPersisterEx UserSettings
        {
            get
            {
                if (_userSettings == null)
                {
                    _userSettings = new UserSettingsPersister(_plugins, this.OptionsDialogConfiguration);
                    _userSettings.ObjectAddedToConfigCache += this._userSettings_ObjectAddedToConfigCache;
                }

                return _userSettings;
            }
        }

        /// <summary>
        /// Forwards a newly cached type name. Value1 false asks for a cache refresh before sending;
        /// true sends the value as cached.
        /// </summary>
        private void _userSettings_ObjectAddedToConfigCache(object sender, EventArgs<string, bool> e)
        {
            this.UpdateExternalConfigurationConsumers(new List<string>() { e.Value }, !e.Value1, null);
        }

        /// <summary>
        /// Legacy persister, read only as a fallback by LoadLegacySettings and by LoadSettings for
        /// a single target.
        /// </summary>
        public IPersisterEx LegacyMeasurementSetup
        {
            get
            {
                return _measurementSetup ?? (_measurementSetup = new MeasurementSetupPersister(_plugins, _optionsDialogConfiguration));
            }
        }

        public IPersisterEx LegacyViewOptions
        {
            get
            {
                return _viewOptions ?? (_viewOptions = new ViewOptionsPersister(_plugins, this.OptionsDialogConfiguration));
            }
        }

        /// <summary>
        /// MeasurementData and ActionData return the same lazily created session-file persister, so
        /// both share state.
        /// </summary>
        public IDataPersisterEvaluation MeasurementData
        {
            get
            {
                return _sessionFile ?? (_sessionFile = new SessionFilePersister());
            }
        }

        public iActionData ActionData
        {
            get
            {
                return _sessionFile ?? (_sessionFile = new SessionFilePersister());
            }
        }

        /// <summary>
        /// Created lazily with the current plugin collection; LoadConfiguration drops it again if
        /// plugins were not loaded yet.
        /// </summary>
        public override IPersisterEx Configuration
        {
            get
            {
                return _configurationPersister ?? (_configurationPersister = new ConfigurationPersister(_plugins, _allUsersKernelConfiguration));
            }
        }

        private AllUsersKernelConfiguration _allUsersKernelConfiguration = new AllUsersKernelConfiguration();
        /// <summary>
        /// Exposes the inner configuration of the all-users kernel configuration object; the
        /// configuration and personal-settings persisters are given the same object.
        /// </summary>
        public IAllUsersKernelConfiguration AllUsersKernelConfiguration
        {
            get
            {
                return _allUsersKernelConfiguration.TheConfiguration;
            }
        }

        /// <summary>
        /// Created on first read with a view-options change handler attached; an object assigned
        /// through the setter gets no handler here.
        /// </summary>
        public KernelOptions OptionsDialogConfiguration
        {
            get
            {
                if (_optionsDialogConfiguration == null)
                {
                    _optionsDialogConfiguration = new KernelOptions();
                    ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)_optionsDialogConfiguration.ViewOptions).ViewOptionsChanged += this.ServiceInterface_ViewOptionsChanged;
                }

                return _optionsDialogConfiguration;
            }

            set
            {
                _optionsDialogConfiguration = value;
            }
        }

        /// <summary>
        /// Ignored during the initial options load. Otherwise consumers of the "ZalriVio" type get
        /// fresh data. When the selected test modality differs from the active one, the switch
        /// happens only on the sync object's own thread; when called from another thread it is
        /// skipped.
        /// </summary>
        private void ServiceInterface_ViewOptionsChanged(object sender, EventArgs e)
        {
            if (this._loadingInitialOptions)
            {
                return;
            }

            this.UpdateExternalConfigurationConsumers(new List<string>() { "ZalriVio" }, false, null);
            var selectedTM = ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)this._optionsDialogConfiguration.ViewOptions).SelectedTM;
            if ((this.ActiveTestModality == null) || (selectedTM != this.ActiveTestModality.GetType().FullName))
            {
                if (this.SyncObject != null && !this.SyncObject.InvokeRequired)
                {
                    this.OnChangeTestModality(selectedTM);
                }
            }
        }

        /// <summary>
        /// Created lazily with the plugin collection current at first use.
        /// </summary>
        public IPersister PersonalSettings
        {
            get
            {
                return _personalSettingsPersister ?? (_personalSettingsPersister = new PersonalSettingsPersister(_plugins, _allUsersKernelConfiguration));
            }
        }

        /// <summary>
        /// Applies view options and measurement settings to a plugin or test modality. A cached
        /// ValuePair supplies both parts, and each is applied only if non-null. With nothing
        /// cached, the legacy view-options and measurement-setup persisters are used instead. A
        /// cached value that is not a ValuePair applies nothing and skips the legacy path.
        /// </summary>
        private void LoadSettings(IConfigurable target, string targetName, string settingsReference)
        {
            var settingObj = GetConfig(this.UserSettings, targetName, settingsReference);
            if (settingObj != null)
            {
                if (settingObj is ValuePair)
                {
                    var settings = (ValuePair)settingObj;
                    var viewOptions = settings.ViewOptions;
                    if (viewOptions != null)
                    {
                        target.ViewOptions = viewOptions;
                    }

                    var measurementOptions = settings.MeasurementSettings;
                    if (measurementOptions != null)
                    {
                        target.MeasurementSettings = measurementOptions;
                    }
                }
            }
            else
            {
                //// Legacy support
                var viewOptions = GetConfig(this.LegacyViewOptions, targetName, settingsReference);
                if (viewOptions != null)
                {
                    target.ViewOptions = viewOptions;
                }

                var measurementOptions = GetConfig(this.LegacyMeasurementSetup, targetName, settingsReference);
                if (measurementOptions != null)
                {
                    target.MeasurementSettings = measurementOptions;
                }
            }
        }

        /// <summary>
        /// Runs when a plugin or test modality is instantiated. A plugin gets the DI resolver if it
        /// is DI-dependent, then its configuration, personal settings and user settings. The caches
        /// are refreshed, consumers are told about both type forms, and the plugin is hooked for
        /// notifications. A test modality gets its settings by its settings reference and consumers
        /// are told. Errors while applying plugin settings show a dialog without stopping the
        /// hooking; other errors are logged and rethrown.
        /// </summary>
        private void plugins_Instansiated(object sender, EventArgs e)
        {
            try
            {
                var pb = sender as PluginBase;
                var plugin = pb as Plugin;
                if (plugin != null)
                {
                    var diDependent = plugin.Instance as IDiDependent;
                    if (diDependent != null)
                    {
                        // In unit-test construction the resolver is null, and that null is passed
                        // on.
                        diDependent.SetResolver(_diResolver);
                    }

                    //// This string totally depends on the implementation of Plugin.Serializer.PluginStringFormatter
                    var tn = plugin.TypeName;
                    // Configuration and personal settings are assigned only when something is
                    // cached for the type name; otherwise the instance is left as it is.
                    var configConfig = GetConfig(this.Configuration, tn, null);
                    if (configConfig != null)
                    {
                        plugin.Instance.Configuration = configConfig;
                    }

                    var personalSettingsConfig = GetConfig(this.PersonalSettings, tn, null);
                    if (personalSettingsConfig != null)
                    {
                        plugin.Instance.PersonalSettings = personalSettingsConfig;
                    }

                    try
                    {
                        this.LoadSettings(plugin.Instance, tn, null);
                        this.UserSettings.RefreshCache(new List<string>() { tn });
                        this.Configuration.RefreshCache(new List<string>() { tn });
                        // Both keys are sent: the "Config." form for configuration consumers and
                        // the bare name for user-settings consumers.
                        this.UpdateExternalConfigurationConsumers(new List<string>() { "Config." + tn, tn }, false, null);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.ShowExceptionDialog(new Exception(string.Format(StringResources.strErrorInitializingWithSettings, plugin.ClassType.Name), ex), false);
                    }

                    plugin.Instance.PostNotification += this.activePlugin_PostNotification;
                    plugin.Instance.SendNotification += this.activePlugin_SendNotification;
                }
                else
                {
                    // Test modalities get only user settings; configuration and personal settings
                    // are applied at plugin level.
                    var tm = pb as TestModality;
                    if (tm != null)
                    {
                        var tmName = tm.TypeName;
                        var tmSettingName = tm.SettingsReference;
                        this.LoadSettings(tm.Instance, tmName, tmSettingName);
                        this.UserSettings.RefreshCache(new List<string>() { tmName });
                        this.UpdateExternalConfigurationConsumers(new List<string>() { tmName }, false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("plugins_Instansiated failed: " + ex);
                throw;
            }
        }

        /// <summary>
        /// Single lookup path for plugins and test modalities; settingsReference is null for
        /// plugins.
        /// </summary>
        private static object GetConfig(IPersister persister, string pluginTypeName, string settingsReference)
        {
            return persister.GetCachedValue(pluginTypeName, settingsReference);
        }

        /// <summary>
        /// Creates the options persister on first use, as Options does.
        /// </summary>
        public bool DoesDefaultFileExist
        {
            get
            {
                if (_optionsPersister == null)
                {
                    _optionsPersister = new OptionsPersister();
                }

                return (_optionsPersister.DoesDefaultFileExist);
            }
        }

        /// <summary>
        /// Creates the options persister on first read. The first read after a reporting provider
        /// becomes available also remaps the saved print templates to existing files. The flag is
        /// set before the remap because that line reads Options again, which would otherwise repeat
        /// it.
        /// </summary>
        public override Options Options
        {
            get
            {
                if (this._optionsPersister == null)
                {
                    this._optionsPersister = new OptionsPersister();
                }

                if (!this._selectedPrintTemplatesFixedUpNewTemplateExtensions && this.ExternalReportingProvider != null)
                {
                    this._selectedPrintTemplatesFixedUpNewTemplateExtensions = true;
                    Options.SelectedPrintTemplates = this.FixedUpNewTemplateSelectionForNewExtensionsAndPaths(this.Options.SelectedPrintTemplates, this.ExternalReportingProvider.SupportedReportTemplateExtensions);
                }

                return _optionsPersister.Options;
            }

            set
            {
                // Assumes the persister exists, which any earlier read of Options guarantees.
                this._optionsPersister.Options = value;
            }
        }

        /// <summary>
        /// Keeps each selected template whose file exists. For a missing one it first tries the
        /// whole path lowercased with one folder-name fragment replaced. It then tries each
        /// supported extension, first on the original path and then on the renamed one. Templates
        /// with no existing variant are dropped, and null input yields an empty list. Example:
        /// missing report.old with extensions [".x"] becomes report.x, keeping title and ordinal,
        /// when that file exists.
        /// </summary>
        private List<TemplateMetaData> FixedUpNewTemplateSelectionForNewExtensionsAndPaths(List<TemplateMetaData> selectedPrintTemplates, IEnumerable<string> supportedExtensions)
        {
            var retVal = new List<TemplateMetaData>();
            if (selectedPrintTemplates != null)
            {
                foreach (var item in selectedPrintTemplates)
                {
                    //// If the template exists then it's unchanged
                    if (File.Exists(item.Path))
                    {
                        retVal.Add(item);
                    }
                    else
                    {
                        //// Re-map the paths containing GN to Jaltatec.
                        var renamedPath = item.Path.ToLower().Contains("GN Jaltatec".ToLower()) ? item.Path.ToLower().Replace("GN Jaltatec".ToLower(), "Jaltatec") : null;
                        if (renamedPath != null && File.Exists(renamedPath))
                        {
                            retVal.Add(new TemplateMetaData(renamedPath, item.Title, item.Ordinal));
                        }
                        else if (supportedExtensions != null)
                        {
                            //// Re-map all paths for supported extension in plugins
                            foreach (var extension in supportedExtensions)
                            {
                                var tryPath = Path.ChangeExtension(item.Path, extension);
                                if (File.Exists(tryPath))
                                {
                                    retVal.Add(new TemplateMetaData(tryPath, item.Title, item.Ordinal));
                                    break;
                                }
                                else if (renamedPath != null)
                                {
                                    tryPath = Path.ChangeExtension(renamedPath, extension);
                                    if (File.Exists(tryPath))
                                    {
                                        retVal.Add(new TemplateMetaData(tryPath, item.Title, item.Ordinal));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Writes the options to the persister's default file. The persister must already exist,
        /// which reading Options, as InitializePlugins does, ensures.
        /// </summary>
        public void SaveKernelOptions()
        {
            _optionsPersister.Save(_optionsPersister.DefaultFilePath, null);
        }

        #endregion

        /// <summary>
        /// Base disposal runs first. Then the view-options handler is detached, the plugins
        /// disposed, the static instance cleared and the DI container disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (_optionsDialogConfiguration != null && _optionsDialogConfiguration.ViewOptions != null)
                {
                    ((BriteMex.Kernel.Logic.PluginManager.ViewOptions)_optionsDialogConfiguration.ViewOptions).ViewOptionsChanged -= this.ServiceInterface_ViewOptionsChanged;
                }

                if (_plugins != null)
                {
                    _plugins.Dispose();
                    _plugins = null;
                }

                _instance = null;
                if (_diContainer != null)
                {
                    ((IDisposable)_diContainer).Dispose();
                    _diContainer = null;
                }
            }
        }

        #region Export/Import

        /// <summary>
        /// Exports settings into one file. Every enabled plugin is instantiated first so its
        /// settings reach the caches, and the configuration is saved so the file on disk is
        /// current. The export then lists kernel options, plugin configuration and the startup
        /// settings file. It adds user test files found under the shared settings folder and under
        /// a documents subfolder, plus custom report templates when a report folder is configured.
        /// </summary>
        public void ExportSettings(string fileName, bool exportOptionalValues)
        {
            // Falls back to UserSettingsPath when no shared config path is set; the folder of this
            // path becomes the root of the export.
            var sharedConfigPath = string.IsNullOrEmpty(this.UserSettingSharedConfigPath) ? this.UserSettingsPath : this.UserSettingSharedConfigPath;
            //// Create directory name of local file. Create without file name, because the Path.Combine has utility flaws. We need to remove the prefixed directory separators. Notice that they can move back to root directory.
            var localApplicationData = BriteMex.LowLevelUtility.PathUtility.GetRootedDirectoryName(sharedConfigPath);

            //// Force instantiation of all plugins (disabled plugins are left out of loading, see InitializePlugins).
            foreach (Plugin p in _plugins)
            {
                if (p.Disabled)
                    continue;
                var pluginInstance = p.Instance;
            }

            this.Configuration.Save(this.Configuration.DefaultFilePath);

            List<ExportElement> files = new List<ExportElement>();
            files.Add(new ExportElement(this.LoadKernelConfig, this.SaveKernelConfig, this._optionsPersister.DefaultFilePath));
            // Uses the persister field, which the Configuration.Save call above has already
            // created.
            files.Add(new ExportElement(this.LoadWizardConfig, this.SaveWizardConfig, this._configurationPersister.DefaultFilePath));

            //// Export shared users settings
            Trace.WriteLine(string.Format("Startup Settings file = '{0}'", this.UserSettingSharedConfigPath));
            files.Add(new ExportElement(this.LoadStartupOTOset, this.SaveStartupOTOset, this.UserSettingSharedConfigPath));

            //// Export local and other users tests
            var startExcludes = new List<string>() { sharedConfigPath, Path.Combine(localApplicationData, this._userSettings.DefaultFilePath) };

            // The exclusion list keeps the shared settings file and the local default settings
            // file out of the user tests; only exact path matches are excluded.
            files.AddRange(this.ExportUserTests(localApplicationData, startExcludes));
            files.AddRange(this.ExportUserTests(Path.Combine(InstalledInfo.MyDocuments, "My Suite"), null));

            //// Export custom reports
            var reportPath = this.AllUsersKernelConfiguration.CustomReportFolderPath;
            if (!string.IsNullOrEmpty(reportPath))
            {
                files.AddRange(this.ExportFiles(reportPath, "*.OTOdot", null));
            }

            ConfigExport.Export(fileName, localApplicationData, files, GetVersion(), exportOptionalValues);
        }

        /// <summary>
        /// Loader and saver pairs handed to the export; loaders return the current objects and
        /// savers write them with the given XML overrides.
        /// </summary>
        private object LoadKernelConfig()
        {
            return this.Options;
        }

        private void SaveKernelConfig(string fileName, object obj, XmlAttributeOverrides xmlAttributeOverrides)
        {
            // A separate persister does the writing, so the state of the live options persister is
            // not changed.
            new OptionsPersister { Options = (Options)obj }.Save(fileName, xmlAttributeOverrides);
        }

        private object LoadWizardConfig()
        {
            return this.Configuration.Load();
        }

        private void SaveWizardConfig(string fileName, object obj, XmlAttributeOverrides xmlAttributeOverrides)
        {
            this.Configuration.Save(obj, fileName, xmlAttributeOverrides);
        }

        private object LoadStartupOTOset()
        {
            return this.UserSettings.Load();
        }

        private void SaveStartupOTOset(string fileName, object obj, XmlAttributeOverrides xmlAttributeOverrides)
        {
            this.UserSettings.Save(obj, fileName, xmlAttributeOverrides);
        }

        /// <summary>
        /// Lists every *.OTOset file below the folder, recursively and minus excluded paths, as
        /// persisters that read and write DictionaryEntry arrays; a missing folder gives an empty
        /// list.
        /// </summary>
        private IEnumerable<ExportElement> ExportUserTests(string folderPath, List<string> exclusionList)
        {
            List<ExportElement> fileNames = new List<ExportElement>();
            if (Directory.Exists(folderPath))
            {
                var foundFiles = DirectoryEx.EnumerateFiles(folderPath, "*.OTOset", SearchOption.AllDirectories, (dir, e) => { return true; });
                foreach (var item in foundFiles)
                {
                    if (exclusionList == null || !exclusionList.Contains(item))
                    {
                        fileNames.Add(new FilePersist(item, this.SerializeUserTest, this.DeserializeUserTest));
                    }
                }
            }

            return fileNames;
        }

        /// <summary>
        /// Reads a user test as a DictionaryEntry array and returns the version stored in the file.
        /// </summary>
        private object DeserializeUserTest(string fileName, out string version)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DictionaryEntry[]));
            return SerializerBase.ReadXml(fileName, xmlSerializer.Deserialize, out version);
        }

        private void SerializeUserTest(string fileName, object obj, XmlAttributeOverrides xmlAttributeOverrides, string version)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DictionaryEntry[]), xmlAttributeOverrides);
            SerializerBase.WriteXml(fileName, obj, xmlSerializer.Serialize, version);
        }

        /// <summary>
        /// Like ExportUserTests, but matching files are copied as they are, without deserializing.
        /// </summary>
        private IEnumerable<ExportElement> ExportFiles(string folderPath, string filePattern, List<string> exclusionList)
        {
            List<ExportElement> fileNames = new List<ExportElement>();
            if (Directory.Exists(folderPath))
            {
                var foundFiles = DirectoryEx.EnumerateFiles(folderPath, filePattern, SearchOption.AllDirectories, (dir, e) => { return true; });
                foreach (var item in foundFiles)
                {
                    if (exclusionList == null || !exclusionList.Contains(item))
                    {
                        fileNames.Add(new SimpleFilePersist(item));
                    }
                }
            }

            return fileNames;
        }

        #endregion

        #region MacroSupport

        /// <summary>
        /// Delegates macro file scanning for the given subdirectory.
        /// </summary>
        public static NameValueCollection ScanMacroFiles(string subDir)
        {
            return MacroPersister.ScanMacroFiles(subDir);
        }

        #endregion

        /// <summary>
        /// True if any data type the plugin owns in the action table is marked dirty.
        /// </summary>
        public bool HasDirtyData(IPlugin plugin)
        {
            foreach (DataType dt in this.ActionHandler.ActionTable.GetOwnedDataTypes(plugin))
            {
                if (this.ActionHandler.IsDirty(dt))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Delegates to the action handler. A real change raises SessionDateChanged and resends the
        /// actors container with the new date.
        /// </summary>
        public DateTime SessionDate
        {
            get
            {
                return this.ActionHandler.SessionDate;
            }

            set
            {
                if (this.ActionHandler.SessionDate == value)
                {
                    //// The ActionHandler already holds this date. Most likly just received the session date from it.
                    return;   
                }

                this.ActionHandler.SessionDate = value;
                OnSessionDateChanged(EventArgs.Empty);
            }
        }

        public event EventHandler SessionDateChanged;
        /// <summary>
        /// Subscribers are called before the actors container with the new date goes to external
        /// data consumers.
        /// </summary>
        private void OnSessionDateChanged(EventArgs e)
        {
            var handler = SessionDateChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.UpdateExternalDataConsumers(new List<IActionWithOwner> { new ActionWithOwner(new PrintDataContainer(Actors, (DataType)DataTypeCodes.Actors, SessionDate), null) });
        }

        public event EventHandler MinimizeFormState;
        public event EventHandler RestoreFormState;
        /// <summary>
        /// Raises the minimize or restore event according to the flag.
        /// </summary>
        internal void OnFormStateChange(bool minimize)
        {
            var handler = minimize ? MinimizeFormState : RestoreFormState;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private VersionInfo _versionInfo;
        /// <summary>
        /// Loaded from InstalledInfo on first read, detected by equality with VersionInfo.Empty,
        /// and the evaluation string is appended to the CD image revision.
        /// </summary>
        public VersionInfo VersionInfo
        {
            get
            {
                if (_versionInfo == VersionInfo.Empty)
                {
                    _versionInfo = BriteMex.Utility.InstalledInfo.VersionInfo;
                    _versionInfo.CDImage.Revision += BriteMex.Utility.InstalledInfo.EvaluationString;
                }

                return _versionInfo;
            }
        }

        /// <summary>
        /// Sets visibility for every plugin and its test modalities. In IMC server mode all are
        /// shown. Otherwise a plugin is shown when it is enabled and IsVisible allows it, and a
        /// test modality only when its plugin is shown and IsVisible allows it. A missing assembly
        /// or type is logged, that item keeps its earlier visibility, and the loop goes on.
        /// </summary>
        public void CalculateVisibility()
        {
            foreach (Plugin p in _plugins)
            {
                try
                {
                    if (RunningMode.ImcServer)
                    {
                        p.Visible = true;
                    }
                    else
                    {
                        p.Visible = !p.Disabled && IsVisible(p, p);
                    }
                }
                catch (FileNotFoundException e)
                {
                    OdsTrace.Instance.WriteError("Configured plugin assembly not found: " + e.Message);
                }

                foreach (TestModality t in p.TestModalities)
                {
                    try
                    {
                        if (RunningMode.ImcServer)
                        {
                            t.Visible = true;
                        }
                        else
                        {
                            t.Visible = p.Visible && IsVisible(t, p);
                        }
                    }
                    catch (FileNotFoundException e)
                    {
                        OdsTrace.Instance.WriteError("Configured test modality assembly not found: " + e.Message);
                    }
                    catch (TypeLoadException e)
                    {
                        OdsTrace.Instance.WriteError("Configured test modality type not found: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Combines two votes, one from the plugin configuration and one from the view options,
        /// each read from the instance when instantiated and from the cache otherwise. Hide from
        /// either wins, then Show from either, then the item's initial visibility. Example:
        /// configuration Show with view options Hide gives hidden; both AsInitial with initial Hide
        /// gives hidden.
        /// </summary>
        private bool IsVisible(PluginBase pb, Plugin plugin)
        {
            var v = GetVisibility(plugin.IsInstansiated ? plugin.Instance.Configuration : this.Configuration.GetCachedValue(plugin.TypeName), pb.ClassType.Name, pb.TypeName);
            var p = GetVisibility(plugin.IsInstansiated ? plugin.Instance.ViewOptions : this.UserSettings.GetCachedValue(plugin.TypeName), pb.ClassType.Name, pb.TypeName);

            if (v == Visibility.Hide || p == Visibility.Hide)
            {
                return false;
            }

            if (v == Visibility.Show || p == Visibility.Show)
            {
                return true;
            }

            if (pb.InitialVisibility == Visibility.Hide)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unwraps a ValuePair to its view options, and any object without IVisibility gives
        /// AsInitial. The short class name is asked first; the full type name is asked only when
        /// the short one gives AsInitial.
        /// </summary>
        private static Visibility GetVisibility(object configObject, string shortIdentifier, string longIdentifier)
        {
            if (configObject is ValuePair)
            {
                configObject = ((ValuePair)configObject).ViewOptions;
            }

            if (!(configObject is IVisibility))
            {
                return Visibility.AsInitial;
            }

            Visibility v = ((IVisibility)configObject).GetVisibility(shortIdentifier);
            if (v != Visibility.AsInitial)
            {
                return v;
            }

            return ((IVisibility)configObject).GetVisibility(longIdentifier);
        }
    }
}
