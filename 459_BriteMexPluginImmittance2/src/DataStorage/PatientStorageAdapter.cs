/*
 * Supplies patient data to the immittance data model through a single descriptor. Restore sends a
 * PatientUpdateCommand built from the cached patient info, which is read from the kernel's actors
 * only when nothing is cached. UpdatePatientInfo replaces the cached info and sends a
 * StorageResetEvent. The adapter registers itself with its host on construction.
 */
namespace BriteMex.Plugin.Immittance2.DataStorage
{
    using System;
    using System.Collections.Generic;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.MeasurementMetaData.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using IxbeVel.Immittance.DataModel.Interface.Patient;
    using IxbeVel.Immittance.DataStorage.Interface;
    using BriteMex.Plugin.Immittance2.Configuration;

    [RegisterType(typeof(IDataStorage<int, PatientId>))]
    public sealed class PatientStorageAdapter : IDataStorage<int, PatientId>, IGlobalSingletonDependency, Interface.IPatientStorageAdapter
    {
        private IMessenger _messenger;
        private IxbeVel.Immittance.Interface.PatientInfo _patientInfo;

        /// <summary>
        /// Filled lazily through CurrentDescriptors.
        /// </summary>
        private readonly Dictionary<int, PatientId> _currentDescriptors = new Dictionary<int, PatientId>();

        public PatientStorageAdapter(IMessenger messenger,
                                     Interface.IPatientStorageAdapterHost storageAdapterHost)
        {
            this._messenger = messenger;
            storageAdapterHost.Register(this);
        }

        #region IConnectableStorage implementation

        /// <summary>
        /// List of all patient ids in this data source.
        /// </summary>
        private Dictionary<int, PatientId> CurrentDescriptors
        {
            get
            {
                // Fills the dictionary only when it is empty. UpdateCurrentDescriptors always adds
                // one entry, so this happens once.
                if (this._currentDescriptors.Count == 0)
                {
                    this.UpdateCurrentDescriptors();
                }

                return this._currentDescriptors;
            }
        }

        IDictionary<int, PatientId> IDataStorage<int, PatientId>.GetDescriptors()
        {
            // Hands out the internal dictionary itself, not a copy.
            return this.CurrentDescriptors;
        }

        PatientId IDataStorage<int, PatientId>.GetModelId(int dataSignificance)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Does this patient exists in this storage.
        /// </summary>
        bool IDataStorage<int, PatientId>.ContainsModel(PatientId modelId)
        {
            throw new NotImplementedException();
        }

        void IDataStorage<int, PatientId>.Remove(PatientId modelId)
        {
            throw new NotImplementedException();
        }

        void IDataStorage<int, PatientId>.Restore(PatientId modelId)
        {
            // The kernel is asked only when no info is cached; later calls reuse it until
            // UpdatePatientInfo replaces it.
            if (this._patientInfo == null)
            {     
               Actors actors = Imm2KernelAccess.Instance.GetActors();
               this._patientInfo = this.ParsePatientInfo(actors);
            }

            this.UpdateDataModel(modelId);
        }

        bool IDataStorage<int, PatientId>.CreateNew(int DataSignificance)
        {
            throw new NotImplementedException();
        }

        #endregion

        private void UpdateDataModel(PatientId modelId)
        {
            // Each update is sent with a new TransactionId.
            PatientUpdateCommand updateCommand = new PatientUpdateCommand(modelId, new TransactionId(), this._patientInfo);
            this._messenger.Send(updateCommand);
        }

        void Interface.IPatientStorageAdapter.UpdatePatientInfo(Actors actors)
        {
            this._patientInfo = this.ParsePatientInfo(actors);
            // The new info is not sent here; any later Restore sends it in its command.
            this._messenger.Send(new NorsaVel.DataStorage.Interface.StorageResetEvent<PatientId>());
        }

        /// <summary>
        /// All availible data are not in storage, new data is being created.
        /// </summary>
        private void UpdateCurrentDescriptors()
        {
            this._currentDescriptors.Clear();

            // The only descriptor is key 0, mapped to a new PatientId.
            this._currentDescriptors.Add(0, new PatientId());
        }

        private IxbeVel.Immittance.Interface.PatientInfo ParsePatientInfo(Actors actors)
        {
            Client patientInfo = actors.Client;
            // Patient fields come from the Client, and the initials come from the actors
            // themselves.
            return new IxbeVel.Immittance.Interface.PatientInfo(patientInfo.Id, patientInfo.LastName, patientInfo.FirstName, patientInfo.BirthDate, actors.UserInitials);
        }

        bool IDataStorage<int, PatientId>.Open(PatientId modelId)
        {
            throw new NotImplementedException();
        }

        IxbeVel.Immittance.Interface.EndEditingStatus IDataStorage<int, PatientId>.Close(PatientId modelId)
        {
            throw new NotImplementedException();
        }
    }
}
