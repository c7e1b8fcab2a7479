/*
 * Coordinates measurement actions among plugins, the NOAH host and a standalone mode. A lazily
 * created action table holds one action per data type, and editing actions in it get undo and redo
 * through the inherited UndoStack. After each edit, undo, redo, clear or BeginEditing, the handler
 * raises backup and change or clear events. It answers IMC client commands from NOAH once a
 * protocol has been agreed, and it queries NOAH for stored actions, wrapping them for the plugin
 * that asked. Static helpers convert actions between object and binary form, write a
 * length-prefixed debug format, and save actions to NOAH with referenced actions first and a blob
 * size check. SessionDate is the time reference for filtering lists, and the actors cache is reset
 * when NOAH reports a client or base path change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Common;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.ActionSerializer;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Utility;

using NoahAction = BriteMex.Plugin.NoahAction;
using NoahBinaryAction = BriteMex.Kernel.Data.Noah.NoahBinaryAction;
using BinarySerializer = BriteMex.Utility.BinarySerializer;
using BriteMex.Kernel.Data.NoahBase;
using Ark = BriteMex.Kernel.Data.Noah.Ark;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    /// <summary>
    /// Action handler class for JALVETRO Suite
    /// </summary>
    public class Handler : UndoStack, IDisposable
    {
        /// <summary>
        /// The finalizer calls Dispose(false), which releases nothing.
        /// </summary>
        ~Handler()
        {
            // Because false is passed here, _ark is disposed only through an explicit Dispose call
            // and never from the finalizer thread.
            Dispose(false);
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after the managed cleanup so the finalizer cannot run
            // Dispose(false) again later.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Only the explicit path touches _ark, because another managed object may already have
            // been finalized when the finalizer runs.
            if (disposing)
            {
                if (_ark != null)
                {
                    _ark.Dispose();
                    // Clearing the reference makes a second Dispose call a no-op instead of
                    // disposing _ark twice.
                    _ark = null;
                }
            }
        }

        /// <summary>
        /// Unique manufacturer id
        /// </summary>
        public const short JalvetroManufacturerId = 96;

        /// <summary>
        /// Passed unchanged to every SaveToNoahCommand issued by SaveAction.
        /// </summary>
        private const int ZalriVioAlias = 6301107;

        /// <summary>
        /// The Ark instance created in the constructor. It stays null if creating it throws
        /// NotSupportedException.
        /// </summary>
        private Ark _ark;

        /// <summary>
        /// Backing field for ActionTable. Null means no table yet; the getter creates one on
        /// demand, and Clear() sets it back to null.
        /// </summary>
        private ActionCollection _actionTable;

        /// <summary>
        /// The time reference that ShouldWeAddAction and FindOppositeEarInSessions filter against.
        /// It is set here, by BeginEditing to the current time, and by RegisterWithNoah from the
        /// returned action.
        /// </summary>
        public DateTime SessionDate { get; set; }

        #region Initialization

        /// <summary>
        /// Sets the session time, then wires the NOAH 3 (Ark) and NOAH 4 (connector) notification
        /// and IMC command sources to this handler.
        /// </summary>
        public Handler()
        {
            SessionDate = DateTime.Now;
            // The first NotSupportedException stops construction. Any of _ark, ImcHandler and
            // Noah4ImcConnector not yet assigned stays null, and the handler is still created.
            try
            {
                _ark = new Ark();
                _ark.NoahNotificationEvent += _ark_NoahNotification;
                ImcHandler = new IMCHandler();
                // This is subscribed before ark_IMCClientCmd. On the first command from Ark, the
                // one-shot receiver hook attaches ImcHandler to the NOAH 3 server form before that
                // same command is processed.
                _ark.IMCClientCmd += ark_SetNOAH3AsCallBackReceiver;
                _ark.IMCClientCmd += ark_IMCClientCmd;
                Noah4ImcConnector = new NoahImcConnector();
                Noah4ImcConnector.StopServer += Noah4ImcConnector_StopServer;
                // Same ordering for the NOAH 4 connector: its one-shot hook attaches ImcHandler
                // before the shared command handler runs.
                Noah4ImcConnector.IMCClientCmd += ark_SetNOAH4AsCallBackReceiver;
                Noah4ImcConnector.IMCClientCmd += ark_IMCClientCmd;
            }
            catch (NotSupportedException)
            {
                // Reached when NOAH support is not available. The trace message is the only record
                // of it.
                OdsTrace.Instance.WriteVerbose("There is no Noah...");
            }
        }

        private void ark_SetNOAH4AsCallBackReceiver(object sender, IMCClientCmdEventArgs e)
        {
            // Attaches the NOAH 4 connector as ImcHandler's server kernel. The handler then
            // unsubscribes itself, so this runs once, on the first connector command.
            ImcHandler.SetNoah4IMCServerKernel(Noah4ImcConnector);
            Noah4ImcConnector.IMCClientCmd -= ark_SetNOAH4AsCallBackReceiver;
        }

        private void ark_SetNOAH3AsCallBackReceiver(object sender, IMCClientCmdEventArgs e)
        {
            // Attaches the Ark's static IMC server form as ImcHandler's server kernel.
            // Unsubscribing after this makes it happen only on the first Ark command.
            ImcHandler.SetIIMCServerKernel(Data.Noah.Ark.ImcServerForm);
            _ark.IMCClientCmd -= ark_SetNOAH3AsCallBackReceiver;
        }

        // Just forward to Kernel
        private void Noah4ImcConnector_StopServer(object sender, EventArgs e)
        {
            if (NoahNotificationEvent != null)
            {
                // The connector's stop request reaches kernel subscribers as a StopImcServer
                // notification built with false, the same event used for forwarded Ark
                // notifications.
                NoahNotificationEvent(this, new NoahNotificationEventArgs(false, NoahNotification.StopImcServer));
            }
        }

        private void _ark_NoahNotification(object sender, NoahNotificationEventArgs e)
        {
            // Every notification is forwarded unchanged to NoahNotificationEvent. The two listed
            // cases also invalidate the actors cache first.
            switch (e.Notification)
            {
                case NoahNotification.SelectedClientChanged:
                case NoahNotification.HospitalBasePathChanged:
                    // Resetting the flag makes the next Actors read fetch actors again from NOAH
                    // or from storage, so a client or path change is not served stale actors.
                    _isActorsLoaded = false;
                    if (NoahNotificationEvent != null)
                    {
                        NoahNotificationEvent(this, e);
                    }
                    break;

                default:
                    if (NoahNotificationEvent != null)
                    {
                        NoahNotificationEvent(this, e);
                    }
                    break;
            }
        }

        #endregion

        #region Communication (IMC)

        /// <summary>
        /// IMC handler
        /// </summary>
        public IMCHandler ImcHandler { get; private set; }

        /// <summary>
        /// Returns the NOAH connector, for purpose of sharing it with Display handler.
        /// </summary>
        public NoahImcConnector Noah4ImcConnector { get; private set; }

        /// <summary>
        /// Defines IMC initialization event
        /// </summary>
        public event EventHandler<IMCClientCmdEventArgs> InitializeIMC;

        /// <summary>
        /// Method called when an IMC Client command is received from NOAH
        /// </summary>
        /// <param name="e"></param>
        private void ark_IMCClientCmd(object sender, IMCClientCmdEventArgs e)
        {
            // Every IMC client command from either NOAH source arrives here, because the
            // constructor subscribes this handler to both.
            string message = String.Format("IMC: Client command received: Id={0}, lParam={1}", e.commandID, e.lParam);
            OdsTrace.Instance.WriteVerbose(message);

            // A SetTOCProtocol command negotiates the protocol. Every other command is refused
            // until a protocol is set.
            if (e.commandID == TOCmdNo.SetTOCProtocol)
            {
                // Asking again for the current protocol is accepted with lResult 1 and returns
                // early, without raising InitializeIMC or writing the executed trace.
                if (e.lParam == (int)ImcHandler.CurrentProtocol)
                {
                    e.lResult = 1;
                    OdsTrace.Instance.WriteVerbose("IMC: Protocol already set value=" + this.ImcHandler.CurrentProtocol);
                    return;
                }
                // Subscribers accept the protocol by setting e.lResult to 1. If no one subscribes,
                // lResult keeps whatever value the caller passed in.
                if (InitializeIMC != null)
                {
                    InitializeIMC(this, e);
                }
                // Acceptance stores lParam as the protocol, and refusal stores the value -1. For
                // example, lParam 2 accepted gives CurrentProtocol 2, while a refused request with
                // lParam 2 stores -1 instead.
                ImcHandler.CurrentProtocol = (TOCProtocol)(e.lResult == 1 ? e.lParam : -1);
                OdsTrace.Instance.WriteInfo("IMC: Protocol set value=" + this.ImcHandler.CurrentProtocol);
                // After acceptance, the reply is remapped: lParam 1 answers 1 and any other
                // accepted protocol answers 0. A refused request keeps the lResult that the
                // subscribers left.
                if (e.lResult == 1)
                {
                    if (e.lParam == 1)
                        e.lResult = e.lParam;
                    else
                        e.lResult = 0;
                }
            }
            else
            {
                // While the protocol is Unknown, a command is answered with 4 and never reaches
                // ImcHandler, and the executed trace below is skipped.
                if (ImcHandler.CurrentProtocol == TOCProtocol.Unknown)
                {
                    e.lResult = 4; //read-process-send imcCmd is received, but ZalriVio protocol is not set.
                    OdsTrace.Instance.WriteError("IMC: Protocol not set. Not able to process client commmands.");
                    return;
                }
                // Once a protocol is set, ImcHandler's subscribers handle the command and fill in
                // e.lResult.
                ImcHandler.RaiseIMCClientCmdEvent(e);
            }

            message = String.Format("IMC: Client command executed: Id={0}, lParam={1}, lResult={2}", e.commandID, e.lParam, e.lResult);
            OdsTrace.Instance.WriteVerbose(message);
        }

        #endregion

        #region Undo/Redo

        #region ActionTable

        /// <summary>
        /// Reading this creates the action table if none exists yet, because it goes through the
        /// lazy ActionTable getter.
        /// </summary>
        public bool HasMeasurementData
        {
            get { return ActionTable.HasMeasurementData; }
        }

        /// <summary>
        /// Pairs dataTypes[i] with the i-th element of measurementDataListClone, so both must be in
        /// the same order and the second must have at least as many elements. Each element is
        /// turned into a PluginMeasurementData and applied to the editing action stored for its
        /// data type.
        /// </summary>
        public void Do(string commandName, string testModalityTypeName, DataType[] dataTypes, System.ICloneable[] measurementDataListClone)
        {
            var enmr = measurementDataListClone.GetEnumerator();
            bool doRecord = false;

            foreach (var dataType in dataTypes)
            {
                // A single enumerator is advanced in step with the foreach, which keeps the two
                // sequences aligned by position.
                enmr.MoveNext();
                var editingAction = ActionTable[dataType] as EditingAction;
                var pluginMeasurementData = PluginMeasurementData.CreateFrom((ICloneable)enmr.Current);
                editingAction.Do(pluginMeasurementData);
                OdsTrace.Instance.WriteVerbose("Handler.Do says: I have changed the ActionTable. DataType = " + dataType);
                // The undo step is recorded if at least one editing action does not inhibit undo.
                // If all of them inhibit it, the change is applied but nothing is pushed.
                doRecord |= !editingAction.InhibitUndo;
            }
            if (doRecord) // if no plugin wants undo, we don't put it in the frontpage
                base.Do(commandName, testModalityTypeName, dataTypes);

            // Backup and change events fire even when no undo step was recorded.
            OnBackupRequest();
            OnMeasurementDataChanged(dataTypes);
        }

        public void Undo()
        {
            // The base stack returns the data types of the step it popped, or null when there is
            // nothing to undo. In that case no action is touched and no event fires.
            var undoneDataTypes = base.Undo();

            if (undoneDataTypes != null)
            {
                foreach (var dataType in undoneDataTypes)
                {
                    (ActionTable[dataType] as EditingAction).Undo();
                    OdsTrace.Instance.WriteVerbose("Handler.Undo says: I have changed the ActionTable.");
                }

                OnBackupRequest();
                OnMeasurementDataChanged(undoneDataTypes);
            }
        }

        public void Redo()
        {
            // Mirrors Undo: the base stack supplies the data types of the redone step, and each
            // matching editing action replays its own change.
            var redoneDataTypes = base.Redo();

            if (redoneDataTypes != null)
            {
                foreach (var dataType in redoneDataTypes)
                {
                    (ActionTable[dataType] as EditingAction).Redo();
                    OdsTrace.Instance.WriteVerbose("Handler.Redo says: I have changed the ActionTable.");
                }

                OnBackupRequest();
                OnMeasurementDataChanged(redoneDataTypes);
            }
        }

        /// <summary>
        /// Looks up each data type in the action table and raises the event with those actions, so
        /// subscribers receive actions rather than bare types.
        /// </summary>
        private void OnMeasurementDataChanged(DataType[] dataTypes)
        {
            var ownerActions = new List<IAction>();
            foreach (var dataType in dataTypes)
            {
                ownerActions.Add(ActionTable[dataType]);
            }
            OnMeasurementDataChanged(ownerActions.ToArray());
        }

        internal void OnMeasurementDataChanged(IAction[] actions)
        {
            // Nothing is traced when there are no subscribers. The indent scope nests any trace
            // output written by subscribers inside BEGIN and END.
            if (MeasurementDataChanged != null)
            {
                OdsTrace.Instance.WriteVerbose("Event OnMeasurementDataChanged BEGIN");
                using (OdsTrace.Instance.GetIndent())
                {
                    MeasurementDataChanged(this, new MeasurementDataChangedEventArgs(actions));
                }
                OdsTrace.Instance.WriteVerbose("Event OnMeasurementDataChanged END (SUCCESS)");
            }
        }

        /// <summary>
        /// Raised after Do, Undo, Redo and BeginEditing with the affected actions.
        /// </summary>
        public event MeasurementDataChangedEventHandler MeasurementDataChanged;

        #endregion

        #region BackupRequest

        private void OnBackupRequest()
        {
            if (BackupRequest != null)
            {
                BackupRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised with EventArgs.Empty after every Do, Undo, Redo, Clear and BeginEditing, after
        /// the change has been applied but before the change or clear event.
        /// </summary>
        public event EventHandler BackupRequest;

        #endregion

        #region NoahNotification

        /// <summary>
        /// Carries forwarded Ark notifications and the connector's StopImcServer request to kernel
        /// subscribers.
        /// </summary>
        public event EventHandler<NoahNotificationEventArgs> NoahNotificationEvent;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Lazily created: the first read after construction or after Clear() builds an empty
        /// ActionCollection, so this getter does not return null.
        /// </summary>
        public ActionCollection ActionTable
        {
            [DebuggerStepThrough]
            get
            {
                if (_actionTable == null)
                {
                    InstantiateActionTable();
                }
                return _actionTable;
            }
        }

        #endregion


        #region Methods

        #region ActionTable

        private void InstantiateActionTable()
        {
            OdsTrace.Instance.WriteVerbose("InstantiateActionTable says hello.");
            _actionTable = new ActionCollection();
        }

        /// <summary>
        /// After this runs, the next ActionTable read starts from a fresh, empty collection instead
        /// of emptying the old one.
        /// </summary>
        private void NullifyActionTable()
        {
            OdsTrace.Instance.WriteVerbose("NullifyActionTable says hello.");
            _actionTable = null;
        }

        /// <summary>
        /// Stores each action under its data type through SetDictionaryEntry. Actions for data
        /// types not in the sequence keep their entries.
        /// </summary>
        private void ChangeActionTable(IEnumerable<EditingAction> actions)
        {
            foreach (var action in actions)
            {
                ActionTable.SetDictionaryEntry(action);
                OdsTrace.Instance.WriteVerbose("ChangeActionTable says: New count = " + ActionTable.Count);
            }
        }

        private void RemoveFromActionTable(DataType dt)
        {
            ActionTable.Remove(dt);
            OdsTrace.Instance.WriteVerbose("RemoveFromActionTable says: New count = " + ActionTable.Count);
        }

        /// <summary>
        /// A null array is accepted and counted as 0 for the trace. The array reference is stored
        /// as given and returned by GetActionsLoaded.
        /// </summary>
        private void SetStandaloneActions(NoahAction[] actions)
        {
            var count = actions == null ? 0 : actions.Count();
            OdsTrace.Instance.WriteVerbose("SetStandAloneActions says hello. The new count is " + count + ".");
            _standaloneActions = actions;
        }
        #endregion

        #region Clear
        /// <summary>
        /// Empties the whole undo stack and discards the entire action table. The data types are
        /// captured before the table is dropped so the Cleared event can still report them.
        /// </summary>
        public void Clear()
        {
            base.Clear();
            var dataTypes = ActionTable.GetAllDataTypes();
            NullifyActionTable();

            OnBackupRequest();
            OnCleared(dataTypes);
        }

        /// <summary>
        /// Only the listed data types are removed from the table, but base.Clear() still empties
        /// the entire undo stack.
        /// </summary>
        public void Clear(DataType[] dataTypes)
        {
            base.Clear();

            foreach (var dataType in dataTypes)
            {
                RemoveFromActionTable(dataType);
            }

            OnBackupRequest();
            OnCleared(dataTypes);
        }

        /// <summary>
        /// Nothing is traced when there are no subscribers. The indent scope nests subscriber
        /// output between BEGIN and END.
        /// </summary>
        protected void OnCleared(DataType[] dataTypes)
        {
            if (Cleared != null)
            {
                OdsTrace.Instance.WriteVerbose("Event Cleared BEGIN");
                using(OdsTrace.Instance.GetIndent())
                {
                    Cleared(this, new ClearEventArgs(dataTypes));
                }
                OdsTrace.Instance.WriteVerbose("Event Cleared END (SUCCESS)");
            }
        }

        public event ClearedEventHandler Cleared;
        #endregion

        #region Client commands

        public static NoahVersion NOAHVersion { get { return NOAHVersionInfo.NOAHVersion; } }
        public static NoahVersion OTObaseVersion { get { return Data.OTObase.OTObaseVersionInfo.NOAHVersion; } }

        /// <summary>
        /// Runs a SelectClientCommand through Ark and reports whether it succeeded.
        /// </summary>
        public bool SelectNOAHClient()
        {
            var command = new Data.Noah.SelectClientCommand();
            Data.Noah.Ark.Execute(command);
            return command.Succeeded;
        }

        /// <summary>
        /// Adapts the stored action for targetPlugin. An editing action owned by another plugin and
        /// a NoahAction are wrapped through LateAction, while an editing action owned by
        /// targetPlugin or any other type is returned unchanged.
        /// </summary>
        private IAction getAction(DataType dataType, IPlugin targetPlugin)
        {
            IAction action = ActionTable[dataType];
            var eAction = action as EditingAction;
            if (eAction != null)
            {
                if (!ReferenceEquals(eAction.Owner, targetPlugin))
                {
                    action = LateAction.FromOtherPlugin(eAction, targetPlugin);
                }
            }
            else
            {
                var nAction = action as NoahAction;
                if (nAction != null)
                {
                    action = LateAction.FromNoah(nAction, targetPlugin);
                }
            }

            return action;
        }

        /// <summary>
        /// The query window starts and ends at the id's own timestamp, which selects that single
        /// timestamp. The first returned measurement is converted to object form, and null comes
        /// back when nothing matches.
        /// </summary>
        public NoahAction GetAction(ActionId actionId)
        {
            var cmd = new GetActionListCommand
            {
                DataType = (short) actionId.DataType,
                ToTime = actionId.DateTime,
                FromTime = actionId.DateTime
            };
            Data.Noah.Ark.Execute(cmd);
            if (cmd.NoahMeasurementsReturned.Count > 0)
            {
                return Convert(cmd.NoahMeasurementsReturned[0]);
            }

            return null;
        }

        /// <summary>
        /// The edited action, if any and not excluded, comes first. In NOAH mode the stored actions
        /// follow in the order the command returns them. In standalone mode the loaded actions are
        /// merged in and the whole list is sorted newest first.
        /// </summary>
        public IAction[] GetActionList(DataType dataType, bool excludeEditingActions, IPlugin targetPlugin, bool includeAllTodaysActions, bool pairWithOtherEarInSession)
        {
            var actionList = new List<IAction>();
            OdsTrace.Instance.WriteVerbose("Is action being edited/loaded?");

            IAction editItemData = null;
            if (!excludeEditingActions && ActionTable.Contains(dataType))
            {
                editItemData = getAction(dataType, targetPlugin);
                actionList.Add(editItemData);
            }

            if (!RunningMode.Standalone)
            {
                //OTObase has no Noah support
                OdsTrace.Instance.WriteVerbose("Adding additional noah actions?");
                // Fetches every stored NOAH action of this data type, with no time bounds set on
                // the command.
                var cmd = new GetActionListCommand {DataType = (short) dataType};
                Data.Noah.Ark.Execute(cmd);
                var count = cmd.NoahMeasurementsReturned.Count;
                // Pairing adds at most one stored action, the one FindOppositeEarInSessions picks.
                // It does not skip the action being edited or apply the session cutoff.
                if (pairWithOtherEarInSession)
                {
                    var noahAction = FindOppositeEarInSessions(cmd.NoahMeasurementsReturned);
                    if (noahAction != null)
                    {
                        actionList.Add(new LateNoahBinaryAction(noahAction, targetPlugin));
                    }
                }
                else
                {
                    for (var i = 0; i < count; i++)
                    {
                        var noahAction = cmd.NoahMeasurementsReturned[i];
                        // Skips the stored copy of the action being edited, compared by ActionId,
                        // so it does not appear twice next to the editing item.
                        if (editItemData == null || noahAction.ActionData.ActionId != editItemData.ActionData.ActionId)
                        {
                            if (ShouldWeAddAction(noahAction, includeAllTodaysActions, dataType))
                            {
                                actionList.Add(new LateNoahBinaryAction(noahAction, targetPlugin));
                            }
                        }
                    }
                }
            }
            else
            {
                actionList = getActionList_notNoah(dataType, targetPlugin, actionList);
                actionList.Sort(new TimeStampSorter<IAction>());
            }

            return actionList.ToArray();
        }

        /// <summary>
        /// Keeps actions stamped no later than a cutoff. The cutoff is SessionDate itself, or the
        /// last millisecond of SessionDate's day when includeAllTodaysActions is set. Immittance
        /// data types get one extra second.
        /// </summary>
        private bool ShouldWeAddAction(NoahBinaryAction nba, bool includeAllTodaysActions, DataType dataType)
        {
            DateTime sessionEndDate;
            if (includeAllTodaysActions)
            {
                // This method should return all actions within the selected session or if explicitly asked for the full day
                var endOfDay = new DateTime(SessionDate.Year, SessionDate.Month, SessionDate.Day, 23, 59, 59);
                // For example, SessionDate 14:05:10 gives a cutoff of 23:59:59.999 on the same
                // day.
                sessionEndDate = endOfDay.AddMilliseconds(999);
            }
            else
            {
                sessionEndDate = SessionDate;
            }
            switch (dataType)
            {
                case DataType.ImmittanceLeft:
                case DataType.ImmittanceRight:
                    // With SessionDate 10:00:00 and no full-day flag, an immittance action at
                    // 10:00:01 passes because the limit is 10:00:01. Another data type at that
                    // time would fail.
                    return nba.ActionData.ActionId.DateTime <= sessionEndDate.AddSeconds(1);
                default:
                    return nba.ActionData.ActionId.DateTime <= sessionEndDate;
            }
        }

        /// <summary>
        /// First returns the first action within 10 000 ms of SessionDate, in either direction. For
        /// example, SessionDate 10:00:00 matches an action at 09:59:52, a difference of 8000 ms. If
        /// none is that close, it returns the first action dated on SessionDate's day or earlier,
        /// and null if there is none. Both passes follow collection order.
        /// </summary>
        private NoahBinaryAction FindOppositeEarInSessions(NoahBinaryActionCollection noahMeasurementsReturned)
        {
            const int tenSeconds = 10 * 1000;
            foreach (NoahBinaryAction noahAction in noahMeasurementsReturned)
            {
                var msDiff = noahAction.ActionData.ActionId.DateTime.Subtract(SessionDate).TotalMilliseconds;
                if (Math.Abs(msDiff) <= tenSeconds)
                {
                    return noahAction;
                }
            }
            // not found: just match it with a session on the same day or earlier
            foreach (NoahBinaryAction noahAction in noahMeasurementsReturned)
            {
                if (noahAction.ActionData.ActionId.DateTime.Date <= SessionDate.Date)
                {
                    return noahAction;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the incoming list, then appends each loaded standalone action of the requested
        /// data type whose ActionId is not already present. Each appended action is wrapped for
        /// targetPlugin through LateAction.FromNoah.
        /// </summary>
        private List<IAction> getActionList_notNoah(DataType dataType, IPlugin targetPlugin, IEnumerable<IAction> actionList)
        {
            var newActionList = new List<IAction>();
            newActionList.AddRange(actionList);

            if (_standaloneActions != null)
            {
                foreach (var standaloneAction in _standaloneActions)
                {
                    if (standaloneAction.ActionData.ActionId.DataType == dataType)
                    {
                        if (!ActionIsInList(standaloneAction, newActionList))
                        {
                            var noah = LateAction.FromNoah(standaloneAction, targetPlugin);
                            newActionList.Add(noah);
                        }
                    }
                }
            }
            return newActionList;
        }

        private static bool ActionIsInList(NoahAction standaloneAction, IEnumerable<IAction> actionList)
        {
            // Matches by comparing ActionIds with the == operator, so an edited action and its
            // loaded original count as the same entry.
            return actionList.Any(action => action.ActionData.ActionId == standaloneAction.ActionData.ActionId);
        }

        /// <summary>
        /// Returns the NOAH actions of the given action group together with the
        /// matching actions being edited.
        /// </summary>
        /// <param name="actionGroup"></param>
        /// <param name="targetPlugin"></param>
        /// <returns></returns>
        public IAction[] GetActionGroupList(DateTime actionGroup, IPlugin targetPlugin)
        {
            // Returns an empty array in standalone mode, because only the NOAH branch fills the
            // list.
            var actionList = new List<IAction>();
            if (!RunningMode.Standalone)
            {
                //OTObase has no Noah support
                OdsTrace.Instance.WriteVerbose("Adding additional noah group actions?");
                var cmd = new GetActionGroupListCommand {ActionGroup = actionGroup};
                // The query covers the group's whole calendar day, from midnight up to the next
                // midnight.
                cmd.FromDate = cmd.ActionGroup.Date;
                cmd.ToDate = cmd.FromDate.AddDays(1);
                Data.Noah.Ark.Execute(cmd);

                var count = cmd.NoahMeasurementsReturned.Count;
                for (var i = 0; i < count; i++)
                {
                    var noahAction = cmd.NoahMeasurementsReturned[i];
                    // Each stored action is checked against whatever action the table holds for
                    // the same data type, adapted for targetPlugin.
                    var editingAction = GetEditingActionData(noahAction.ActionData.ActionId.DataType, targetPlugin);

                    // The edited action is added once, and only if it belongs to the requested
                    // group. The Contains check stops the same instance being added again when
                    // several stored actions share its data type.
                    if (editingAction != null && editingAction.ActionData.ActionGroup == actionGroup &&
                        !actionList.Contains(editingAction))
                    {
                        actionList.Add(editingAction);
                    }
                    // A stored action is left out only when it has the same ActionId as the edited
                    // action for its data type.
                    if (editingAction == null || noahAction.ActionData.ActionId != editingAction.ActionData.ActionId)
                    {
                        actionList.Add(new LateNoahBinaryAction(noahAction, targetPlugin));
                    }
                }
            }
            return actionList.ToArray();
        }

        /// <summary>
        /// Same adaptation as getAction, except that it returns null when the table has no entry
        /// for the data type.
        /// </summary>
        private IAction GetEditingActionData(DataType dataType, IPlugin targetPlugin)
        {
            IAction editItemData = null;
            if (ActionTable.Contains(dataType))
            {
                editItemData = ActionTable[dataType];
                var actionEditing = editItemData as EditingAction;

                if (actionEditing != null)
                {
                    if (!ReferenceEquals(actionEditing.Owner, targetPlugin))
                    {
                        editItemData = LateAction.FromOtherPlugin(actionEditing, targetPlugin);
                    }
                }
                else
                {
                    var actionEditingNoah = editItemData as NoahAction;
                    if (actionEditingNoah != null)
                    {
                        editItemData = LateAction.FromNoah(actionEditingNoah, targetPlugin);
                    }
                }
            }
            return editItemData;
        }

        /// <summary>
        /// Only editing actions are exported, each converted by its owning plugin's ToNoah. Entries
        /// of other types, and conversions that return null, are left out.
        /// </summary>
        public NoahAction[] GetActionsForExport(PersistType persistType)
        {
            var exportedActions = new List<NoahAction>();

            // export from ActionTable
            foreach (IAction action in ActionTable)
            {
                var editingAction = action as EditingAction;
                if (editingAction != null)
                {
                    OdsTrace.Instance.WriteVerbose("GetActionsForExport: dt=" + editingAction.ActionData.ActionId.DataType);
                    var noahAction = editingAction.Owner.ToNoah(editingAction);
                    if (noahAction != null)
                        exportedActions.Add(noahAction);
                }
            }

            return exportedActions.ToArray();
        }

        public void PrepareForSaving(PersistType persistType)
        {
            // Only NOAH persistence involves the plugins. Each owner prepares its own editing
            // action, and no other entry or persist type is touched.
            foreach (IAction action in ActionTable)
            {
                var editingAction = action as EditingAction;
                if (editingAction != null && persistType == PersistType.Noah)
                    editingAction.Owner.PrepareForSaving(action);
            }
        }

        /// <summary>
        /// Returns a new array holding every table entry, whatever its type, so callers can iterate
        /// it while the table changes.
        /// </summary>
        public IAction[] GetNativeActionsForExport()
        {
            var exportedActions = new List<IAction>();

            foreach (IAction editingAction in ActionTable)
            {
                exportedActions.Add(editingAction);
            }

            return exportedActions.ToArray();
        }

        /// <summary>
        /// Validation of all actions finishes before anything is stored. Then each action is
        /// wrapped as an EditingAction owned by owner and stored under its data type, and
        /// SessionDate is reset to the current time.
        /// </summary>
        public void BeginEditing(IAction[] actions, IPlugin owner, bool inhibitUndo)
        {
            if (actions == null)
            {
                throw new ArgumentNullException("actions");
            }
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            VerifyActionCanBeEdited(actions);

            // Select is deferred: the wrappers are created while the sequence is enumerated, and
            // it is enumerated again at the event below.
            var editingActions = actions.Select(x => new EditingAction(x, owner, inhibitUndo));
            ChangeActionTable(editingActions);
            SessionDate = DateTime.Now;

            OnBackupRequest();
            OnMeasurementDataChanged(editingActions.Cast<IAction>().ToArray());
        }

        /// <summary>
        /// Throws on the first action that fails a check, and the exception type and message depend
        /// on which check failed. Because BeginEditing calls this before any change, a failure
        /// leaves the table untouched.
        /// </summary>
        public void VerifyActionCanBeEdited(IAction[] actions)
        {
            foreach (var action in actions)
            {
                switch (GetVerificationStatus(action.ActionData))
                {
                    case ActionVerificationStatus.OK:
                        break;
                    case ActionVerificationStatus.NullPointer:
                        throw new ArgumentNullException("actionData");
                    case ActionVerificationStatus.ReadOnly:
                        throw new NotSupportedException(StringResource.WriteProtected);
                    case ActionVerificationStatus.NonJalvetro:
                        throw new NotSupportedException(StringResource.OnlyOwn);
                    case ActionVerificationStatus.NotInSession:
                        throw new NotSupportedException(StringResource.OnlyToday);
                    case ActionVerificationStatus.Editing:
                        throw new NotSupportedException(StringResource.AlreadyEditing);
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure decides the status: null data,
        /// write protection, manufacturer, date, then whether the data type is already being
        /// edited.
        /// </summary>
        public ActionVerificationStatus GetVerificationStatus(ActionData actionData)
        {
            if (actionData == null)
            {
                return ActionVerificationStatus.NullPointer;
            }
            if (actionData.WriteProtected)
            {
                return ActionVerificationStatus.ReadOnly;
            }
            // Integer division removes the last two digits of the module id. For example, 9612 /
            // 100 = 96 passes, while 9512 gives 95 and is reported as NonJalvetro.
            if (actionData.ModuleId / 100 != JalvetroManufacturerId)
            {
                return ActionVerificationStatus.NonJalvetro;
            }
            // Only actions dated on the local machine's current day are editable. The time of day
            // is ignored.
            if (actionData.ActionId.DateTime.Date != DateTime.Today)
            {
                return ActionVerificationStatus.NotInSession;
            }
            // An action is refused while the table already holds an editing action for its data
            // type, which stops two edits of the same type at once.
            if (ActionTable[actionData.ActionId.DataType] is EditingAction)
            {
                return ActionVerificationStatus.Editing;
            }
            return ActionVerificationStatus.OK;
        }

        /// <summary>
        /// Returns true only when every listed data type has an editing action in the table. An
        /// empty array also returns true, because All holds vacuously.
        /// </summary>
        public bool IsEditing(IPlugin owner, DataType[] dataTypes)
        {
            var ea = dataTypes.Select(dt => ActionTable[dt] as EditingAction).ToList();
            return ea.All(action => action != null);
        }

        public NoahInformation RegisterWithNoah(Launcher launcher, int moduleId, 
                                                bool connectNOAH4Standalone, bool connectOTObaseStandalone)
        {

            // Registers with the fixed manufacturer id, the module id narrowed to short, and the
            // standalone connection flags.
            var registerCommand = new RegisterCommand
                {
                    ManufacturerId = JalvetroManufacturerId,
                    ModuleId = (short)moduleId,
                    Launcher = launcher,
                    ConnectNOAH4Standalone = connectNOAH4Standalone,
                    ConnectOTObaseStandalone = connectOTObaseStandalone
                };

            Data.Noah.Ark.Execute(registerCommand);

            var booId = registerCommand.ActionReturned;
            // The action returned by registration, if any, supplies the session time. Without one,
            // the session starts at the current time.
            SessionDate = booId == null ? DateTime.Now : booId.ActionData.ActionId.DateTime;

            return registerCommand.NoahInformation;
        }

        public int GetCulture()
        {
            var getCultureCmd = new GetLcidCommand();
            Data.Noah.Ark.Execute(getCultureCmd);
            return getCultureCmd.NoahLCID;
        }

        /// <summary>
        /// Passes the shared NOAH 4 connector to Ark, the same instance whose events the
        /// constructor subscribed to.
        /// </summary>
        public void ImcServerReady()
        {
            var cmd = new ImcServerReady
            {
                ImcConnector = Noah4ImcConnector
            };
            Data.Noah.Ark.Execute(cmd);
        }
        #endregion

        #region IRunningMode

        /// <summary>
        /// Must be assigned before GetActionList, GetActionGroupList or Actors is used, because
        /// each of them reads its Standalone flag.
        /// </summary>
        public IRunningMode RunningMode { get; set; }

        #endregion = IRunningMode
        #endregion

        #region Static Methods
        /// <summary>
        /// Static counterpart of getAction without the owner test. Editing actions are wrapped even
        /// when targetPlugin owns them, and any type other than these two throws ArgumentException.
        /// </summary>
        public static IPublishedAction GetLateAction(IAction action, IPlugin targetPlugin)
        {
            var noahAction = action as NoahAction;
            if (noahAction != null)
            {
                return LateAction.FromNoah(noahAction, targetPlugin);
            }
            else
            {
                var ea = action as EditingAction;
                if (ea != null)
                {
                    return LateAction.FromOtherPlugin(ea, targetPlugin);
                }
                else
                {
                    throw new ArgumentException("Must be noahaction or editingaction", "action");
                }
            }
        }

        /// <summary>
        /// Wraps the action in a new PublishedAction.
        /// </summary>
        public static IPublishedAction GetPublishedAction(IActionWithOwner action)
        {
            return new PublishedAction(action);
        }

        #region Noah Conversion

        /// <summary>
        /// Convert a NoahBinaryAction to a NoahAction object
        /// </summary>
        /// <param name="nba">NoahBinaryAction to convert</param>
        /// <returns>The converted NoahAction object</returns>
        public static NoahAction Convert(NoahBinaryAction nba)
        {
            // Each binary part that is present is turned into objects by ActionSerializer using
            // the action's metadata. A null part stays null in the result.
            object publicData = null;
            object privateData = null;

            // Convert the binary content to .NET objects.
            try
            {
                if (nba.PublicData != null)
                {
                    publicData = ActionSerializer.ActionSerializer.Bin2Object(nba.ActionData, NoahDataPart.Public, nba.PublicData);
                }
            }
            catch (EndOfStreamException)
            {
                string debugFileName = SaveDebugFile(nba);
                throw new ArgumentException(DataFormatString("Unable to read data. Size of public data is too small.", nba.ActionData, nba.PublicData.Length, debugFileName));
            }
            catch
            {
                // For any other failure on the public part, the raw public bytes, private bytes
                // and serialized header are written under the common application data folder.
                // Errors while doing so are only logged, and the debug dump and ArgumentException
                // follow regardless.
                try
                {
                    string path = Path.Combine(InstalledInfo.CommonApplicationData, "Jaltatec");
                    OdsTrace.Instance.WriteInfo("Saving NOAH data in: " + path + "NoahData*.bin");

                    if (nba.PublicData != null)
                        File.WriteAllBytes(path + "\\NoahDataPublic.bin", nba.PublicData);

                    if (nba.PrivateData != null)
                        File.WriteAllBytes(path + "\\NoahDataPrivate.bin", nba.PrivateData);

                    var headerFile = path + "\\NoahDataHeader.bin";
                    // The header file is deleted before File.Create writes a new one.
                    if (File.Exists(headerFile))
                        File.Delete(headerFile);

                    var bf = new BinarySerializer();
                    var saveStream = File.Create(headerFile);
                    bf.Serialize(saveStream, nba.ActionData);
                    saveStream.Close();
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteError("Exception saving NOAH data to bin files: " + e.Message);
                }
                string debugFileName = SaveDebugFile(nba);
                throw new ArgumentException(DataFormatString("Unable to read public data.", nba.ActionData, nba.PublicData.Length, debugFileName));
            }
            // The private part is handled like the public part, but a failure only writes the temp
            // debug dump and does not write the three raw files.
            try
            {
                if (nba.PrivateData != null)
                {
                    privateData = ActionSerializer.ActionSerializer.Bin2Object(nba.ActionData, NoahDataPart.Private, nba.PrivateData);
                }
            }
            catch (EndOfStreamException)
            {
                string debugFileName = SaveDebugFile(nba);
                throw new ArgumentException(DataFormatString("Unable to read data. Size of private data is too small.", nba.ActionData, nba.PrivateData.Length, debugFileName));
            }
            catch
            {
                string debugFileName = SaveDebugFile(nba);
                throw new ArgumentException(DataFormatString("Unable to read private data.",nba.ActionData, nba.PrivateData.Length, debugFileName));
            }
            // Convert to NoahAction.
            return new NoahAction(nba.ActionData, publicData, privateData);
        }

        /// <summary>
        /// Writes the whole binary action to a new temp file in the Serialize format, so
        /// Deserialize can read it back later. Returns the file's path.
        /// </summary>
        private static string SaveDebugFile(NoahBinaryAction nba)
        {
            string debugFileName = Path.GetTempFileName();
            using (var stream = new FileStream(debugFileName, FileMode.Create, FileAccess.Write))
            {
                Serialize(stream, nba);
            }
            return debugFileName;
        }

        /// <summary>
        /// Builds a multi-line message from the reason, the stream length, the main metadata fields
        /// and the debug file path.
        /// </summary>
        private static string DataFormatString(string message, ActionData actionData, int streamLength, string debugFileName)
        {
            return message + Environment.NewLine +
              "Stream length: " + streamLength + Environment.NewLine +
              "ModuleId: " + actionData.ModuleId + Environment.NewLine +
              "Format: " + actionData.Format + Environment.NewLine +
              "FormatEx: " + actionData.FormatExt + Environment.NewLine +
              "Description: " + actionData.Description + Environment.NewLine +
              "ActionGroup: " + actionData.ActionGroup + Environment.NewLine +
              "DeviceType: " + actionData.DeviceType + Environment.NewLine +
              "DateTime (session): " + actionData.ActionId.DateTime + Environment.NewLine + Environment.NewLine +
              "Debugging information for futher investigation is saved in the file : " + debugFileName;
        }

        /// <summary>
        /// NOAH data serialization; from NoahAction to byte[]
        /// </summary>
        /// <param name="na">NoahAction to convert</param>
        /// <returns>The resulting NoahBinaryAction</returns>
        public static NoahBinaryAction Convert(NoahAction na)
        {
            // Serialize public data part, if not null.
            byte[] publicData = null;
            // The reverse of the other Convert: each non-null object part is turned into bytes by
            // ActionSerializer, and a null part stays null.
            if (na.PublicData != null)
            {
                publicData = ActionSerializer.ActionSerializer.Object2Bin(na.PublicData);
            }

            // Serialize private data part, if not null.
            byte[] privateData = null;
            if (na.PrivateData != null)
            {
                privateData = ActionSerializer.ActionSerializer.Object2Bin(na.PrivateData);
            }

            return new NoahBinaryAction(na.ActionData, publicData, privateData);
        }

        /// <summary>
        /// Writes the format that Deserialize reads: the serialized metadata header, then a 4-byte
        /// length and the public bytes, then a 4-byte length and the private bytes. A null part is
        /// written as length 0 with no bytes. For example, 3 public bytes and no private data give
        /// header, 3, three bytes, 0.
        /// </summary>
        private static void Serialize(Stream stream, NoahBinaryAction nba)
        {
            var md = new SerializableActionData(nba.ActionData);
            var bf = new BinarySerializer();
            bf.Serialize(stream, md, typeof(SerializableActionData));

            int pbLength = nba.PublicData != null ? nba.PublicData.Length : 0;
            // BitConverter writes the length in the machine's byte order, so the file is read back
            // the same way on a machine with the same order.
            stream.Write(BitConverter.GetBytes(pbLength), 0, 4);
            if (nba.PublicData != null)
            {
                stream.Write(nba.PublicData, 0, pbLength);
            }

            pbLength = nba.PrivateData != null ? nba.PrivateData.Length : 0;
            stream.Write(BitConverter.GetBytes(pbLength), 0, 4);
            if (nba.PrivateData != null)
            {
                stream.Write(nba.PrivateData, 0, pbLength);
            }
        }

        /// <summary>
        /// Reads the header, then the two length-prefixed parts, in the order Serialize wrote them.
        /// A length of 0 leaves the part null, so an empty array written earlier comes back as
        /// null.
        /// </summary>
        public static NoahBinaryAction Deserialize(Stream stream)
        {
            var nba = new NoahBinaryAction(((SerializableActionData)(new BinarySerializer().Deserialize(stream, typeof(SerializableActionData)))).ActionData(), null, null);
            var intBuffer = BitConverter.GetBytes(0);

            stream.Read(intBuffer, 0, intBuffer.Length);
            var lengthOfPublicBlock = BitConverter.ToInt32(intBuffer, 0);
            if (lengthOfPublicBlock > 0)
            {
                var publicBlock = new byte[lengthOfPublicBlock];
                stream.Read(publicBlock, 0, lengthOfPublicBlock);
                nba.PublicData = publicBlock;
            }

            // The same variable now holds the private block's length.
            stream.Read(intBuffer, 0, intBuffer.Length);
            lengthOfPublicBlock = BitConverter.ToInt32(intBuffer, 0);
            if (lengthOfPublicBlock > 0)
            {
                var privateBlock = new byte[lengthOfPublicBlock];
                stream.Read(privateBlock, 0, lengthOfPublicBlock);
                nba.PrivateData = privateBlock;
            }
            return nba;
        }

        /// <summary>
        /// Sorts newest first: the usual DateTime comparison is negated. Any pair with a null side
        /// compares as equal.
        /// </summary>
        private class TimeStampSorter<T> : IComparer<T> where T : IAction
        {
            int IComparer<T>.Compare(T actionX, T actionY)
            {
                if (actionX != null && actionY != null)
                {
                    return -DateTime.Compare(actionX.ActionData.ActionId.DateTime, actionY.ActionData.ActionId.DateTime);
                }
                return 0;
            }
        }

        /// <summary>
        /// We need a serialized version of the action data.
        /// So make a class of all from the actionData you need...
        /// We don't want a agregated object because we already have the nba dr
        /// </summary>
        public class SerializableActionData
        {
            /// <summary>
            /// Parameterless constructor alongside the internal copy constructor, leaving every
            /// property at its default.
            /// </summary>
            public SerializableActionData()
            {
            }

            /// <summary>
            /// Copies the nine metadata fields that the debug format keeps. Other ActionData
            /// content is not carried.
            /// </summary>
            internal SerializableActionData(ActionData ad)
            {
                ActionIdDataType = ad.ActionId.DataType;
                ActionIdTimestamp = ad.ActionId.DateTime;
                ActionGroup = ad.ActionGroup;
                Format = ad.Format;
                FormatExt = ad.FormatExt;
                ModuleId = ad.ModuleId;
                DeviceType = ad.DeviceType;
                LastModifiedDate = ad.LastModifiedDate;
                Description = ad.Description;
            }

            /// <summary>
            /// Rebuilds ActionData from the stored fields and passes null for the final constructor
            /// argument, so a round trip restores only what was copied.
            /// </summary>
            internal ActionData ActionData()
            {
                var actionId = new ActionId(ActionIdDataType, ActionIdTimestamp);
                return new ActionData(actionId, ActionGroup, Format, FormatExt, ModuleId, DeviceType, LastModifiedDate, Description, null);
            }

            /// <summary>
            /// Type of action that this action book transports.
            /// </summary>
            public DataType ActionIdDataType { get; set; }

            /// <summary>
            /// Timestamp for the action that this action book transports.
            /// </summary>
            public DateTime ActionIdTimestamp { get; set; }

            /// <summary>
            /// ActionGroup of the action that this action book transports.
            /// </summary>
            public DateTime ActionGroup { get; set; }

            /// <summary>
            /// Format version of the transporting action.
            /// </summary>
            public short Format { get; set; }

            /// <summary>
            /// Extra format verson indentifier of the action 
            /// that this action book transports.
            /// </summary>
            public short FormatExt { get; set; }

            /// <summary>
            /// Unique ModuleId (per vendor) of the application that generated the 
            /// action that this action book transports.
            /// </summary>
            public int ModuleId { get; set; }

            /// <summary>
            /// OTI131/OTI340/... [Noah3DeviceType]
            /// </summary>
            public short DeviceType { get; set; }

            /// <summary>
            /// The last modified date of the transporting action.
            /// </summary>
            public DateTime LastModifiedDate { get; set; }

            /// <summary>
            /// Describing text for action that this action book transports.
            /// </summary>
            [NorsaVel.BinarySerializer.ConstantString(64, System.Runtime.InteropServices.CharSet.Unicode)]
            public string Description { get; set; }
        }

        /// <summary>
        /// Save all actions to NOAH.
        /// </summary>
        /// <param name="noahActions"></param>
        /// <param name="fastDataViews"></param>
        /// <returns></returns>
        public static bool SaveToNoah(NoahAction[] noahActions, List<byte[]> fastDataViews)
        {
            // Tracks the actions already handled during this call, so an action that several
            // others reference is saved only once.
            var savedActions = new Collection<NoahAction>();

            var actionsSaved = true;

            for (int i = 0; i < noahActions.Length; i++)
            {
                var noahAction = noahActions[i];
                // When fastDataViews is not empty, it is indexed in step with noahActions and must
                // have an entry for each action. When it is empty, every action is saved without
                // one.
                byte[] fastDataView = fastDataViews.Any() ? fastDataViews[i] : null;
                actionsSaved = actionsSaved && SaveAction(noahAction, savedActions, noahActions, fastDataView);
            }
            return actionsSaved;
        }

        /// <summary>
        /// Recursively saves the actions that na references before na itself, so they are stored in
        /// NOAH first. Returns false when na's public blob is too large to save.
        /// </summary>
        private static bool SaveAction(NoahAction na, Collection<NoahAction> savedActions, IEnumerable<NoahAction> noahActions, byte[] fastDataView)
        {
            if (savedActions.Contains(na))
                return true; // no need to save it multiple times...
            if (na.ActionData.ReferencedActions != null)
            {
                foreach (var ad in na.ActionData.ReferencedActions)
                {
                    // Referenced actions are found by reference identity of their ActionData
                    // within the same batch. References to actions outside the batch are skipped.
                    var referencedAction = FindNoahAction(ad, noahActions);
                    if (referencedAction != null)
                        SaveAction(referencedAction, savedActions, noahActions, fastDataView);
                }
            }

            OdsTrace.Instance.WriteVerbose("SaveToNoah: dt=" + na.ActionData.ActionId.DataType);
            var noahBinaryAction = Convert(na);
            var noahBlobSize = NOAHVersionInfo.NOAHVersion.GetPublicBlobSize();
            var isDataSupported = false;
            // The public blob must fit the limit of the connected NOAH version. For example, with
            // a limit of 1000 bytes, a 1200-byte blob is not saved, a warning is shown, and the
            // method returns false.
            if (noahBinaryAction.PublicData == null || noahBinaryAction.PublicData.Length <= noahBlobSize)
            {
                // The metadata is replaced with the result of WithoutInstance before the save
                // command runs.
                noahBinaryAction.ActionData = noahBinaryAction.ActionData.WithoutInstance();
                Data.Noah.Ark.Execute(new SaveToNoahCommand(noahBinaryAction, ZalriVioAlias, fastDataView));
                isDataSupported = true;
            }
            else
            {
                OdsTrace.Instance.WriteWarning(string.Format("BLOB cannot fit in NOAH! Public BLOB size is {0} bytes, Max NOAH BLOB size is {1} bytes",
                    noahBinaryAction.PublicData.Length, noahBlobSize));
                WarnAboutDataSize(na.ActionData.ActionId.DataType, noahBinaryAction.PublicData.Length, noahBlobSize);
            }
            // An action is recorded as handled even when it was too large, so it is not tried
            // again in the same batch.
            savedActions.Add(na);
            return isDataSupported;
        }

        /// <summary>
        /// Shows a warning dialog with an OK button that names the measurement type and both sizes.
        /// </summary>
        private static void WarnAboutDataSize(DataType dataType, int actualBlobSize, int maxBlobSize)
        {
            var measurementTypeString = LookupMeasurementTypeString(dataType);

            BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(
                string.Format(StringResource.BlobSizeWarning, measurementTypeString, actualBlobSize, maxBlobSize),
                MessageBoxButtons.OK);
        }

        /// <summary>
        /// Maps the listed data types to their display strings. Any other type falls back to the
        /// unknown-type text.
        /// </summary>
        private static string LookupMeasurementTypeString(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Ami:
                    return StringResource.DataTypeAudiogram;
                case DataType.RemLeft:
                    return StringResource.DataTypeRemLeft;
                case DataType.RemRight:
                    return StringResource.DataTypeRemRight;
                case DataType.OtherMeasurementLeft:
                    return StringResource.DataTypeOtherMeasurementLeft;
                case DataType.OtherMeasurementRight:
                    return StringResource.DataTypeOtherMeasurementRight;
                case DataType.ImmittanceLeft:
                    return StringResource.DataTypeImmittanceLeft;
                case DataType.ImmittanceRight:
                    return StringResource.DataTypeImmittanceRight;
                default:
                    return StringResource.DataTypeUnknown;
            }
        }


        private static NoahAction FindNoahAction(ActionData actionData, IEnumerable<NoahAction> noahActions)
        {
            foreach (var na in noahActions)
            {
                // Matches on the same ActionData instance, not on equal values.
                if (ReferenceEquals(na.ActionData, actionData))
                    return na;
            }
            return null;
        }
        #endregion

        #endregion

        #region Noah stand-alone methods

        /// <summary>
        /// Called from a standalone application to set the action list.
        /// </summary>
        public void SetActionsLoaded(NoahAction[] noahActionList)
        {
            // Stores the list that getActionList_notNoah merges into standalone action lists.
            SetStandaloneActions(noahActionList);
        }

        /// <summary>
        /// Called from a standalone application to get all actions back (all edit is...)
        /// </summary>
        public NoahAction[] GetActionsLoaded()
        {
            // Returns the stored array itself, or null if none was set.
            return (_standaloneActions);
        }

        #endregion

        #region Save/Load actors
        /// <summary>
        /// Lazily loaded: standalone mode reads actors from persistence, and NOAH mode asks for the
        /// current user's actors. The flag is cleared when the selected client or base path
        /// changes.
        /// </summary>
        public Actors Actors
        {
            get
            {
                if (!_isActorsLoaded)
                {
                    if (RunningMode.Standalone)
                    {
                        LoadActors();
                    }
                    else
                    {
                        var cmd = new Data.Noah.CurrentUserClientCommand();
                        Data.Noah.Ark.Execute(cmd);
                        _actors = cmd.ReturnedActors;
                    }
                    _isActorsLoaded = true;
                }
                return _actors;
            }
            set
            {
                // Setting actors marks them as loaded, so the getter returns this value and does
                // not fetch actors again.
                _actors = value;
                _isActorsLoaded = true;
            }
        }

        /// <summary>
        /// Tries once more after a 150 ms pause. A second failure propagates to the caller.
        /// </summary>
        public void LoadActors()
        {
            // To avoid nondeterministic exceptions when two plugins are requesting Actors at startup.
            try
            {
                _actors = ActorPersistence.Load();
            }
            catch
            {
                Thread.Sleep(150);
                _actors = ActorPersistence.Load();
            }
        }

        /// <summary>
        /// Saves with the same single retry after 150 ms as LoadActors. A second failure
        /// propagates.
        /// </summary>
        public void SaveActors()
        {
            try
            {
                ActorPersistence.Save(_actors);
            }
            catch
            {
                Thread.Sleep(150);
                ActorPersistence.Save(_actors);
            }
        }

        private Actors _actors;
        private NoahAction[] _standaloneActions;

        private bool _isActorsLoaded;

        private ActorPersistence _actorPersistence;

        /// <summary>
        /// Created on first use and reused for every later load and save.
        /// </summary>
        private ActorPersistence ActorPersistence
        {
            get { return _actorPersistence ?? (_actorPersistence = new ActorPersistence()); }
        }
        #endregion

    }
}
