/*
 * Holds the single NOAH 4 connection state, which is the module API, the callback handler and the
 * kind of the last accepted callback. It also translates between NOAH actions and this program's
 * ActionData and NoahBinaryAction. CreateInstance must run before Instance, which throws
 * otherwise. Callback requests from NOAH are forwarded through NoahNotificationEvent and, if no
 * handler cancels them, recorded in lastCallBack; a later disconnect notification uses that record
 * to choose between reconnecting, closing and a plain disconnect. The static members map NOAH
 * actions to ActionIds, give actions with whole-second creation times a unique millisecond offset,
 * and remember the IDs of actions saved to NOAH so they can be found again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.NoahBase;
using Himsa.Noah.Modules;

namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// Class used to support NOAH 4
    /// Keeps track of received callback functions (to determine how to reconnect)
    /// </summary>
    internal class Noah4Support
    {
        /// <summary>
        /// Value of the upper 16 bits of a NOAH module ID. ActionDataFromNoahAction strips those
        /// bits when they equal this value, and re-registration uses it as the manufacturer ID.
        /// </summary>
        private const short ManufacturerCode = 96;

        /// <summary>
        /// Changed only when a callback is not cancelled, and read when NOAH later reports a module
        /// disconnect. Until then it holds the enum's default value.
        /// </summary>
        private LastCallBack lastCallBack;

        /// <summary>
        /// The callback handler used
        /// </summary>
        private readonly CallBackHandler callbackHandler;
        private bool isConnected;

        internal Dictionary<short, short> SupportedFormats;

        /// <summary>
        /// Construct the object and attach up the callback handler
        /// </summary>
        private Noah4Support()
        {
            this.callbackHandler = new CallBackHandler();
            // Callbacks arriving from NOAH reach this object only through this subscription.
            this.callbackHandler.NoahNotificationEvent += this.callbackHandler_NoahNotification;
        }

        /// <summary>
        /// Outside handlers see the callback first and can cancel it; only an uncancelled callback
        /// updates lastCallBack. CallBackHandler returns !Cancel to NOAH, so the same flag also
        /// decides NOAH's answer.
        /// </summary>
        private void callbackHandler_NoahNotification(object sender, NoahNotificationEventArgs e)
        {
            if (this.NoahNotificationEvent != null)
            {
                this.NoahNotificationEvent(sender, e);
            }

            if (!e.Cancel)
            {
                switch (e.Notification)
                {
                    case NoahNotification.PatientSwitchRequest:
                        OdsTrace.Instance.WriteVerbose("Received NoahNotification.PatientSwitchRequest");
                        lastCallBack = LastCallBack.SwitchPatient;
                        break;
                    case NoahNotification.DisconnectRequest:
                        OdsTrace.Instance.WriteVerbose("Received NoahNotification.DisconnectRequest");
                        lastCallBack = LastCallBack.Close;
                        break;
                    // Any other notification resets lastCallBack to None, so a following
                    // disconnect is reported as plain Disconnected.
                    default:
                        OdsTrace.Instance.WriteVerbose(string.Format("Default Received NoahNotification.{0}", e.Notification));
                        lastCallBack = LastCallBack.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Raises NoahNotificationEvent with this object as sender and false as the first argument,
        /// whereas callbacks pass true.
        /// </summary>
        internal void Notify(NoahNotification notification)
        {
            if (this.NoahNotificationEvent != null)
            {
                this.NoahNotificationEvent(this, new NoahNotificationEventArgs(false, notification));
            }
        }

        internal CallBackHandler CallbackHandler
        {
            get { return this.callbackHandler; }
        }

        internal bool IsConnected
        {
            get { return this.isConnected; }
            // Setting false drops the cached module API, so the next read of ModuleAPI creates a
            // new one.
            set
            {
                this.isConnected = value;
                if (!value) //RELEASE moduleApi at disconnect to avoid surveillance execption
                    this.moduleAPI = null;
            }
        }

        internal NoahInformation CacheInformation { get; set; }

        /// <summary>
        /// The shared instance, which only CreateInstance creates; Instance never creates it.
        /// </summary>
        private static Noah4Support instance;
        /// <summary>
        /// CreateInstance
        /// </summary>
        internal static void CreateInstance()
        {
            // Repeated calls keep the first instance.
            if (instance == null)
                instance = new Noah4Support();
        }
        /// <summary>
        /// instance
        /// </summary>
        internal static Noah4Support Instance
        {
            get
            {
                // Throws a plain Exception when CreateInstance has not run.
                if (instance == null)
                    throw new Exception( "NOAH4 not present" );
                return instance;
            }
        }

        internal event EventHandler<NoahNotificationEventArgs> NoahNotificationEvent;
        private Himsa.Noah.Modules.ModuleAPI moduleAPI;

        /// <summary>
        /// Handles module notifications from NOAH's event publisher. A patient update becomes
        /// PatientChanged, and a disconnect or disconnect request is resolved through lastCallBack.
        /// Other notification types and arguments that are not NotifyEventArgs are ignored.
        /// </summary>
        internal void EventPublisher_Notify(object sender, EventArgs e)
        {
            if (e is Himsa.Noah.Modules.NotifyEventArgs)
            {
                switch (((Himsa.Noah.Modules.NotifyEventArgs)e).Notification)
                {
                    case Himsa.Noah.Modules.NotificationType.PatientUpdated:
                        OdsTrace.Instance.WriteVerbose("Received NotificationType.PatientUpdated");
                        this.Notify(NoahNotification.PatientChanged);
                        break;

                    case Himsa.Noah.Modules.NotificationType.ModuleDisconnect:
                    case Himsa.Noah.Modules.NotificationType.ModuleDisconnectRequest:
                        switch (this.lastCallBack)
                        {
                            // After an accepted patient switch, the module unregisters and
                            // registers again with the newly selected patient before
                            // ReconnectCompleted is raised, so handlers already see the new
                            // registration.
                            case LastCallBack.SwitchPatient:
                                OdsTrace.Instance.WriteVerbose("Received NotificationType.ModuleDisconnect (LastCallBack.SwitchPatient)");
                                DisconnectAndReconnect();
                                this.Notify(NoahNotification.ReconnectCompleted);
                                break;
                            case LastCallBack.Close:
                                OdsTrace.Instance.WriteVerbose("Received NotificationType.ModuleDisconnect (LastCallBack.Close)");
                                this.Notify(NoahNotification.Closed);
                                break;
                            default:
                                OdsTrace.Instance.WriteVerbose(string.Format("Received NotificationType.ModuleDisconnect - default handling (LastCallBack.{0})", this.lastCallBack));
                                this.Notify(NoahNotification.Disconnected);
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Re-registration requires CacheInformation and its ModuleId to be set, because the module
        /// ID is read from there.
        /// </summary>
        private void DisconnectAndReconnect()
        {
            new UnregisterCommand().Execute();

            RegisterCommand registerCommand = new RegisterCommand();
            registerCommand.ManufacturerId = ManufacturerCode;
            registerCommand.ModuleId = this.CacheInformation.ModuleId.Value;
            registerCommand.Launcher = Launcher.Demon; 
            registerCommand.UseSelectedPatient = true;

            ((ICommand)registerCommand).Execute();
        }

        /// <summary>
        /// The module API is created lazily under a lock on this object. A ProcessExit handler is
        /// attached each time a new API is created, for example after IsConnected has been set to
        /// false and the API is read again.
        /// </summary>
        internal Himsa.Noah.Modules.ModuleAPI ModuleAPI
        {
            get
            {
                lock ( this )
                {
                    if ( this.moduleAPI == null )
                    {
                        this.moduleAPI = new Himsa.Noah.Modules.ModuleAPI();
                        AppDomain.CurrentDomain.ProcessExit += new EventHandler( this.CurrentDomain_ProcessExit );
                    }
                }
                return this.moduleAPI;
            }
        }

        /// <summary>
        /// Disposes whichever module API is current when the process exits, then clears the field.
        /// </summary>
        private void CurrentDomain_ProcessExit( object sender, EventArgs e )
        {
            if ( this.moduleAPI != null )
            {
                this.moduleAPI.Dispose();
            }
            this.moduleAPI = null;
        }

        /// <summary>
        /// Maps NOAH action IDs to the millisecond-adjusted creation times assigned by
        /// CreateUniqueActionPseudoCreateTime; entries are never removed.
        /// </summary>
        private static readonly Dictionary<int, DateTime> _pseudoCreateTimes = new Dictionary<int, DateTime>();
        /// <summary>
        /// Maps the ActionId an action had when passed to AddToNoah to the ActionId carrying the
        /// creation date NOAH assigned.
        /// </summary>
        private static readonly Dictionary<ActionId, ActionId> savedIds = new Dictionary<ActionId, ActionId>();
        /// <summary>
        /// Cache that lasts for one conversion and is cleared at the start of each FromNoah.
        /// Referenced actions met again during that conversion reuse their ActionData instead of
        /// being rebuilt.
        /// </summary>
        private static readonly List<ActionData> cachedActionData = new List<ActionData>();

        /// <summary>
        /// A stored pseudo time is returned first. Otherwise, a creation time with zero
        /// milliseconds gets a new unique pseudo time, and any other time is used as it is.
        /// Example: an action created at 10:00:00.000 when two pseudo times already exist gets
        /// 10:00:00.003.
        /// </summary>
        internal static DateTime GetPseudoCreateTime(Himsa.Noah.Modules.Action action)
        {
            if (_pseudoCreateTimes.ContainsKey(action.Id))
            {
                return _pseudoCreateTimes[action.Id];
            }

            if (action.CreateDate.Millisecond == 0)
            {
                return CreateUniqueActionPseudoCreateTime(action);
            }
            return action.CreateDate;
        }

        /// <summary>
        /// Find an Action given the action id:
        /// Iterate over all sessions ony by one, but fail fast on the session level.
        /// </summary>
        /// <param name="actionId">ID to look for</param>
        /// <returns>Found Action or null</returns>
        internal static Himsa.Noah.Modules.Action FindActionNoah(ActionId actionId)
        {
            // Returns null when no patient is selected. Sessions are searched in order, and the
            // first match wins.
            Patient patient = Noah4Support.Instance.ModuleAPI.CurrentPatient;
            if (patient != null)
            {
                foreach (Session session in patient.Sessions)
                {
                    Himsa.Noah.Modules.Action action = FindAction(actionId, session);
                    if (action != null)
                    {
                        return action;
                    }
                }
            }
            return null;
        }

        internal static void SetModuleAlias(Int32 moduleAlias)
        {
            Noah4Support.Instance.ModuleAPI.ModuleAlias = moduleAlias; 
        }

        /// <summary>
        /// Find an Action given the action ID in a specified Session
        /// </summary>
        /// <param name="actionId">ID to look for</param>
        /// <param name="session">Session to look in</param>
        /// <returns>Found Action or null</returns>
        internal static Himsa.Noah.Modules.Action FindAction(ActionId actionId, Session session)
        {
            if (session == null)
            {
                return null;
            }
            ActionId correspondingNoahId;
            // An ActionId saved through AddToNoah is first translated to the ID that NOAH gave it;
            // unknown IDs are used unchanged.
            if (!savedIds.TryGetValue(actionId, out correspondingNoahId))
            {
                correspondingNoahId = actionId;
            }
            // A session created on a different calendar day than the ID's time is skipped without
            // scanning its actions; this is the fail-fast step.
            if (correspondingNoahId.DateTime.Date != session.CreateDate.Date)
            {
                return null;
            }
            foreach (Himsa.Noah.Modules.Action action in session.Actions)
            {
                DateTime pseudoCreateTime;
                // An action matches on data type code and on either its real creation date or its
                // recorded pseudo time, because IDs built by ActionDataFromNoahAction may carry
                // the pseudo time.
                if (action.DataType.Code == (int)correspondingNoahId.DataType &&
                    (action.CreateDate == correspondingNoahId.DateTime ||
                     (_pseudoCreateTimes.TryGetValue(action.Id, out pseudoCreateTime) &&
                      pseudoCreateTime == correspondingNoahId.DateTime)))
                {
                    return action;
                }
            }
            return null;
        }

        private static ActionId GetInternalId(ActionId noahId)
        {
            // Reverse lookup in savedIds by a linear scan. It returns the original key whose value
            // equals the NOAH ID, or the NOAH ID itself when there is no such key.
            KeyValuePair<ActionId, ActionId> internalActionId = savedIds.FirstOrDefault( x => x.Value == noahId );
            if ( !internalActionId.Equals( default( KeyValuePair<ActionId, ActionId> ) ) )
            {
                return internalActionId.Key;
            }
            return noahId;
        }

        /// <summary>
        /// Adds the actions saved through AddToNoah whose original time lies in fromTime..toTime
        /// inclusive and whose data type matches. An action is skipped when an entry with the same
        /// data type and last-modified date is already in actionList.
        /// </summary>
        internal static void ExtractNewlySavedActions( SortedList actionList, NorsaVel.NoahDataTypeCodes.DataType dataType, DateTime fromTime, DateTime toTime )
        {
            foreach ( KeyValuePair<ActionId, ActionId> savedId in savedIds )
            {
                if ( savedId.Key.DateTime >= fromTime )
                {
                    if ( savedId.Key.DateTime <= toTime )
                    {
                        if ( savedId.Key.DataType == dataType )
                        {
                            Himsa.Noah.Modules.Action action = FindActionNoah( savedId.Value );
                            ActionData actionData = action != null ? ActionDataFromNoahAction( action ) : null;
                            if ( action != null && !actionList.Values.Cast<NoahBinaryAction>().Any(
                                x => x.ActionData.ActionId.DataType == actionData.ActionId.DataType && 
                                    x.ActionData.LastModifiedDate == actionData.LastModifiedDate ) )
                            {
                                // The list's keys are insertion positions (GetActionListCommand), so
                                // the current count is the next free key.
                                int index = actionList.Count;
                                actionList.Add( index, Noah4Support.FromNoah( action ) );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends the action to the current session, then reads back the last action in the
        /// collection to get the creation date NOAH assigned. The mapping from the caller's
        /// ActionId to an ID with that date replaces any earlier mapping for the same key.
        /// </summary>
        internal static void AddToNoah( ActionData editedActionData, Himsa.Noah.Modules.Action editedaction )
        {
            Noah4Support.Instance.ModuleAPI.CurrentSession.Actions.Add( editedaction );
            Int32 actionIndex = Noah4Support.Instance.ModuleAPI.CurrentSession.Actions.Count - 1;
            Himsa.Noah.Modules.Action noahAction = Noah4Support.Instance.ModuleAPI.CurrentSession.Actions[actionIndex];

            ActionId noahId = editedActionData.ActionId;
            noahId.DateTime = noahAction.CreateDate;
            savedIds[editedActionData.ActionId] = noahId;
        }

        internal static NoahBinaryAction FromNoah( Himsa.Noah.Modules.Action noahAction )
        {
            // Clearing first limits the cache to this conversion and the referenced actions it
            // pulls in.
            cachedActionData.Clear();
            return new NoahBinaryAction( ActionDataFromNoahAction( noahAction ), noahAction.GetPublicData(), noahAction.GetPrivateData() );
        }

        private static ActionData ActionDataFromNoahAction( Himsa.Noah.Modules.Action noahAction )
        {
            // Example: the module ID 0x00600005 has 0x0060 (96) in its upper 16 bits, so only 5 is
            // kept. A module ID with any other upper part is kept whole.
            Int32 moduleId = ( noahAction.ModuleId >> 16 ) == ManufacturerCode ? noahAction.ModuleId & 0xffff : noahAction.ModuleId;

            Himsa.Noah.Modules.DataType noahActionDataType = noahAction.DataType;

            DateTime pseudoCreateTime = GetPseudoCreateTime( noahAction );
            // The ID is built from the pseudo time and then mapped back through savedIds, so an
            // action saved by this module gets the same ActionId it was saved under.
            ActionId actionId = GetInternalId( new ActionId( (NorsaVel.NoahDataTypeCodes.DataType)noahActionDataType.Code, pseudoCreateTime ) );

            foreach ( ActionData cachedData in cachedActionData )
            {
                if ( cachedData.ActionId == actionId )
                {
                    return cachedData;
                }
            }

            // A last-modified date that is not after 1 January 1900 is replaced by the pseudo
            // creation time. Referenced actions are filled in later, after this entry has been
            // cached.
            ActionData actionData = new ActionData(
                actionId,
                noahAction.ActionGroup,
                noahActionDataType.Format,
                noahActionDataType.FormatExt,
                moduleId,
                noahAction.DeviceType,
                noahAction.LastModifiedDate > new DateTime(1900, 1, 1) ? noahAction.LastModifiedDate:pseudoCreateTime,
                noahAction.Description,
                null
            );
            // Caching before building the references lets a reference back to this action find
            // this same object, so a reference cycle ends instead of recursing.
            cachedActionData.Add( actionData );

            actionData.ReferencedActions = BuildReferencedActionsList( noahAction.ReferencedActions );

            return actionData;
        }

        // By convention, all actions get unique creation times. If two
        // Actions end up with the same creation time plus pseudo millisecond counter,
        // then the data will get lost because of dictionary collisions.
        //
        // Solution: Save the saved data in dictionary
        private static DateTime CreateUniqueActionPseudoCreateTime( Himsa.Noah.Modules.Action noahAction )
        {
            // The offset is the number of pseudo times recorded so far plus one, so each new
            // offset differs from earlier ones; for example, the first gets +1 ms and the fifth +5
            // ms.
            DateTime newCreate = noahAction.CreateDate;
            DateTime newCreateWithMillis = newCreate.AddMilliseconds( _pseudoCreateTimes.Count + 1 );
            _pseudoCreateTimes[noahAction.Id] = newCreateWithMillis;

            return newCreateWithMillis;
        }

        private static Himsa.Noah.Modules.Action GetActionFromID( int id )
        {
            // Searches every session of the current patient for the NOAH action ID and returns
            // null when nothing matches.
            foreach ( Himsa.Noah.Modules.Session session in Noah4Support.Instance.ModuleAPI.CurrentPatient.Sessions )
            {
                foreach ( Himsa.Noah.Modules.Action action in session.Actions )
                {
                    if ( action.Id == id )
                    {
                        return action;
                    }
                }
            }
            return null;
        }

        private static IxbeVel.MeasurementMetaData.Interface.Actions BuildReferencedActionsList( int[] noahActions )
        {
            // A null input gives null, and so does an array whose IDs match no action. The Actions
            // collection is created only when the first action is found.
            if ( noahActions == null )
            {
                return null;
            }

            IxbeVel.MeasurementMetaData.Interface.Actions actions = null;
            for ( int i = 0; i < noahActions.Length; ++i )
            {
                Himsa.Noah.Modules.Action noahAction = GetActionFromID( noahActions[i] );
                if ( noahAction != null )
                {
                    ActionData arSummary = ActionDataFromNoahAction( noahAction );
                    if ( actions == null )
                    {
                        actions = new IxbeVel.MeasurementMetaData.Interface.Actions();
                    }
                    actions.Add( arSummary );
                }
            }

            return actions;
        }

        internal static void UpdateNoah( Himsa.Noah.Modules.Action action, NoahBinaryAction binaryAction, byte[] fastViewData )
        {
            // Copies the group, a new DataType, the description, the device type, the private and
            // public data and the references from the binary action onto the NOAH action. A fast
            // view is written only when fast-view data is given and CacheInformation reports
            // support for it.
            action.ActionGroup = binaryAction.ActionData.ActionGroup;

            Himsa.Noah.Modules.DataType dataType = 
                new Himsa.Noah.Modules.DataType();

            dataType.Code = (short)binaryAction.ActionData.ActionId.DataType;
            dataType.Format = binaryAction.ActionData.Format;
            dataType.FormatExt = binaryAction.ActionData.FormatExt;
            action.DataType = dataType;

            action.Description = binaryAction.ActionData.Description;
            action.DeviceType = binaryAction.ActionData.DeviceType;

            action.SetPrivateData( binaryAction.PrivateData );
            action.SetPublicData( binaryAction.PublicData );

            if ( fastViewData != null )
            {
                if ( instance.CacheInformation.SupportsFastView )
                {
                    SaveFastViewInSupportedNoahVersion( action, fastViewData );
                }
            }

            // References are resolved through FindActionNoah. References not found among the
            // current patient's actions are left out, and a null collection gives an empty array.
            action.ReferencedActions = BuildReferencedNoahActionsList( binaryAction.ActionData.ReferencedActions );
        }

        private static void SaveFastViewInSupportedNoahVersion( Himsa.Noah.Modules.Action action, byte[] fastViewData )
        {
            // The fast-view bytes are tagged as BMP.
            action.SetFastView( new FastView() { Format = FastViewDataFormat.Bmp, Data = fastViewData } );
        }

        private static int[] BuildReferencedNoahActionsList( IxbeVel.MeasurementMetaData.Interface.Actions actions )
        {
            List<int> actionIDs = new List<int>();
            if ( actions != null )
            {
                foreach ( ActionData actionData in actions )
                {
                    Himsa.Noah.Modules.Action action = FindActionNoah( actionData.ActionId );
                    if ( action != null )
                    {
                        actionIDs.Add( action.Id );
                    }
                }
            }
            return actionIDs.ToArray();
        }

        /// <summary>
        /// Try to use NOAH 4.0 interface
        /// </summary>
        /// <returns>If succesfull: instance of ModuleAPI, otherwise: null</returns>
        internal static Himsa.Noah.Modules.ModuleAPI UseNOAH4()
        {
            // Any exception while constructing the module API results in null.
            try
            {
                return new Himsa.Noah.Modules.ModuleAPI();
            }
            catch ( Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Check if NOAH 4.0 is present
        /// </summary>
        /// <returns></returns>
        internal static bool IsNOAH4Present()
        {
            // Presence means a module API could be constructed; the object built for this test is
            // not kept.
            return UseNOAH4() != null;
        }
    }
}
