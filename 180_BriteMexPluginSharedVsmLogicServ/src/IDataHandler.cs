/*
 * Contract for handling plugin data with the host. It raises SendNotification, reacts to changed
 * actions and ended edits, converts actions to and from NoahAction, supplies actions for export
 * and printing, and narrows requested ears to the editable ones.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    public interface IDataHandler
    {
        event NotificationEventHandler SendNotification;

        void ActionChanged(IAction action);

        void EditingEnded(DataType[] dataTypes);

        NoahAction ToNoah(IAction action);

        IAction FromNoah(NoahAction noahMeasurementData);

        IAction[] GetActionsForExport();

        IAction[] GetActionsForPrinting();

        void PrepareForSaving(IAction action);

        EarStates GetEditableEars(EarStates requestedEars);
    }
}
