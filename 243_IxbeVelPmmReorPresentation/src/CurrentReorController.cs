/*
 * Keeps the newest ReorTest from the repository as the current data for one model id type. It
 * loads that test when it is built, then reloads it each time the messenger delivers a
 * StorageResetEvent for the same type. Each reload sends a CurrentReorChangedEvent.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReorModel.Interface;
using IxbeVel.Pmm.ReorPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Pmm.ReorPresentation
{
    [RegisterType(typeof (ICurrentReorController<>))]
    public class CurrentReorController<TModelId> : ICurrentReorController<TModelId>, ISingletonInScopeDependency
        where TModelId : ModelIdWithEarSide, new()
    {
        #region Fields
        private readonly IMessenger _messenger;
        private readonly IReorRepository<TModelId> _reorRepository;
        #endregion
        #region Properties
        public Guid ControllerId { get; private set; }
        public ReorTest CurrentReorData { get; private set; }
        #endregion
        #region Construction
        public CurrentReorController(IMessenger messenger, IReorRepository<TModelId> reorRepository) {
            _messenger = messenger;
            _reorRepository = reorRepository;

            // A new Guid per instance, sent with each change event, lets receivers tell which
            // controller changed.
            ControllerId = Guid.NewGuid();

            // The first load sends no change event; only resets do.
            CurrentReorData = _reorRepository.GetLatest();

            messenger.Register<StorageResetEvent<TModelId>>(this, ReorStorageReset);
        }

        private void ReorStorageReset(StorageResetEvent<TModelId> obj) {
            SetCurrentREORData(_reorRepository.GetLatest());
        }
        #endregion

        #region Methods
        /// <summary>
        /// The value is set before the event is sent, so handlers that read CurrentReorData see the
        /// new test.
        /// </summary>
        private void SetCurrentREORData(ReorTest reor) {
            CurrentReorData = reor;
            _messenger.Send(new CurrentReorChangedEvent<TModelId>(ControllerId));
        }
        #endregion
    }
}
