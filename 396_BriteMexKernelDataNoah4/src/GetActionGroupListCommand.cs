/*
 * Collects the actions of one action group from NOAH into a NoahBinaryActionCollection. Execute
 * walks every session of the current patient, or only the current session when no patient is
 * selected, and hands each session to ExtractActions together with one shared SortedList.
 * ExtractActions uses a session only when the base class's Between accepts the session's creation
 * date against FromDate and ToDate. It then converts each matching action and stores it under its
 * data type code. Errors are traced and rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Himsa;
using Himsa.Noah.Modules;
using Himsa.Noah;

using BriteMex.Diagnostics;
using BriteMex.Plugin;

using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.NoahBase;

namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// Command Pattern: Concrete command
    /// Get the actions of an action group
    /// </summary>
    internal sealed class GetActionGroupListCommand : GetActionGroupListBaseCommand
    {
        /// <summary>
        /// Execute method
        /// </summary>
        internal override void Execute()
        {
            try
            {
                OdsTrace.Instance.WriteInfo("GetActionListCommand.Execute BEGIN");
                // Keys are the data type codes, so the list comes back ordered by code;
                // a later matching action with the same code in range replaces an earlier one.
                SortedList actionList = new SortedList();

                Himsa.Noah.Modules.Patient patient = Noah4Support.Instance.ModuleAPI.CurrentPatient;
                if (patient != null)
                {
                    NoahObjectCollection<Himsa.Noah.Modules.Session> sessions = patient.Sessions;
                    foreach (Himsa.Noah.Modules.Session session in sessions)
                    {
                        this.ExtractActions( actionList, session );
                    }
                }
                else
                {
                    OdsTrace.Instance.WriteInfo("Unregistered client, get the current session data");
                    // Without a patient only the current session is read. If CurrentSession is
                    // null, ExtractActions throws ArgumentNullException, which the catch below
                    // traces and rethrows.
                    Himsa.Noah.Modules.Session session = Noah4Support.Instance.ModuleAPI.CurrentSession;
                    this.ExtractActions( actionList, session );
                }

                // The collection is built only after every session has been processed, so a
                // failure partway through leaves NoahMeasurementsReturned as it was before this
                // call.
                this.NoahMeasurementsReturned = new NoahBinaryActionCollection( actionList );
                OdsTrace.Instance.WriteInfo("GetActionListCommand.Execute END (SUCCESS)");
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("GetActionListCommand.Execute END (FAIL) : " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Adds to actionList each action of the session that belongs to this command's
        /// ActionGroup, provided the session passes the date check. A null list or a null session
        /// throws ArgumentNullException.
        /// </summary>
        private void ExtractActions( SortedList actionList, Himsa.Noah.Modules.Session session )
        {
            if ( actionList == null )
            {
                throw new ArgumentNullException( "actionList" );
            }

            if ( session == null )
            {
                throw new ArgumentNullException( "session" );
            }

            // The date filter is applied to the session, not to each action, so every action of an
            // in-range session is considered whatever its own dates are.
            if ( GetActionGroupListBaseCommand.Between( session.CreateDate, this.FromDate, this.ToDate ) )
            {
                foreach (Himsa.Noah.Modules.Action noahAction in session.Actions)
                {
                    Himsa.Noah.Modules.Action action = noahAction;
                    if (action.ActionGroup == ActionGroup)
                    {
                        // The code, the public data and the stored entry are all taken from the
                        // object that ConvertFormat returns, not from the original session action.
                        action = GetActionListCommand.ConvertFormat(action);
                        Int16 index = action.DataType.Code;
                        byte[] data = action.GetPublicData();
                        // Actions with a data type format of 100 or more must carry public data;
                        // those that lack it are logged with their identifying fields and left
                        // out. Formats below 100 are added even when their public data is null.
                        if (action.DataType.Format >= 100 && data == null)
                        {
                            OdsTrace.Instance.WriteError(
                                String.Format("Detected PublicData = null in action : " + 
                                    "ModuleID = {0}, Data type code = {1}, Data type Format = {2} Extension = {3}, Created at {4}, Modified at {5}",
                                action.ModuleId, action.DataType.Code, action.DataType.Format, action.DataType.FormatExt, action.CreateDate, action.LastModifiedDate));
                        }
                        else
                        {
                            // Replaces an action with the same data type code that was already
                            // added from this or an earlier session.
                            actionList[index] = Noah4Support.FromNoah(action);
                        }
                    }
                }
            }
        }
    }
}
