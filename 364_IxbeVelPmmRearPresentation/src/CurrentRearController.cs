namespace IxbeVel.Pmm.RearPresentation
{
    using System;
    using System.Collections.Generic;

    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataStorage.Interface;
    using IxbeVel.Pmm.RearModel.Interface;
    using IxbeVel.Pmm.RearPresentation.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    using RearTest = IxbeVel.Pmm.RearModel.Interface.RearTest;

    [RegisterType(typeof(ICurrentRearController<>))]
    public class CurrentRearController<T> : ICurrentRearController<T>, ISingletonInScopeDependency where T : AggregateId
    {
        /// <summary>
        ///     The controller id.
        /// </summary>
        public Guid ControllerId
        {
            get;
            private set;
        }

        /// <summary>
        ///     Gets the current rear set from different sources.
        /// </summary>
        public RearTest CurrentRearData
        {
            get
            {
                // Never returns null: until a test is loaded or after the repository returns null,
                // callers get an empty RearTest with no measurements, so they can read it without
                // null checks.
                return this._currentRearTestData ?? new RearTest(null, new List<RearMeasurement>(), null, null);
            }

            private set
            {
                this._currentRearTestData = value;
            }
        }

        /// <summary>
        ///     The messenger.
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>
        ///     The repository.
        /// </summary>
        private readonly IRearRepository<T> _repository;

        /// <summary>
        ///     The currently selected rear.
        /// </summary>
        private RearTest _currentRearTestData;

        public CurrentRearController(IMessenger messenger, IRearRepository<T> repository)
        {
            this._messenger = messenger;
            this._repository = repository;
            this.ControllerId = Guid.NewGuid();
            // Registered before the first load so a storage reset arriving during construction is
            // not missed; the handler reloads and announces the change.
            this._messenger.Register<StorageResetEvent<T>>(this, this.RearStorageReset);
            // The initial load goes through the setter directly, so no CurrentRearChangedEvent is
            // sent at construction; listeners only hear about later changes.
            this.CurrentRearData = this._repository.GetLatest();
        }

        /// <summary>
        ///     Sets the current rear data set.
        ///     Sends the change event.
        /// </summary>
        /// <param name="rear">the rear</param>
        private void SetCurrentRearDataSet(RearTest rear)
        {
            this.CurrentRearData = rear;
            // The event carries this instance's ControllerId rather than the data, so receivers
            // can tell which controller changed and read CurrentRearData themselves.
            this._messenger.Send(new CurrentRearChangedEvent<T>(this.ControllerId));
        }

        /// <summary>
        ///     When the rear storage is reset.
        /// </summary>
        /// <param name="ev">the event</param>
        private void RearStorageReset(StorageResetEvent<T> ev)
        {
            // A reset always reloads the latest stored test and sends a change event, even when
            // the reloaded test is the same as before.
            this.SetCurrentRearDataSet(_repository.GetLatest());
        }
    }
}
