/*
 * Holds the current FreeStyle test for one aggregate type T and republishes it when storage is
 * reset. The constructor loads the latest test from the repository and subscribes to
 * StorageResetEvent<T> through the messenger. On each reset the latest test is reloaded and a
 * CurrentFreeStyleChangedEvent<T> carrying this controller's ControllerId is sent, so listeners
 * know to re-read CurrentFreeStyleData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStylePresentation {
    [RegisterType(typeof (ICurrentFreeStyleController<>))]
    public class CurrentFreeStyleController<T> : ICurrentFreeStyleController<T>, ISingletonInScopeDependency where T : AggregateId {
        private readonly IMessenger _messenger;
        private readonly IFreeStyleRepository<T> _repository;

        #region ICurrentFreeStyleController<T> Members

        /// <summary>
        /// A new random value per instance, sent with each change event so receivers can tell which
        /// controller raised it.
        /// </summary>
        public Guid ControllerId { get; private set; }
        public FreeStyleTest CurrentFreeStyleData {
            // Never returns null: if nothing is loaded, callers get a fresh empty test with a null
            // first argument and no measurements.
            get { return _currentFreeStyleData ?? new FreeStyleTest(null, new List<FreeStyleMeasurement>()); }
            private set { _currentFreeStyleData = value; }
        }

        #endregion

        private FreeStyleTest _currentFreeStyleData;

        public CurrentFreeStyleController(IMessenger messenger, IFreeStyleRepository<T> repository) {
            _messenger = messenger;
            _repository = repository;
            ControllerId = Guid.NewGuid();
            _messenger.Register<StorageResetEvent<T>>(this, FreeStyleStorageReset);
            _repository.GetDescriptors().OrderByDescending(x => x.Key).FirstOrDefault();
            CurrentFreeStyleData = _repository.GetLatest();
        }

        private void FreeStyleStorageReset(StorageResetEvent<T> ev) {
            SetCurrentFreeStyleDataSet(_repository.GetLatest());
        }


        private void SetCurrentFreeStyleDataSet(FreeStyleTest freeStyle) {
            CurrentFreeStyleData = freeStyle;
            _messenger.Send(new CurrentFreeStyleChangedEvent<T>(ControllerId));
        }
    }
}
