/*
 * Translates actions between the Noah module server's object model and the program's ActionData
 * and NoahBinaryAction types. It also keeps a process-wide map from the ids the program gives
 * actions to the ids Noah holds once they are saved. AddToNoah fills that map, FindAction reads it
 * forward to locate a Noah action across the current client's sessions, and GetInternalId reads it
 * backward so actions read from Noah carry the program's ids. ActionDataFromNoahAction follows
 * referenced actions recursively through a shared cache, which each conversion pass clears first,
 * so an action met twice in one pass is converted once. All state is static, and Instance throws
 * until CreateInstance has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Noah;
using ModuleServer;
using System.Linq;

namespace BriteMex.Kernel.Data.Noah3
{
    internal class Noah3Support
    {
        /// <summary>
        /// Set by CreateInstance, which keeps an existing instance if called again; the Instance
        /// getter throws while this is still null.
        /// </summary>
        static Noah3Support instance;

        private class ActionIdCrossReference : Dictionary<ActionId, ActionId>
        {
            /// <summary>
            /// Removes every key whose value equals the given id and reports whether any was found;
            /// keys are collected first because a Dictionary cannot be changed while it is being
            /// enumerated.
            /// </summary>
            internal bool RemoveItemsWithValue(ActionId value)
            {
                var deleteKeys = new List<ActionId>();
                foreach (var v in this)
                {
                    if (v.Value == value)
                    {
                        deleteKeys.Add(v.Key);
                    }
                }
                if (deleteKeys.Count == 0)
                    return false;

                foreach (var d in deleteKeys)
                    Remove(d);

                return true;
            }
        }
        /// <summary>
        /// Keys are the program's action ids and values the ids Noah stores, which differ in their
        /// DateTime.
        /// </summary>
        static ActionIdCrossReference savedIds = new ActionIdCrossReference();
        /// <summary>
        /// Holds the actions converted in the current pass; an entry is added before its references
        /// are built, so a reference cycle ends at the cached object instead of recursing forever.
        /// </summary>
        static List<ActionData> cachedActionData = new List<ActionData>();

        internal static void CreateInstance()
        {
            if (instance == null)
                instance = new Noah3Support();
        }

        internal static Noah3Support Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new Exception("NOAH3 not present");
                }

                return instance;
            }
        }

        internal static void SetModuleAlias(int moduleAlias)
        {
            Noah.Ark.Container.ModuleServer.ModuleAlias = moduleAlias;
        }

        internal static void RemoveActionFromNoah(ModuleServer.Action action)
        {
            ModuleServer.Actions parent = action.Parent;
            // Noah's Actions collection is indexed from 1 to Count, so both the indexer and Remove
            // take 1-based positions.
            for (int i = 1; i <= parent.Count; i++)
            {
                if (action == parent[i])
                {
                    parent.Remove(i);
                    // Drops every mapping that points at the removed action, so the program's id
                    // no longer translates to it.
                    savedIds.RemoveItemsWithValue(new ActionId((NorsaVel.NoahDataTypeCodes.DataType)action.DataType.Code, action.CreateDate));
                    return;
                }
            }
        }

        internal static void UpdateNoah(IAction action, NoahBinaryAction binaryAction)
        {
            action.ActionGroup = binaryAction.ActionData.ActionGroup;
            action.DataType.Code =
                (short)binaryAction.ActionData.ActionId.DataType;
            action.DataType.Format = binaryAction.ActionData.Format;
            action.DataType.FormatExt = binaryAction.ActionData.FormatExt;
            action.Description = binaryAction.ActionData.Description;
            action.DeviceType = binaryAction.ActionData.DeviceType;
            action.PrivateData = binaryAction.PrivateData;
            action.PublicData = binaryAction.PublicData;
            try
            {
                BuildReferencedNoahActionsList(action.ReferencedActions,
                                               binaryAction.ActionData.ReferencedActions);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // We get this exception on an import when there is a ReferencedActions that
                // is not in the current session
            }
        }

        /// <summary>
        /// Translates the id through savedIds when a mapping exists, then searches one session for
        /// an action with the same data type code and exact creation time. A session is only
        /// searched when it was created on the same calendar day as the id's time; a null session
        /// or no match gives null.
        /// </summary>
        internal static ModuleServer.Action FindAction(ActionId actionId, ModuleServer.Session session)
        {
            if (session == null)
                return null;

            ActionId newActionId;
            if (!savedIds.TryGetValue(actionId, out newActionId))
                newActionId = actionId;

            if (newActionId.DateTime.Date != session.CreateDate.Date)
                return null;

            foreach (ModuleServer.Action action in session.Actions)
            {
                if ((action.DataType.Code == (int)newActionId.DataType) &&
                    action.CreateDate == newActionId.DateTime)
                {
                    return action;
                }
            }
            return null;
        }

        /// <summary>
        /// Reverse lookup: returns the program's id whose saved Noah id equals noahId, or noahId
        /// itself when none does; FirstOrDefault yields a default pair on no match, which the
        /// comparison detects.
        /// </summary>
        private static ActionId GetInternalId(ActionId noahId)
        {
            var returnValue = savedIds.FirstOrDefault(x => x.Value == noahId);
            if (!returnValue.Equals(new KeyValuePair<ActionId, ActionId>()))
                return returnValue.Key;

            return noahId;
        }

        /// <summary>
        /// Appends the actions saved from this program whose original id time lies in the inclusive
        /// range fromTime to toTime and whose data type matches. An action is skipped if it cannot
        /// be found or if the list already has an entry with the same data type and last-modified
        /// date. Each new key is the count before adding, so an empty list gets keys 0, 1, 2.
        /// </summary>
        internal static void ExtractNewlySavedActions(SortedList actionList, NorsaVel.NoahDataTypeCodes.DataType dataType, DateTime fromTime, DateTime toTime)
        {
            foreach (var id in savedIds)
            {
                if (id.Key.DateTime >= fromTime)
                {
                    if (id.Key.DateTime <= toTime)
                    {
                        if (id.Key.DataType == dataType)
                        {
                            var action = FindAction(id.Value);
                            // Starts a fresh pass so cached entries from earlier actions are not
                            // reused.
                            cachedActionData.Clear();
                            var actionData = action != null ? ActionDataFromNoahAction(action) : null;
                            if (action != null && !actionList.Values.Cast<NoahBinaryAction>().Any(x => (x.ActionData.ActionId.DataType == actionData.ActionId.DataType)
                                && (x.ActionData.LastModifiedDate == actionData.LastModifiedDate)))
                            {
                                int index = actionList.Count;
                                actionList.Add(index, FromNoah(action));
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Searches the current client's sessions in order and returns the first match; with no
        /// current client it returns null.
        /// </summary>
        internal static ModuleServer.Action FindAction(ActionId actionId)
        {
            IClient client = Noah.Ark.Container.ModuleServer.CurrentClient;
            if (client != null)
            {
                foreach (ModuleServer.Session session in client.Sessions)
                {
                    ModuleServer.Action result = FindAction(actionId, session);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the action, reads back the last item (position Count, as indexing is 1-based) for
        /// the creation time Noah assigned, and records the program's id against an id carrying
        /// that time.
        /// </summary>
        internal static void AddToNoah(ActionData editedActionData, ModuleServer.Action editedaction)
        {
            Noah.Ark.Container.ModuleServer.CurrentSession.Actions.Add(editedaction);
            int actionId = Noah.Ark.Container.ModuleServer.CurrentSession.Actions.Count;
            var newActionData = Noah.Ark.Container.ModuleServer.CurrentSession.Actions[actionId];
            ActionId noahActionid = editedActionData.ActionId;
            noahActionid.DateTime = newActionData.CreateDate;
            if (savedIds.ContainsKey(editedActionData.ActionId))
                // Noah couldn't save this savedid.  This has to be removed from here.
                savedIds.Remove(editedActionData.ActionId);
            savedIds.Add(editedActionData.ActionId, noahActionid);
        }

        /// <summary>
        /// Empties the Noah collection by repeatedly removing position 1, then adds the Noah action
        /// found for each referenced id; ids with no match are left out, and a null list leaves the
        /// collection empty.
        /// </summary>
        private static ModuleServer.Actions BuildReferencedNoahActionsList(ModuleServer.Actions noahActions, IxbeVel.MeasurementMetaData.Interface.Actions actions)
        {
            while (noahActions.Count > 0)
            {
                noahActions.Remove(1);
            }
            if (actions == null)
                return noahActions;
            foreach (var action in actions)
            {
                var myActionClass = FindAction(action.ActionId);
                if (myActionClass != null)
                {
                    noahActions.Add(myActionClass);
                }
            }
            return noahActions;
        }

        /// <summary>
        /// Clearing the cache here means converted references are shared only within this action's
        /// graph.
        /// </summary>
        internal static NoahBinaryAction FromNoah(IAction noahAction)
        {
            cachedActionData.Clear();
            return new NoahBinaryAction(ActionDataFromNoahAction(noahAction),
                                        noahAction.PublicData as byte[],
                                        noahAction.PrivateData as byte[]);
        }

        private static ActionData ActionDataFromNoahAction(IAction noahAction)
        {
            // Module ids whose upper 16 bits equal 0x60 keep only their lower 16 bits: 0x00600012
            // becomes 0x0012 (18), while 0x00120034 is kept whole.
            int moduleId = noahAction.ModuleID >> 16 == 0x60 ? noahAction.ModuleID & 0x0000FFFF : noahAction.ModuleID;

            IDataType dt = noahAction.DataType;
            ActionId actionId = GetInternalId(new ActionId((NorsaVel.NoahDataTypeCodes.DataType)dt.Code, noahAction.CreateDate));
            OdsTrace.Instance.WriteVerbose("ActionDataFromNoahAction - Requested action: " + actionId);
            // Returns the object already converted in this pass, which also ends reference cycles.
            foreach (ActionData actionData in cachedActionData)
            {
                if (actionData.ActionId == actionId)
                {
                    return actionData;
                }
            }

            // A last-modified date not after 1 January 1900 counts as unset, and the creation date
            // is used instead.
            ActionData noahActionData = new ActionData(
                actionId,
                noahAction.ActionGroup,
                dt.Format,
                dt.FormatExt,
                moduleId,
                noahAction.DeviceType,
                noahAction.LastModifiedDate > new DateTime(1900, 1, 1) ? noahAction.LastModifiedDate : noahAction.CreateDate,
                noahAction.Description,
                null);

            cachedActionData.Add(noahActionData);
            noahActionData.ReferencedActions = BuildReferencedActionsList(noahAction.ReferencedActions);

            return noahActionData;
        }

        /// <summary>
        /// Converts each non-null reference; gives null both for a null input and when no non-null
        /// reference exists, never an empty list.
        /// </summary>
        private static IxbeVel.MeasurementMetaData.Interface.Actions BuildReferencedActionsList(ModuleServer.Actions noahActions)
        {
            if (noahActions == null)
                return null;

            IxbeVel.MeasurementMetaData.Interface.Actions referencedActions = null;

            for (int action = 1; action <= noahActions.Count; action++)
            {
                IAction actionClass = noahActions[action];
                if (actionClass != null)
                {
                    ActionData noahActionData = ActionDataFromNoahAction(actionClass);
                    if (referencedActions == null)
                        referencedActions = new IxbeVel.MeasurementMetaData.Interface.Actions();
                    referencedActions.Add(noahActionData);
                }
            }
            return referencedActions;
        }
    }
}
