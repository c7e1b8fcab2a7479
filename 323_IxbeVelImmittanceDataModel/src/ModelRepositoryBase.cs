/*
 * Base repository for immittance models that adds storage operations and change notification to
 * ModelRepository. It registers itself with the messenger for StorageExtendedEvent and answers
 * each one by sending a RepositoryContentChangedEvent, so listeners learn that the repository's
 * contents changed. Ending editing and removal go straight to the data storage. Removal also
 * destroys the in-memory model through the base class.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DataModel
{

    public abstract class ModelRepositoryBase<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem, TITest, TTest> :
        ModelRepository<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem>
        where TModelId : AggregateId
        where TICmdModel : class, ICommandModelAccess<TModelId, TDataId, TIReadModel, TIDataItem>,
        ICommandModel<TModelId, IDomainCommand<TModelId>>
        where TIReadModel : class, IImmittanceReadModel<TITest, TModelId, TDataId, TIDataItem>
        where TIDataItem : System.Collections.Generic.List<TTest>, new()
        where TITest : class, ITest, ICloneable
        where TTest : class, ICloneable, TITest
    {

        private readonly IObjectFactory<IEventStream<TModelId>> _streamFactory;
        private readonly IMessenger _messenger;
        private readonly ILogger _log;
        private readonly IDataStorage<TModelId> _dataStorage;

        protected ModelRepositoryBase(Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> streamFactory, IDataStorage<TModelId> dataStorage, IMessenger messenger, ILogger log) : base(lazyResolver, streamFactory, typeof(IDataStorage<TModelId>), messenger, log)
        {
            _streamFactory = streamFactory;
            _messenger = messenger;
            _log = log;
            _dataStorage = dataStorage;
            // Registering in the constructor means notifications are handled from the moment the
            // repository exists, with the repository itself as the recipient.
            _messenger.Register<StorageExtendedEvent<TModelId>>(this, HandleEvent);
        }

        public EndEditingStatus EndEditingForImmittance(TModelId id)
        {
            return _dataStorage.CloseImmittance(id);
        }

        public void Remove(TModelId id)
        {
            // Storage is removed first, so if that call throws, Destroy is not reached and the
            // in-memory model stays.
            _dataStorage.Remove(id);
            Destroy(id);
        }

        private void HandleEvent(StorageExtendedEvent<TModelId> ev)
        {
            // The event carries default(TModelId), which is null because TModelId is a class. It
            // therefore names no single model, and every storage extension is reported as a
            // general content change.
            _messenger.Send(new NorsaVel.DataModel.Interface.RepositoryContentChangedEvent<TModelId>(default(TModelId)));
        }

        public string DebugString { get; set; }

    }

}
