/*
 * Keeps one RECD test data set as the current one, loading the newest stored test when it is built
 * and loading it again whenever the matching storage is reset. After a reload it sends a change
 * event carrying this controller's own id, so listeners can tell which controller changed.
 */
namespace IxbeVel.Pmm.RecdPresentation
{
    using System;
    using System.Collections.Generic;
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataStorage.Interface;
    using IxbeVel.Pmm.Interface;
    using IxbeVel.Pmm.RecdModel.Interface;
    using IxbeVel.Pmm.RecdPresentation.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using System.Linq;

    [RegisterType(typeof(ICurrentRecdController<>))]
    public class CurrentRecdController<TModelId> : ICurrentRecdController<TModelId>, ISingletonInScopeDependency where TModelId : ModelIdWithEarSide, new()
    {
        private readonly IMessenger _messenger;
        private readonly IRecdRepository<TModelId> _repository;
        private RecdTest _currentRearTestData;

        public Guid ControllerId { get; private set; }

        public RecdTest CurrentRecdData
        {
            get
            {
                // Falls back to an empty test, with no coupler type set and no measurements, so
                // callers get an object even when the field is null; each such read builds a new
                // empty object.
                return _currentRearTestData ?? new RecdTest(null, default(RecdCouplerType), null, new List<RecdMeasurement>());
            }
            private set
            {
                _currentRearTestData = value;
            }
        }

        public CurrentRecdController(IMessenger messenger, IRecdRepository<TModelId> repository)
        {
            _messenger = messenger;
            _repository = repository;
            ControllerId = Guid.NewGuid();
            // The first load assigns the property directly and sends no change event; only a later
            // storage reset notifies listeners.
            _messenger.Register<StorageResetEvent<TModelId>>(this, RecdStorageReset);
            CurrentRecdData = GetLatest();
        }

        private void RecdStorageReset(StorageResetEvent<TModelId> storageResetEvent)
        {
            SetCurrentRecdDataSet(GetLatest());
        }

        private void SetCurrentRecdDataSet(RecdTest recd)
        {
            CurrentRecdData = recd;
            _messenger.Send(new CurrentRecdChangedEvent<TModelId>(ControllerId));
        }

        private RecdTest GetLatest()
        {
            // Descriptors are keyed by date, so sorting them newest first and taking the first
            // entry picks the most recent test.
            var latest = _repository.GetDescriptors().OrderByDescending(x => x.Key).FirstOrDefault();
            // A default key/value pair means the descriptor list was empty; the repository then
            // creates a new test stamped with the current time instead of reading one.
            return latest.Equals(default(System.Collections.Generic.KeyValuePair<System.DateTime, TModelId>)) ? _repository.CreateNew(DateTime.Now).DataSet : _repository.GetReadModel(latest.Value).DataSet;
        }
    }
}
