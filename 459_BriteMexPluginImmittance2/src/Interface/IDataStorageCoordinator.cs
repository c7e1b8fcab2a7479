using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DataStorage.Interface; 

namespace BriteMex.Plugin.Immittance2.Interface
{
    /// <summary>
    /// Coordinator interface for storages that will receive update data from IDataStorageCoordinator
    /// </summary>
    public interface ICoordinatedDataStorage	 
    {
        /// <summary>
        /// This may change in the near future. Some storages may need to keep track of data processing
        /// </summary>
        Boolean PendingUpdate { get; set; }

        /// <summary>
        /// Action groups are keyed by DateTime, so two groups with the same timestamp collide.
        /// </summary>
        void NewActiveActionGroup(DateTime actionGroup);
        object GetData(DateTime actionGroup);
        void SetOpenForEditingStatus(DateTime actionGroup, Boolean openForEdit);
        /// <summary>
        /// Pushes coordinator data to the storage; DataAreUpdated follows to signal completion.
        /// </summary>
        void UpdateData(System.Collections.Generic.IEnumerable<BriteMex.Plugin.Immittance2.DataStorage.ActionGroup> actionGroups);
        void DataAreUpdated();

        /// <summary>
        /// ResetAllData is followed by AlleDataAreReset to signal that every storage finished
        /// resetting.
        /// </summary>
        void ResetAllData();
        void AlleDataAreReset();
        void RemoveActionGroup(DateTime actionGroup);
    }


    public interface IDataStorageCoordinator : IGlobalSingletonDependency
    {
        /// <summary>
        /// Each storage registers here to receive the coordinator's update and reset calls.
        /// </summary>
        void RegisterStorage(ICoordinatedDataStorage childStorage);
        void CreateNewLocalActionGroup(DateTime ActionGroup);
        Boolean OpenForEdit(DateTime actionGroup);
        Boolean CommitToStorage(DateTime actionGroup, ImmittanceSubType SubType, DataModificationIndicator DataModificationIndicator);


        /// <summary>
        /// The parameterless overload ends editing without naming a group; the other reports a
        /// status for one group.
        /// </summary>
        void EndEditing();
        EndEditingStatus EndEditing(DateTime actionGroup);

        void EnsureUpdatedData();

        void Remove(DateTime actionGroup);
    }
}
