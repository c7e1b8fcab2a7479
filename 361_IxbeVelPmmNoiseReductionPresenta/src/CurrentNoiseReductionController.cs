/*
 * Tracks the most recent noise reduction test for one aggregate type and keeps it current. The
 * constructor loads it from the repository and then subscribes to storage reset events. On each
 * reset the test is reloaded and a change event carrying this controller's id is sent. Readers
 * never get null, because a missing test is replaced by an empty one.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation
{
    [RegisterType(typeof(ICurrentNoiseReductionController<>))]
    public class CurrentNoiseReductionController<T> : ICurrentNoiseReductionController<T>, ISingletonInScopeDependency where T : AggregateId
    {
        private readonly IMessenger _messenger;
        private readonly INoiseReductionRepository<T> _repository;
        private NoiseReductionTest _currentNoiseReductionData;
        public CurrentNoiseReductionController(IMessenger messenger, INoiseReductionRepository<T> repository)
        {
            _messenger = messenger;
            _repository = repository;
            // The fresh id tags every change event from this instance, so listeners can tell which
            // controller sent it.
            ControllerId = Guid.NewGuid();

            CurrentNoiseReductionData = _repository.GetLatest();

            messenger.Register<StorageResetEvent<T>>(this, NoiseReductionStorageReset);
        }

        void NoiseReductionStorageReset(StorageResetEvent<T> obj)
        {
            CurrentNoiseReductionData = _repository.GetLatest();
            // The reload comes before the send, so handlers of the event read the new data.
            _messenger.Send(new CurrentNoiseReductionChangedEvent<T>(ControllerId));
        }

        public Guid ControllerId { get; private set; }

        public NoiseReductionTest CurrentNoiseReductionData
        {
            // When the repository gave null, each read builds a new empty test, so two reads are
            // not the same object.
            get { return _currentNoiseReductionData ?? new NoiseReductionTest(null, new List<NoiseReductionMeasurement>()); }
            private set { _currentNoiseReductionData = value; }
        }
    }
}
