/*
 * Serves models for one model-id type from local data storage, caching one command model per id
 * and handing out that model's default read model. A model is built lazily on first access: a new
 * event stream is created and initialized with a reset event, the factory delegate makes the
 * command model, the model is cached, and storage is asked to restore that id. Storage events keep
 * the cache in step: a reset drops every cached model, and an update restores only ids already
 * cached. Editing state and descriptors are passed straight through to storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace NorsaVel.DataModel {

	[RegisterType(typeof(IModelRepository<,,,>))]
	internal class ModelRepositoryImpl<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem>
		: IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel>, IGlobalSingletonDependency, ICommandModelRepository<TModelId>
		where TModelId : AggregateId
		where TIReadModel : class, IReadModel<TModelId, TDataId, TIDataItem>
		where TIDataItem : class
		where TICmdModel : class, ICommandModelAccess<TModelId, TDataId,TIReadModel, TIDataItem>,ICommandModel< TModelId, IDomainCommand<TModelId>>
	{
		private readonly IObjectFactory<IEventStream<TModelId>> _streamFactory;
		private readonly ILogger _log;
		private readonly IMessenger _messenger;
		/// <summary>
		/// Cache of built command models keyed by model id; entries are added only by CreateModel
		/// and removed by Destroy or a storage reset.
		/// </summary>
		private readonly Dictionary<TModelId, TICmdModel> _models = new Dictionary<TModelId, TICmdModel>();
		private IDataStorage<TModelId, TDataId> _dataStorage;
		private readonly Func<TModelId, IEventStream<TModelId>, IMessenger, ILogger, TICmdModel> _createCommandModel; 

		internal ModelRepositoryImpl(IObjectFactory<IEventStream<TModelId>> streamFactory, IDataStorage<TModelId, TDataId> dataStorage, IMessenger messenger, ILogger log, Func<TModelId, IEventStream<TModelId>, IMessenger, ILogger, TICmdModel> createCommandModel)
		{
			_createCommandModel = createCommandModel;
			_streamFactory = streamFactory;
			_dataStorage = dataStorage;
			_messenger = messenger;
			_log = log;
			// Subscribing in the constructor means storage events reach this instance from
			// creation on; the event type selects which HandleEvent overload runs.
			_messenger.Register<StorageResetEvent<TModelId>>(this, HandleEvent);
			_messenger.Register<StorageUpdatedEvent<TModelId>>(this, HandleEvent);
		}

		private void AddToModels(TModelId id, TICmdModel cmdModel)
		{
			_models.Add(id,cmdModel);
		}

		private void RemoveFromModels(TModelId id)
		{
			_models.Remove(id);
		}

		protected void InitializeStream(TModelId id, IEventStream<TModelId> stream)
		{
			// An empty event history plus a ResetEvent for the id starts each new stream from a
			// blank state.
			stream.Initialize(id, new IEvent<TModelId>[0], new ResetEvent<TModelId>(id));
		}
		
		public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver)
		{
			// A remote receiver can register for an id not yet built; the model is created here
			// without the ContainsModel check that GetCommandModel makes.
			if (!_models.ContainsKey(remoteStreamReceiver.ModelId))
			{
				CreateModel(remoteStreamReceiver.ModelId);
			}
			_models[remoteStreamReceiver.ModelId].RegisterRemoteStream(remoteStreamReceiver);
		}

		public void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents)
		{
			// Remote stream events flow out of this side, so receiving them is rejected.
			throw new InvalidOperationException ("This repository is the origin of events, and should not receive remoteStreamEvents");
		}

		/// <summary>
		/// The dynamic casts choose, at run time, the Process overload that matches both the
		/// command model's type and the command's type. An unknown id throws KeyNotFoundException
		/// through GetCommandModel.
		/// </summary>
		public void ProcessRemoteCommand(IDomainCommand<TModelId> cmd)
		{
            ((dynamic)GetCommandModel(cmd.AggregateId)).Process((dynamic)cmd);
		}
		
        private TICmdModel CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
        {
            return _createCommandModel(id, stream, messenger, logger);
        }

        public TIReadModel CreateNew(TDataId dataId)
		{
			// Storage creates the entry first, so that GetModelId can then map the new data id to
			// its model id.
			_dataStorage.CreateNew(dataId);
			var modelId = _dataStorage.GetModelId(dataId);

			return CreateModel(modelId);
		}

		private TIReadModel CreateModel(TModelId id)
		{
			if (!_models.ContainsKey(id))
			{
				var stream = _streamFactory.CreateInstance();
				InitializeStream(id, stream);
                TICmdModel cmdModel = CreateCommandModel(id, stream, _messenger, _log);
				AddToModels(id, cmdModel);
				// Runs after the model is cached, so the id is already in _models while storage
				// restores it.
				_dataStorage.Restore(id);
			}

			// For an id that is already cached nothing is rebuilt; the existing model's default
			// read model is returned.
			return _models[id].DefaultReadModel;
		}

		public TIReadModel GetReadModel(TModelId id)
		{
			if (!_models.ContainsKey(id))
			{
				// Unlike GetCommandModel, this builds a model even when storage does not report
				// the id.
				CreateModel(id);
			}

			return _models[id].DefaultReadModel;
		}

		[SuppressMessage("Gendarme.Rules.Smells", "AvoidComplexMethodsRule")]
		public TICmdModel GetCommandModel(TModelId modelId)
		{
			// Checks run in this order: a cached id returns at once; an uncached id is built only
			// if storage contains it, otherwise KeyNotFoundException is thrown; a cached null
			// entry throws InvalidOperationException.
			if (!_models.ContainsKey(modelId))
			{
				if (_dataStorage.ContainsModel(modelId))
				{
					CreateModel(modelId);
				}
				else
				{
					throw new KeyNotFoundException("ModelRepository says: No " + typeof(TICmdModel) + " found for this ID: " + modelId);
				}
			}

			if (_models[modelId] == null)
			{
				throw new InvalidOperationException("The " + typeof(TICmdModel) + " for this ID is null: " + modelId);
			}

			return _models[modelId];
		}

		/// <summary>
		/// Looks only at the cache and never builds a model; a null id or an uncached id returns
		/// false with model set to null.
		/// </summary>
		public bool TryGet(TModelId id, out TIReadModel model)
		{
			model = null;
			if (id == null)
			{
				return false;
			}

			TICmdModel cmdModel;
			if (!_models.TryGetValue(id, out cmdModel))
			{
				return false;
			}

			model = cmdModel.DefaultReadModel;
			return true;
		}

		ICommandModel<TModelId, IDomainCommand<TModelId>> ICommandModelRepository<TModelId>.GetCommandModel(TModelId modelId)
		{
			return GetCommandModel(modelId);
		}

		internal void HandleEvent(StorageResetEvent<TModelId> ev)
		{
			_models.Clear();
			// Sent after the cache is emptied, carrying a null id rather than the id of any one
			// model.
			_messenger.Send(new RepositoryContentChangedEvent<TModelId>(null));
		}

		internal void HandleEvent(StorageUpdatedEvent<TModelId> ev)
		{
			foreach (var updatedModel in ev.UpdatedModels)
			{
				// Ids not in the cache are skipped; CreateModel restores each id when it builds
				// it, so these pick up storage data on first access.
				if (_models.ContainsKey(updatedModel))
				{
					_dataStorage.Restore(updatedModel);
				}
			}
		}

		public bool OpenForEditing(TModelId id)
		{
			return _dataStorage.Open(id);
		}

		public bool EndEditing(TModelId id)
		{
			return _dataStorage.Close(id);
		}

		public IDictionary<TDataId, TModelId> GetDescriptors()
		{
			return _dataStorage.GetDescriptors();
		}

		public void Destroy(TModelId id)
		{
			// Only the cache entry is removed and storage is untouched. A missing id is ignored,
			// because Dictionary.Remove returns false rather than throwing. A later GetReadModel
			// builds the model anew.
			RemoveFromModels(id);
		}
	}

}
