/*
 * Writes a NoahBinaryAction to Noah4. It looks up the action by its ActionId in the current
 * session and updates that action in place, or inserts a new action when none is found or the
 * update throws InvalidOperationException. Other failures are traced and rethrown.
 */
using System;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using Himsa.Noah.Modules;
using BriteMex.Kernel.Data.NoahBase;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Data.Noah4
{
    sealed class SaveToNoahCommand : ICommand
    {
        readonly NoahBinaryAction nmd;
        readonly byte[] fastDataView;
        readonly int moduleAlias;
        readonly string actionDescriptionPrefix;

        internal SaveToNoahCommand(NoahBinaryAction nmd, int moduleAlias, byte[] fastDataView)
        {
            this.nmd = nmd;
            this.moduleAlias = 0;
            this.fastDataView = fastDataView;
        }

        internal override void Execute()
        {
            OdsTrace.Instance.WriteInfo("SaveToNoah.Execute BEGIN");
            try
            {
                ActionData ad = nmd.ActionData;

                Himsa.Noah.Modules.Action action = Noah4Support.FindAction(ad.ActionId, Noah4Support.Instance.ModuleAPI.CurrentSession);
                // The module alias is set on Noah4Support before either the update or the insert
                // below.
                Noah4Support.SetModuleAlias(moduleAlias);
                if (action != null)
                {
                    try
                    {
                        Noah4Support.UpdateNoah(action, nmd, this.fastDataView);
                        OdsTrace.Instance.WriteInfo("SaveToNoah.Execute UPDATED");
                    }
                    catch(InvalidOperationException)
                    {
                        //write protect in Noah 4.6.X sometimes
                        //write protect create or identity
                        //On information from Noah support we get datetime match warning med ny create time
                        action = null;
                        OdsTrace.Instance.WriteWarning("SaveToNoah.Execute Update failed. Action was write protected (probably referenced by other action). Insert new action instead");
                        DateTime actionGroup = ad.ActionGroup;
                        DateTime newDate = DateTime.Now;
                        // The new ActionGroup time is set on ad, which is the object AddToNoah
                        // receives in the insert below.
                        ad.ActionGroup = newDate;
                    }
                }
                // Reached when FindAction found nothing or when the update above was rejected. A
                // new Action is filled by UpdateNoah and then added using ad.
                if (action == null)
                {
                    action = new Himsa.Noah.Modules.Action();
                    Noah4Support.UpdateNoah(action, nmd, this.fastDataView);
                    Noah4Support.AddToNoah(ad, action);
                    OdsTrace.Instance.WriteInfo("SaveToNoah.Execute INSERTED");
                }
                OdsTrace.Instance.WriteInfo("SaveToNoah.Execute END (SUCCESS)");
            }
            catch (Exception exception)
            {
                OdsTrace.Instance.WriteError("SaveToNoah.Execute END (FAIL) : " + exception.Message);
                throw;
            }
        }
    }
}
