namespace BriteMex.Kernel.Logic.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using BriteMex.Diagnostics;
    using BriteMex.DiDependentTypes;
    using BriteMex.Kernel.Data.Types;
    using BriteMex.Kernel.Logic.ActionHandler;
    using BriteMex.Plugin;
    using IxbeVel.MeasurementMetaData.Interface;
    using NorsaVel.NoahDataTypeCodes;
    using KernelPlugin = BriteMex.Kernel.Data.Types.Plugin;

    /// <summary>
    /// The kernel's notification hub and the state behind the kernel window.
    /// <para>Plug-ins talk to the kernel by raising their SendNotification (handled at once, on the
    /// caller's thread, so the notification carries its answer back) or PostNotification (queued
    /// to the UI thread through <see cref="SyncObject"/>). A notification addressed to the kernel
    /// (module id 9651) is handed to the strategy for its kind; one addressed to another module is
    /// passed to that plug-in's Notify.</para>
    /// <para>The strategies call back into the engine (OnReconfigure, CanEndEditing, ...), which
    /// raises the events the kernel window listens to. Events about state (connection, ear,
    /// execution, ...) are queued to the UI thread when raised elsewhere; events whose handler
    /// answers (EndEditing, RequestKernelFormWindow) wait for it.</para>
    /// <para>The measurement actions of the session live in <see cref="ActionHandler"/>: edits,
    /// undo and redo, the NOAH connection, the actors.</para>
    /// </summary>
    public abstract class NotificationEngine : IDisposable
    {
        /// <summary>The module id of the kernel, the destination of notifications to the kernel.</summary>
        public const int KernelModuleId = NotificationEventArgs.KernelId;

        private static readonly Dictionary<Type, IStrategy> strategies = CreateStrategies();

        private readonly Handler _actionHandler;
        private IExternalDataConsumers _externalDataConsumers = NullExternalDataConsumers.Instance;
        private IRunningMode _runningMode;
        private ActionChangeReason _pendingChangeReason = ActionChangeReason.ModifyAction;
        private bool _disposed;

        /// <summary>The number (sub-module id) of the plug-in of the active test modality; null without one.</summary>
        protected int? _activePluginNumber;

        protected NotificationEngine(ISynchronizeInvoke syncObject)
        {
            SyncObject = syncObject;
            _actionHandler = new Handler();
            _actionHandler.MeasurementDataChanged += ActionHandler_MeasurementDataChanged;
            _actionHandler.NoahNotificationEvent += ActionHandler_NoahNotificationEvent;
        }

        #region Abstract members (ServiceInterface)

        /// <summary>The plug-ins of plugins.config.</summary>
        public abstract PluginCollection Plugins { get; }

        /// <summary>The kernel's options.</summary>
        public abstract Options Options { get; set; }

        /// <summary>The settings file of the kernel and the plug-ins.</summary>
        public abstract IPersisterEx Configuration { get; }

        /// <summary>The name of the active test modality, as shown.</summary>
        public abstract string ActiveTestModalityText { get; }

        /// <summary>The type name of the active test modality.</summary>
        public abstract string ActiveTestModalityType { get; }

        #endregion

        #region State

        /// <summary>The object that runs calls on the UI thread (the kernel's hidden synchronizing form).</summary>
        public ISynchronizeInvoke SyncObject { get; private set; }

        /// <summary>The actions of the session: edits, undo/redo, NOAH, actors.</summary>
        public Handler ActionHandler
        {
            get { return _actionHandler; }
        }

        /// <summary>The plug-in of the active test modality; null when none is active.</summary>
        public IPlugin ActivePlugin { get; protected set; }

        /// <summary>The number (sub-module id, e.g. 9653 for audiometry) of the active plug-in; null when none is active.</summary>
        public int? ActivePluginNumber
        {
            get { return _activePluginNumber; }
        }

        /// <summary>
        /// Standalone or with NOAH, IMC server, tray mode. Setting it also tells the action handler
        /// (which asks NOAH or the local actor file accordingly).
        /// </summary>
        public IRunningMode RunningMode
        {
            get { return _runningMode; }
            set
            {
                _runningMode = value;
                _actionHandler.RunningMode = value;
            }
        }

        /// <summary>A plug-in command is running (set by the command strategy while it runs off the UI thread).</summary>
        public bool Executing { get; set; }

        /// <summary>The data types the program was launched with (from NOAH or the command line); may be null.</summary>
        public List<DataType> LaunchingDataTypes { get; set; }

        /// <summary>
        /// The user and the client of the session. Setting them stores them (standalone: the local
        /// actor file), tells the plug-ins and raises <see cref="ActorsChanged"/>.
        /// </summary>
        public Actors Actors
        {
            get { return _actionHandler.Actors; }
            set
            {
                _actionHandler.Actors = value;
                if (RunningMode != null && RunningMode.Standalone)
                {
                    try
                    {
                        _actionHandler.SaveActors();
                    }
                    catch (Exception ex)
                    {
                        OdsTrace.Instance.WriteError("Saving the actors failed: " + ex.Message);
                    }
                }

                OnActorsChanged();
                RaiseOnUi(ActorsChanged, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The services that take the session's data (reports); never null (a consumer list that
        /// takes nothing stands in until the DI container gives one).
        /// </summary>
        public IExternalDataConsumers ExternalDataConsumers
        {
            get { return _externalDataConsumers; }
            protected set { _externalDataConsumers = value ?? NullExternalDataConsumers.Instance; }
        }

        /// <summary>The session has edited measurements that are not saved.</summary>
        public bool HasUnsavedData
        {
            get { return _actionHandler.ActionTable.GetAllDataTypes().Any(dt => _actionHandler.IsDirty(dt)); }
        }

        /// <summary>Show the client details dialog when a new session starts (standalone only: NOAH has its own).</summary>
        public bool ShowClientDetailsOnNewSession
        {
            get { return Options != null && Options.ShowClientDetails && (RunningMode == null || RunningMode.Standalone); }
        }

        #endregion

        #region Undo/redo

        public string UndoCommand
        {
            get { return _actionHandler.CanUndo ? _actionHandler.UndoCommandName : null; }
        }

        public string RedoCommand
        {
            get { return _actionHandler.CanRedo ? _actionHandler.RedoCommandName : null; }
        }

        /// <summary>The test modality the next undo belongs to (the kernel switches to it first); null when unknown.</summary>
        public string UndoTestModalityType
        {
            get { return _actionHandler.UndoTestModalityType; }
        }

        public string RedoTestModalityType
        {
            get { return _actionHandler.RedoTestModalityType; }
        }

        /// <summary>Undoes the last command; the plug-ins get the actions back with reason UndoAction.</summary>
        public void Undo()
        {
            _pendingChangeReason = ActionChangeReason.UndoAction;
            try
            {
                _actionHandler.Undo();
            }
            finally
            {
                _pendingChangeReason = ActionChangeReason.ModifyAction;
            }

            OnExecutionStateChanged();
        }

        /// <summary>Redoes the last undone command; the plug-ins get the actions with reason RedoAction.</summary>
        public void Redo()
        {
            _pendingChangeReason = ActionChangeReason.RedoAction;
            try
            {
                _actionHandler.Redo();
            }
            finally
            {
                _pendingChangeReason = ActionChangeReason.ModifyAction;
            }

            OnExecutionStateChanged();
        }

        /// <summary>
        /// Ends all editing: the undo history and the edited actions are dropped; the owners hear
        /// EditingEnded for their data types.
        /// </summary>
        public void ClearUndoStack()
        {
            ClearUndoStack(null);
        }

        /// <summary>
        /// Ends editing of <paramref name="dataTypes"/> (all when null): the undo history is cleared
        /// and the actions leave the table; each owner hears EditingEnded for its data types.
        /// </summary>
        public void ClearUndoStack(DataType[] dataTypes)
        {
            var table = _actionHandler.ActionTable;
            var cleared = dataTypes ?? table.GetAllDataTypes();
            var owners = new Dictionary<IPlugin, List<DataType>>();
            foreach (var dt in cleared)
            {
                if (!table.Contains(dt))
                    continue;
                var editing = table[dt] as EditingAction;
                if (editing == null || editing.Owner == null)
                    continue;
                List<DataType> list;
                if (!owners.TryGetValue(editing.Owner, out list))
                    owners.Add(editing.Owner, list = new List<DataType>());
                list.Add(dt);
            }

            if (dataTypes == null)
                _actionHandler.Clear();
            else
                _actionHandler.Clear(dataTypes.Where(table.Contains).ToArray());

            foreach (var pair in owners)
            {
                try
                {
                    pair.Key.EditingEnded(pair.Value.ToArray());
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError("EditingEnded failed in " + pair.Key.GetType().FullName + ": " + ex.Message);
                }
            }

            OnExecutionStateChanged();
        }

        /// <summary>Editing of a plug-in's actions has ended: the kernel window refreshes its undo/redo commands.</summary>
        public virtual void EditingEnded()
        {
            OnExecutionStateChanged();
        }

        /// <summary>
        /// Asks whether the session may end its editing (new session, closing, switching plug-in).
        /// Every instantiated plug-in is asked first (Cancel keeps it open); with unsaved data the
        /// kernel window is asked through <see cref="EndEditing"/> (save, discard or cancel).
        /// </summary>
        public bool CanEndEditing(bool userRequest, bool canCancel, string measurementDescription)
        {
            var plugins = Plugins;
            if (plugins != null)
            {
                foreach (KernelPlugin plugin in plugins)
                {
                    if (!plugin.IsInstansiated)
                        continue;
                    EndEditingResult result;
                    try
                    {
                        result = plugin.Instance.CanEndEditing();
                    }
                    catch (Exception ex)
                    {
                        OdsTrace.Instance.WriteError("CanEndEditing failed in " + plugin.TypeName + ": " + ex.Message);
                        continue;
                    }

                    if (result == EndEditingResult.Cancel && canCancel)
                    {
                        OdsTrace.Instance.WriteVerbose("CanEndEditing: " + plugin.TypeName + " keeps editing open");
                        return false;
                    }
                }
            }

            if (!HasUnsavedData)
                return true;

            var args = new EndEditingEventArgs(userRequest, canCancel, measurementDescription);
            InvokeOnUi(() =>
            {
                var handler = EndEditing;
                if (handler != null)
                    handler(this, args);
            });
            return !(args.Cancel && canCancel);
        }

        #endregion

        #region Session and NOAH

        /// <summary>
        /// Registers with NOAH (or finds none) and sets <see cref="RunningMode"/>: standalone unless
        /// registered with NOAH (launched by it, or connected at a standalone start when the
        /// options ask for the patient database); IMC server when NOAH started it in the
        /// background. Returns the data types of the action NOAH launched the program with
        /// (context launch), or null.
        /// </summary>
        public List<DataType> DetermineRunningMode(Launcher launcher, int moduleId, bool trayEnable, TrayModeType trayModeType, ITrayControl trayControl)
        {
            NoahInformation info;
            try
            {
                info = _actionHandler.RegisterWithNoah(
                    launcher,
                    moduleId,
                    Options != null && Options.ConnectToNoahDataBaseStandAlone,
                    Options != null && Options.ConnectToOTObaseDataBaseStandAlone);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteWarning("Registering with NOAH failed, running standalone: " + ex.Message);
                info = new NoahInformation(NoahLaunchMode.Normal) { NoahMainVersion = NoahMainVersion.None };
            }

            bool noNoah = info.NoahMainVersion == NoahMainVersion.None || info.NoahMainVersion == NoahMainVersion.Undef;
            bool standalone = noNoah;
            var runningMode = new RunningMode(standalone, trayControl)
            {
                NoahMainVersion = info.NoahMainVersion,
                ImcServer = !noNoah && info.NoahLaunchMode == NoahLaunchMode.IMCServer,
                TrayEnabled = trayEnable,
                TrayModeType = trayModeType
            };
            RunningMode = runningMode;
            OdsTrace.Instance.WriteInfo(string.Format("Running mode: standalone={0}, NOAH={1}, IMC server={2}, tray={3}/{4}",
                runningMode.Standalone, runningMode.NoahMainVersion, runningMode.ImcServer, trayEnable, trayModeType));

            List<DataType> launching = null;
            if (info.LaunchedAction != null)
            {
                launching = new List<DataType> { info.LaunchedAction.ActionId.DataType };
            }

            LaunchingDataTypes = launching;
            return launching;
        }

        /// <summary>Reads the actors again (standalone: the local actor file).</summary>
        public void LoadActors()
        {
            _actionHandler.LoadActors();
        }

        /// <summary>Lets the user pick the NOAH client; false when cancelled or no NOAH.</summary>
        public bool SelectNOAHClient()
        {
            return _actionHandler.SelectNOAHClient();
        }

        /// <summary>Tells NOAH that the IMC server is ready.</summary>
        public void ImcServerReady()
        {
            _actionHandler.ImcServerReady();
        }

        /// <summary>The session's actions of a data type as the target plug-in sees them.</summary>
        public IAction[] GetActionList(DataType dataType, bool excludeEditingActions, IPlugin targetPlugin, bool includeAllTodaysActions, bool pairWithOtherEarInSession)
        {
            return _actionHandler.GetActionList(dataType, excludeEditingActions, targetPlugin, includeAllTodaysActions, pairWithOtherEarInSession);
        }

        /// <summary>The actions of an action group (one measurement occasion) as the target plug-in sees them.</summary>
        public IAction[] GetActionGroupList(DateTime actionGroup, IPlugin targetPlugin)
        {
            return _actionHandler.GetActionGroupList(actionGroup, targetPlugin);
        }

        #endregion

        #region Action changes to plug-ins and consumers

        /// <summary>
        /// Gives <paramref name="targetPlugin"/> the actions (as it sees them). With
        /// <paramref name="prepareForSaving"/> the plug-in first completes those it owns
        /// (PrepareForSaving), as before the session is read for saving.
        /// </summary>
        public void SendActionChanged(IAction[] actions, IPlugin targetPlugin, bool prepareForSaving)
        {
            SendActionChanged(actions, targetPlugin, prepareForSaving, ActionChangeReason.ModifyAction);
        }

        private void SendActionChanged(IAction[] actions, IPlugin targetPlugin, bool prepareForSaving, ActionChangeReason reason)
        {
            if (targetPlugin == null || actions == null || actions.Length == 0)
                return;

            if (prepareForSaving)
            {
                foreach (var action in actions)
                {
                    var editing = action as EditingAction;
                    if (editing != null && editing.Owner == targetPlugin)
                        targetPlugin.PrepareForSaving(action);
                }
            }

            var published = new List<IAction>();
            foreach (var action in actions)
            {
                try
                {
                    published.Add(Handler.GetLateAction(action, targetPlugin));
                }
                catch (ArgumentException)
                {
                    // Neither a stored nor an edited action (e.g. a print container): given as it is.
                    published.Add(action);
                }
            }

            var multiple = targetPlugin as IMultipleActionsChanged;
            if (multiple != null)
            {
                multiple.ActionsChanged(published.ToArray(), reason);
            }
            else
            {
                foreach (var action in published)
                {
#pragma warning disable 618
                    targetPlugin.ActionChanged(action);
#pragma warning restore 618
                }
            }
        }

        /// <summary>Every instantiated plug-in gets the actions of these data types from the table.</summary>
        public void BroadcastActionChanged(DataType[] dataTypes)
        {
            BroadcastActionChanged(dataTypes, ActionChangeReason.ModifyAction);
        }

        private void BroadcastActionChanged(DataType[] dataTypes, ActionChangeReason reason)
        {
            if (dataTypes == null)
                return;
            var table = _actionHandler.ActionTable;
            var actions = dataTypes.Where(table.Contains).Select(dt => (IAction)table[dt]).ToArray();
            ForEachInstantiatedPlugin(p => SendActionChanged(actions, p, false, reason));
        }

        /// <summary>
        /// Every instantiated plug-in gets all actions of the table (with
        /// <paramref name="prepareForSaving"/>, completing its own first).
        /// </summary>
        public void BroadcastAllActionsChanged(bool prepareForSaving)
        {
            var actions = _actionHandler.ActionTable.Cast<IAction>().ToArray();
            ForEachInstantiatedPlugin(p => SendActionChanged(actions, p, prepareForSaving, ActionChangeReason.ModifyAction));
        }

        /// <summary>Hands actions (with their owners) to the external data consumers (reports).</summary>
        public void UpdateExternalDataConsumers(IEnumerable<IActionWithOwner> actions)
        {
            if (actions == null)
                return;
            var published = actions.Select(Handler.GetPublishedAction).ToList();
            try
            {
                ExternalDataConsumers.UpdateData(published);
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("Updating the external data consumers failed: " + ex.Message);
            }
        }

        /// <summary>Tells the instantiated plug-ins that the user or client changed.</summary>
        protected virtual void OnActorsChanged()
        {
            var actors = Actors;
            ForEachInstantiatedPlugin(p => p.ActorsChanged(actors));
        }

        /// <summary>Hands the current data and configuration to the external consumers.</summary>
        protected internal virtual void RefreshExternalDataConsumers()
        {
        }

        private void ForEachInstantiatedPlugin(Action<IPlugin> action)
        {
            var plugins = Plugins;
            if (plugins == null)
                return;
            foreach (KernelPlugin plugin in plugins.ToList())
            {
                if (!plugin.IsInstansiated)
                    continue;
                try
                {
                    action(plugin.Instance);
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError("Plug-in " + plugin.TypeName + " failed: " + ex);
                }
            }
        }

        private void ActionHandler_MeasurementDataChanged(object sender, MeasurementDataChangedEventArgs e)
        {
            var dataTypes = e.Actions.Where(a => a != null && a.ActionData != null).Select(a => a.ActionData.ActionId.DataType).ToArray();
            BroadcastActionChanged(dataTypes, _pendingChangeReason);
            UpdateExternalDataConsumers(e.Actions.OfType<IActionWithOwner>());
            RaiseOnUi(MeasurementDataChanged, EventArgs.Empty);
        }

        private void ActionHandler_NoahNotificationEvent(object sender, NoahNotificationEventArgs e)
        {
            InvokeOnUi(() =>
            {
                var handler = NoahNotification;
                if (handler != null)
                    handler(this, e);
            });
        }

        #endregion

        #region Notifications

        /// <summary>Handles a notification as if the active plug-in had sent it (the kernel window uses this).</summary>
        public void SendNotification(INotification notification)
        {
            if (notification == null)
                throw new ArgumentNullException("notification");
            var nx = new NotificationEx(notification, ActivePlugin);
            Process(ref nx);
        }

        /// <summary>Sends the notification <paramref name="id"/> to the module <paramref name="moduleId"/> (e.g. 9653, audiometry).</summary>
        public void SendNotification(int moduleId, NotificationId id)
        {
            SendNotification(new NotificationWithId(moduleId, id));
        }

        /// <summary>A plug-in sends a notification: handled now, on the sender's thread.</summary>
        protected void activePlugin_SendNotification(object sender, NotificationEventArgs e)
        {
            if (e == null || e.Notification == null)
                return;
            var nx = new NotificationEx(e.Notification, SenderPlugin(sender));
            Process(ref nx);
        }

        /// <summary>A plug-in posts a notification: handled later, on the UI thread.</summary>
        protected void activePlugin_PostNotification(object sender, NotificationEventArgs e)
        {
            if (e == null || e.Notification == null)
                return;
            var nx = new NotificationEx(e.Notification, SenderPlugin(sender));
            System.Action work = () =>
            {
                var copy = nx;
                try
                {
                    Process(ref copy);
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError("Posted notification " + nx.Notification.GetType().Name + " failed: " + ex);
                }
            };
            if (SyncObject != null && !_disposed)
            {
                try
                {
                    SyncObject.BeginInvoke(work, new object[0]);
                    return;
                }
                catch (InvalidOperationException)
                {
                    // No window handle (yet or any more): handled here.
                }
            }

            work();
        }

        /// <summary>The plug-in behind a notification's sender (the plug-in itself, or the active plug-in for helpers such as KernelAccess).</summary>
        private IPlugin SenderPlugin(object sender)
        {
            var plugin = sender as IPlugin;
            if (plugin != null)
                return plugin;
            return ActivePlugin;
        }

        internal void Process(ref NotificationEx nx)
        {
            var notification = nx.Notification;
            if (notification.DestinationModuleId != KernelModuleId)
            {
                Forward(notification);
                return;
            }

            IStrategy strategy = FindStrategy(notification);
            if (strategy == null)
            {
                OdsTrace.Instance.WriteWarning("No kernel strategy for notification " + notification.GetType().FullName);
                return;
            }

            strategy.Process(ref nx, this);
        }

        /// <summary>Passes a notification to the plug-in(s) with its destination module id.</summary>
        private void Forward(INotification notification)
        {
            var plugins = Plugins;
            if (plugins == null)
                return;
            // A plain notification creates the plug-in it is addressed to (the questionnaire table's
            // QuestionnairePluginNotification exists for that); one with an id only when it asks to.
            var withId = notification as INotificationWithId;
            bool create = withId == null || withId.CreateIfNotInstantiated;
            bool found = false;
            foreach (KernelPlugin plugin in plugins.ToList())
            {
                if (plugin.SubModuleId != notification.DestinationModuleId)
                    continue;
                found = true;
                if (!plugin.IsInstansiated && !create)
                    continue;
                var instance = plugin.Instance;
                if (instance != null)
                    instance.Notify(notification);
            }

            if (!found)
                OdsTrace.Instance.WriteVerbose("No plug-in with module id " + notification.DestinationModuleId + " for " + notification.GetType().Name);
        }

        private static IStrategy FindStrategy(INotification notification)
        {
            if (notification is ICommandNotification)
                return strategies[typeof(ICommandNotification)];
            for (var type = notification.GetType(); type != null; type = type.BaseType)
            {
                IStrategy strategy;
                if (strategies.TryGetValue(type, out strategy))
                    return strategy;
            }

            return null;
        }

        private static Dictionary<Type, IStrategy> CreateStrategies()
        {
            return new Dictionary<Type, IStrategy>
            {
                { typeof(ConnectionStateChangedNotification), new ConnectionStateChangedStrategy() },
                { typeof(EarStateChangedNotification), new EarStateChangedStrategy() },
                { typeof(MinimizeFormNotification), new MinimizeFormStrategy() },
                { typeof(RequestKernelFormWindow), new RequestKernelFormWindowStrategy() },
                { typeof(OptionsChangedNotification), new OptionsChangedStrategy() },
                { typeof(RefreshOptionsDialogNotification), new RefreshOptionsDialogStrategy() },
                { typeof(LoadOptionRequestNotification), new LoadOptionsRequestStrategy() },
                { typeof(TestSelectorNotification), new TestSelectorStrategy() },
                { typeof(ReconfigureNotification), new ReconfigureStrategy() },
                { typeof(RequestCloseDownNotification), new CloseDownStrategy() },
                { typeof(RequestTestmodalityChangeNotification), new ChangeTestModalityStrategy() },
                { typeof(HandoutTestModalityInstanceNotification), new HandoutTestModalityInstanceStrategy() },
                { typeof(RequestControlPanelChangeNotification), new ChangeControlPanelStrategy() },
                { typeof(VisibilityChangedNotification), new VisibilityChangedStrategy() },
                { typeof(PrintRequestNotification), new PrintRequestStrategy() },
                { typeof(SetTrayModeNotification), new SetTrayModeStrategy() },
                { typeof(GiveFocusToKernelNotification), new GiveFocusToKernelStrategy() },
                { typeof(InstantiateTmNotification), new InstantiateTmStrategy() },
                { typeof(BeginEditingNotification), new BeginEditingStrategy() },
                { typeof(ICommandNotification), new CommandStrategy() },
                { typeof(ChangeActionDescriptionNotification), new ChangeActionDescriptionStrategy() },
                { typeof(EndEditingNotification), new EndEditingStrategy() },
                { typeof(GetActionInfoNotification), new GetActionInfoStrategy() },
                { typeof(GetActionListNotification), new GetActionListStrategy() },
                { typeof(GetActionGroupListNotification), new GetActionGroupListStrategy() },
                { typeof(GetGlobalValueNotification), new GetGlobalValueStrategy() },
            };
        }

        #endregion

        #region Requests from the strategies

        internal void OnConnectionStateChanged()
        {
            RaiseOnUi(ConnectionStateChanged, EventArgs.Empty);
        }

        internal void OnEarStateChanged()
        {
            RaiseOnUi(EarStateChanged, EventArgs.Empty);
        }

        internal void OnExecutionStateChanged()
        {
            RaiseOnUi(ExecutionStateChanged, EventArgs.Empty);
        }

        internal void OnRequestKernelFormWindow(RequestKernelFormWindow notification)
        {
            var args = new EventArgs<RequestKernelFormWindow>(notification);
            InvokeOnUi(() =>
            {
                var handler = RequestKernelFormWindow;
                if (handler != null)
                    handler(this, args);
            });
        }

        internal void OnOptionsDialogRefreshRequest()
        {
            RaiseOnUi(OptionsDialogRefreshRequest, EventArgs.Empty);
        }

        /// <summary>A plug-in changed its configuration: the kernel window reloads plug-ins and menus.</summary>
        internal virtual void OnReconfigure()
        {
            RaiseOnUi(Reconfigure, EventArgs.Empty);
        }

        /// <summary>
        /// A plug-in asks the program to close: the kernel window gets the host's close request
        /// (CloseAppl: it closes after the usual end-of-editing checks).
        /// </summary>
        internal virtual void OnCloseDown()
        {
            var args = new NoahNotificationEventArgs(true, Kernel.Data.Types.NoahNotification.CloseAppl);
            BeginOnUi(() =>
            {
                var handler = NoahNotification;
                if (handler != null)
                    handler(this, args);
            });
        }

        /// <summary>A plug-in asks for another test modality (its type name).</summary>
        internal void OnChangeTestModality(string testModalityTypeName)
        {
            var args = new EventArgs<string>(testModalityTypeName);
            BeginOnUi(() =>
            {
                var handler = ChangeTestmodality;
                if (handler != null)
                    handler(this, args);
            });
        }

        internal void OnChangeControlPanel()
        {
            RaiseOnUi(ChangeControlPanel, EventArgs.Empty);
        }

        internal void OnVisibilityChanged()
        {
            RaiseOnUi(VisibilityChanged, EventArgs.Empty);
        }

        /// <summary>Prints a report template (with the reporting provider, or the kernel's when null).</summary>
        internal void OnPrintRequest(string printTemplate, IExternalReportingProvider provider)
        {
            var args = new EventArgs<Tuple<string, IExternalReportingProvider>>(Tuple.Create(printTemplate, provider));
            BeginOnUi(() =>
            {
                var handler = PrintRequest;
                if (handler != null)
                    handler(this, args);
            });
        }

        internal void RaiseSetTrayMode(bool trayMode)
        {
            var args = new EventArgs<bool>(trayMode);
            BeginOnUi(() =>
            {
                var handler = SetTrayMode;
                if (handler != null)
                    handler(this, args);
            });
        }

        internal void FireGiveFocusToKernel()
        {
            RaiseOnUi(GiveFocusToKernel, EventArgs.Empty);
        }

        /// <summary>A plug-in asks to load options from a file.</summary>
        public virtual void OnRequestLoadOptions(string fileName, OptionsProfile optionsProfile)
        {
        }

        /// <summary>A plug-in asks for the test selector.</summary>
        internal virtual void OnTestSelector(TestSelectorArgs testSelectorArgs)
        {
        }

        /// <summary>A plug-in asks for the instance of another plug-in's test modality.</summary>
        internal virtual ITestModality OnHandoutTestModalityInstance(IPlugin requestingPlugin, string testModalityTypeName)
        {
            return null;
        }

        #endregion

        #region Events for the kernel window

        public event EventHandler Reconfigure;
        public event EventHandler ConnectionStateChanged;
        public event EventHandler EarStateChanged;
        public event EventHandler ExecutionStateChanged;
        public event EventHandler MeasurementDataChanged;
        public event EventHandler ActorsChanged;
        public event EventHandler ChangeControlPanel;
        public event EventHandler VisibilityChanged;
        public event EventHandler OptionsDialogRefreshRequest;
        public event EventHandler GiveFocusToKernel;
        public event EventHandler<EndEditingEventArgs> EndEditing;
        public event EventHandler<EventArgs<string>> ChangeTestmodality;
        public event EventHandler<EventArgs<Tuple<string, IExternalReportingProvider>>> PrintRequest;
        public event EventHandler<EventArgs<RequestKernelFormWindow>> RequestKernelFormWindow;
        public event EventHandler<EventArgs<bool>> SetTrayMode;
        public event EventHandler<NoahNotificationEventArgs> NoahNotification;

        /// <summary>
        /// Whether editing may end: the kernel window asks the user (save, discard, cancel) and sets
        /// Cancel to keep the session open.
        /// </summary>
        public class EndEditingEventArgs : CancelEventArgs
        {
            public EndEditingEventArgs(bool userRequest, bool canCancel, string measurementDescription)
            {
                UserRequest = userRequest;
                CanCancel = canCancel;
                MeasurementDescription = measurementDescription;
            }

            /// <summary>The user asked for it (save without asking).</summary>
            public bool UserRequest { get; private set; }

            /// <summary>The user may cancel.</summary>
            public bool CanCancel { get; private set; }

            /// <summary>The description for the saved measurement.</summary>
            public string MeasurementDescription { get; private set; }
        }

        #endregion

        #region UI thread

        private bool UiCallRequired
        {
            get
            {
                try
                {
                    return SyncObject != null && !_disposed && SyncObject.InvokeRequired;
                }
                catch (ObjectDisposedException)
                {
                    return false;
                }
            }
        }

        /// <summary>Raises a state event on the UI thread (queued when raised from another thread).</summary>
        private void RaiseOnUi(EventHandler handler, EventArgs e)
        {
            if (handler == null)
                return;
            BeginOnUi(() => handler(this, e));
        }

        /// <summary>Runs on the UI thread without waiting (here when already there).</summary>
        protected void BeginOnUi(System.Action action)
        {
            if (UiCallRequired)
            {
                try
                {
                    SyncObject.BeginInvoke(action, new object[0]);
                    return;
                }
                catch (InvalidOperationException)
                {
                    // The window is gone: run here.
                }
            }

            action();
        }

        /// <summary>Runs on the UI thread and waits for it (here when already there).</summary>
        protected void InvokeOnUi(System.Action action)
        {
            if (UiCallRequired)
            {
                try
                {
                    SyncObject.Invoke(action, new object[0]);
                    return;
                }
                catch (InvalidOperationException)
                {
                    // The window is gone: run here.
                }
            }

            action();
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
            if (disposing)
            {
                _actionHandler.MeasurementDataChanged -= ActionHandler_MeasurementDataChanged;
                _actionHandler.NoahNotificationEvent -= ActionHandler_NoahNotificationEvent;
                _actionHandler.Dispose();
            }
        }

        /// <summary>The consumer list used until the DI container gives one: takes nothing.</summary>
        private sealed class NullExternalDataConsumers : IExternalDataConsumers
        {
            public static readonly NullExternalDataConsumers Instance = new NullExternalDataConsumers();

            public event EventHandler<EventArgs<IEnumerable<DataType>>> RequestDataUpdate
            {
                add { }
                remove { }
            }

            public void UpdateData(IEnumerable<IPublishedAction> data)
            {
            }

            public void ResetAll()
            {
            }

            public void RegisterConsumer(IExternalDataConsumer dataConsumer)
            {
            }

            public IEnumerable<DataType> ConsumedDataTypes
            {
                get { return new DataType[0]; }
            }
        }
    }

    /// <summary>
    /// Data type codes of the kernel's own data: the actors (user and client) of the session are
    /// handed to the report consumers as <see cref="DataType.JalvetroActors"/>.
    /// </summary>
    internal static class DataTypeCodes
    {
        public const DataType Actors = DataType.JalvetroActors;
    }
}
