/*
 * Tracks which read model is currently selected for one model-id type and keeps listeners told
 * about it. The selection is chosen lazily: the descriptor with the greatest data id wins, or a
 * new model is created when there are none. Repository change notifications come from the local
 * messenger, or from a proxy messenger when configuration marks the model as remote. A change with
 * no aggregate id drops the selection and announces a default one. Any other change is forwarded
 * as a content change for that aggregate. The DateTime variant uses the current local time as the
 * data id of new models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace NorsaVel.DataModel
{
    public abstract class ModelController<TModelId, TIReadModel> : ModelController<TModelId, DateTime, TIReadModel>
        where TModelId : AggregateId
        where TIReadModel : class, IReadModel<TModelId, DateTime>
    {
        public ModelController(IMessenger messenger, IModelRepository<TModelId, DateTime, TIReadModel> repository, ILogger logger) : base(messenger, repository, logger)
        {
        }

        public ModelController(ILazyResolve lazyResolver, IMessenger messenger, IModelRepository<TModelId, DateTime, TIReadModel> repository, ILogger logger) : base(lazyResolver, messenger, repository, logger)
        {
        }

        /// <summary>
        /// New models are keyed by creation time, so the newest sorts last and is picked by
        /// GetMostImportantModel.
        /// </summary>
        public override DateTime GetNewDataId() => DateTime.Now;
    }

    ///<exclude />
    public abstract class ModelController<TModelId, TIDataId, TIReadModel> : IModelController<TModelId, TIReadModel>
        where TModelId : AggregateId
        where TIReadModel : class, IReadModel<TModelId, TIDataId>
    {
        private readonly IMessenger _messenger;
        private readonly IModelRepository<TModelId, TIDataId, TIReadModel> _repository;
        private readonly ILogger _logger;
        private TIReadModel _selectedModel;
        private IDataModelConfiguration _dataModelConfiguration;
        private readonly IProxyMessenger _proxyMessenger;

        public abstract TIDataId GetNewDataId();

        public Guid ControllerId { get; }

        /// <summary>
        /// Without a resolver no configuration is looked up, so the model is treated as local.
        /// </summary>
        public ModelController(IMessenger messenger, IModelRepository<TModelId, TIDataId, TIReadModel> repository, ILogger logger) : this(null, messenger, repository, logger)
        {
        }

        public ModelController(ILazyResolve lazyResolver, IMessenger messenger, IModelRepository<TModelId, TIDataId, TIReadModel> repository, ILogger logger)
        {
            _messenger = messenger;
            _repository = repository;
            _logger = logger;
            ControllerId = Guid.NewGuid();
            if (lazyResolver != null)
            {
                _dataModelConfiguration = lazyResolver.TryResolve<IDataModelConfiguration>();
            }

            // The else branch is reached only when configuration was resolved, which requires a
            // non-null lazyResolver, so resolving IProxyMessenger there cannot dereference null.
            if (_dataModelConfiguration == null || _dataModelConfiguration.IsLocal<TModelId>())
            {
                _messenger.Register<RepositoryContentChangedEvent<TModelId>>(this, StorageReset);
            }
            else
            {
                _proxyMessenger = lazyResolver.Resolve<IProxyMessenger>();
                _proxyMessenger.Register<RepositoryContentChangedEvent<TModelId>>(this, StorageReset);
            }

            // Announces a default id with this controller's id, so listeners start from "nothing
            // selected" before the first lazy selection.
            _messenger.Send(new SelectedModelChangedEvent<TModelId>(ControllerId, default(TModelId)));
        }

        public TIReadModel SelectedModel
        {
            // The first read runs GetMostImportantModel and caches the result until StorageReset
            // clears it.
            get { return _selectedModel ?? (_selectedModel = GetMostImportantModel()); }
        }

        /// <summary>
        /// Reading this may create a new model through the repository when none exist yet.
        /// </summary>
        public TModelId SelectedModelId => SelectedModel.ModelId;

        public AggregateId SelectedAggregateId => SelectedModelId;

        private void StorageReset(RepositoryContentChangedEvent<TModelId> repositoryContentChangedEvent)
        {
            // A null aggregate id stands for a change to the whole repository, so the cached
            // selection is dropped and re-chosen on the next read.
            if (repositoryContentChangedEvent.AggregateId == null)
            {
                _selectedModel = default(TIReadModel);
                _logger.WriteVerbose($"RepositoryContentChangedEvent, Model = {typeof(TModelId)}");
                _messenger.Send(new SelectedModelChangedEvent<TModelId>(ControllerId, default(TModelId)));
            }
            else
            {
                // A change to a single aggregate keeps the selection and is passed on only as a
                // content change.
                _messenger.Send(new ModelContentChangedEvent<TModelId>(repositoryContentChangedEvent.AggregateId));
            }
        }


        /// <summary>
        /// Example: descriptors {10:00 → A, 12:00 → B} sort descending by key, so B's read model is
        /// returned. An empty dictionary yields the default pair and triggers CreateNew.
        /// </summary>
        public virtual TIReadModel GetMostImportantModel()
        {
            var descriptors = _repository.GetDescriptors();
            var latestDescriptor =
                descriptors.OrderByDescending(x => x.Key).FirstOrDefault();
            _logger.WriteVerbose($"No of Descriptors = {descriptors.Count}, LatesDescriptor = {latestDescriptor.Key} , {latestDescriptor.Value}");
            // FirstOrDefault on an empty sequence gives the default pair, which this comparison
            // detects.
            if (latestDescriptor.Equals(default(KeyValuePair<TIDataId, TModelId>)))
            {
                _logger.WriteVerbose("CreateNew is called");
                return _repository.CreateNew(GetNewDataId());
            }

            return _repository.GetReadModel(latestDescriptor.Value);
        }
    }
}
