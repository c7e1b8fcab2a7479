/*
 * Collects the Noah actions of the requested data type whose creation time falls between FromTime
 * and ToTime, and returns them as a NoahBinaryActionCollection. Execute scans every session of the
 * current patient, or only the current session when no patient is set. ExtractActions filters each
 * session's actions, lowers their format through ConvertFormat and appends them to one shared
 * SortedList. Noah4Support.ExtractNewlySavedActions then adds to that same list. ConvertFormat
 * builds a map from data type code to the highest format a fixed module can show on first use and
 * caches it on the shared Noah4Support instance.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using System.Collections;
using Himsa.Noah.Modules;
using System.Collections.Generic;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Kernel.Data.Noah4
{
    sealed class GetActionListCommand : IGetActionListCommand
    {
        /// <summary>
        /// Fills actionListReturned. Any exception is traced and then rethrown, so the caller still
        /// sees the failure and actionListReturned is not assigned.
        /// </summary>
        internal override void Execute()
        {
            OdsTrace.Instance.WriteInfo("GetActionListCommand.Execute BEGIN");
            try
            {
                // ExtractActions keys entries by actionList.Count at the time of adding, so
                // actions keep the order in which sessions and their actions were enumerated.
                SortedList actionList = new SortedList();
                OdsTrace.Instance.WriteInfo("GetActionListCommand.Execute getting CurrentClient");
                Patient patient = Noah4Support.Instance.ModuleAPI.CurrentPatient;
                // If there is no patient and CurrentSession is also null, no session is scanned
                // and the list holds only what ExtractNewlySavedActions adds.
                if (patient != null)
                {
                    Sessions sessions = patient.Sessions;
                    OdsTrace.Instance.WriteInfo("GetActionListCommand.Execute enumerating sessions");

                    foreach (Session session in sessions)
                    {
                        ExtractActions(actionList, session);
                    }
                }
                else
                {
                    OdsTrace.Instance.WriteInfo("Unregistered client, get the current session data");
                    Session session = Noah4Support.Instance.ModuleAPI.CurrentSession;
                    if (session != null)
                    {
                        ExtractActions(actionList, session);
                    }
                }
                // Runs on the same list after every session has been scanned, whichever branch was
                // taken above.
                Noah4Support.ExtractNewlySavedActions(actionList, (NorsaVel.NoahDataTypeCodes.DataType)this.DataType, this.FromTime, this.ToTime);
                this.actionListReturned = new NoahBinaryActionCollection(actionList);
                OdsTrace.Instance.WriteInfo("GetActionListCommand.Execute END (SUCCESS)");
            }
            catch (Exception exception)
            {
                OdsTrace.Instance.WriteError("GetActionListCommand.Execute END (FAIL) : " + exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null list or session. Only actions of this.DataType
        /// that pass both time checks below are added.
        /// </summary>
        private void ExtractActions(SortedList actionList, Himsa.Noah.Modules.Session session)
        {
            if (actionList == null)
            {
                throw new ArgumentNullException("actionList");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The session check uses FromTime.Date (midnight of the start day), while the action
            // check below uses the exact FromTime. Example: with FromTime at 14:30, a session
            // created at 09:00 that day passes, but its actions created before 14:30 are still
            // filtered out by the second check.
            if (IGetActionListCommand.Between(session.CreateDate, this.FromTime.Date, this.ToTime))
            {
                foreach (Himsa.Noah.Modules.Action na in session.Actions)
                {
                    Himsa.Noah.Modules.Action noahAction = na;
                    OdsTrace.Instance.WriteVerbose(string.Format("ExtractActions (NOAH4): ModuleID = {0}, Data type code = {1}, Data type Format = {2} Extension = {3}, Created at {4}, Modified at {5}",
                                                                 noahAction.ModuleId,
                                                                 noahAction.DataType.Code,
                                                                 noahAction.DataType.Format,
                                                                 noahAction.DataType.FormatExt,
                                                                 noahAction.CreateDate,
                                                                 noahAction.LastModifiedDate));
                    Himsa.Noah.Modules.DataType dataType = noahAction.DataType;
                    // The time used for the range test comes from GetPseudoCreateTime, not
                    // directly from the action's CreateDate.
                    DateTime createDateTime = Noah4Support.GetPseudoCreateTime(noahAction);
                    if (dataType.Code == this.DataType &&
                        IGetActionListCommand.Between(createDateTime, this.FromTime, this.ToTime))
                    {
                        // The key is the count before adding, so keys run 0, 1, 2, … A skipped
                        // action uses up no key.
                        Int32 vPosition = actionList.Count;
                        // Conversion happens before the public data is read, so the null check
                        // below applies to the converted format.
                        noahAction = ConvertFormat(noahAction);
                        byte[] publicDataArray = noahAction.GetPublicData();
                        // Actions at format 100 or higher with no public data are logged and left
                        // out. Actions below format 100 are added even when their public data is
                        // null.
                        if (noahAction.DataType.Format >= 100 && publicDataArray == null)
                        {
                            OdsTrace.Instance.WriteError(string.Format(
                                "Detected PublicData = null in action : ModuleID = {0}, Data type code = {1}, Data type Format = {2} Extension = {3}, Created at {4}, Modified at {5}",
                                noahAction.ModuleId, noahAction.DataType.Code,
                                noahAction.DataType.Format, noahAction.DataType.FormatExt,
                                noahAction.CreateDate, noahAction.LastModifiedDate));
                        }
                        else
                        {
                            actionList.Add(vPosition, Noah4Support.FromNoah(noahAction));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the action unchanged when its code has no map entry, when the mapped format is
        /// 0, or when the mapped format is at least the action's format. Otherwise it converts the
        /// action down to the mapped format. Example: mapped 3 and action format 5 gives
        /// ConvertData(3); mapped 5 and action format 3 returns the action as is.
        /// </summary>
        internal static Himsa.Noah.Modules.Action ConvertFormat(Himsa.Noah.Modules.Action action)
        {
            // The map is built once and kept on the shared Noah4Support instance. An empty map is
            // not null, so it is not rebuilt either.
            if (Noah4Support.Instance.SupportedFormats == null)
            {
                Noah4Support.Instance.SupportedFormats = CreateSupportedFormats();
            }

            if (!Noah4Support.Instance.SupportedFormats.ContainsKey(action.DataType.Code))
            {
                return action;
            }
            Int16 supported = Noah4Support.Instance.SupportedFormats[action.DataType.Code];

            if (supported >= action.DataType.Format || supported == 0)
            {
                return action;
            }
            else
            {
                return action.ConvertData(supported);
            }
        }

        /// <summary>
        /// Finds the first module whose ModuleId is 6301107 and records, for each data type code in
        /// its CanShow list, the highest format seen. If that module is absent, the map stays empty
        /// and ConvertFormat leaves every action unchanged.
        /// </summary>
        private static Dictionary<Int16, Int16> CreateSupportedFormats()
        {
            //Create Noah4 support map
            Dictionary<Int16, Int16> supported = new Dictionary<Int16, Int16>();
            Himsa.Noah.Modules.Module oto4Module = null;

            foreach (Himsa.Noah.Modules.Module module in Noah4Support.Instance.ModuleAPI.Modules)
            {
                if (module.ModuleId == 6301107)
                {
                    oto4Module = module;
                    break;
                }
            }
            if (oto4Module != null)
            {
                foreach (Himsa.Noah.Modules.DataType dataType in oto4Module.CanShow)
                {
                    // Example: CanShow entries for code 7 at formats 2 and 4 leave 4 in the map,
                    // in either order.
                    if (supported.ContainsKey(dataType.Code))
                    {
                        //Choose newest format of actions
                        supported[dataType.Code] = Math.Max(supported[dataType.Code], dataType.Format);
                    }
                    else
                    {
                        supported[dataType.Code] = dataType.Format;
                    }
                }
            }
            return supported;
        }
    }
}
