/*
 * Keeps the most recent ReurTest data set from the repository for model type T available as
 * CurrentReurData. The constructor loads it once and subscribes to storage-reset messages; each
 * reset reloads the latest entry and broadcasts a change event tagged with this instance's
 * ControllerId.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReurModel.Interface;
using IxbeVel.Pmm.ReurPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Pmm.ReurPresentation
{
    [RegisterType(typeof(ICurrentReurController<>))]
    public class CurrentReurController<T> : ICurrentReurController<T>, ISingletonInScopeDependency
        where T : ModelIdWithEarSide, new()
    {
        private readonly IMessenger _messenger;
        private readonly IReurRepository<T> _repository;

        public Guid ControllerId { get; private set; }
        public ReurTest CurrentReurData { get; private set; }

        public CurrentReurController(
            IMessenger messenger,
            IReurRepository<T> repository)
        {
            _messenger = messenger;
            _repository = repository;
            
            ControllerId = Guid.NewGuid();
            _messenger.Register<StorageResetEvent<T>>(this, ReurStorageReset);

            // Null when the repository returns no latest entry; this initial load sends no change
            // event.
            CurrentReurData = _repository.GetLatest()?.DataSet;
        }

        private void ReurStorageReset(StorageResetEvent<T> ev)
        {
            SetCurrentReurDataSet(_repository.GetLatest()?.DataSet);
        }

        private void SetCurrentReurDataSet(ReurTest reur)
        {
            CurrentReurData = reur;
            // Sent after the assignment, so handlers that read CurrentReurData see the new value.
            _messenger.Send(new CurrentReurChangedEvent<T>(ControllerId));
        }
    }
}
