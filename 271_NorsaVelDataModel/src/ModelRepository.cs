/*
 * Picks, once per construction, where a repository's models live, and forwards every public call
 * to that choice. If no data-model configuration resolves, or the configuration marks the model-id
 * type as local, a ModelRepositoryImpl backed by a resolved data storage serves the calls.
 * Otherwise a ModelRepositoryProxy reaches a remote location through remote calls. Subclasses
 * supply two factory methods: the command-model factory goes to the local implementation and the
 * read-model factory goes to the proxy. _implementation is assigned only in the constructor, so
 * the choice holds for the instance's lifetime.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;

namespace NorsaVel.DataModel
{
	[RegisterType(typeof(IModelRepository<,,,>))]
	public abstract class ModelRepository<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem>
		: IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel>, IGlobalSingletonDependency, ICommandModelRepository<TModelId>
		where TModelId : AggregateId
		where TIReadModel : class, IReadModel<TModelId, TDataId, TIDataItem>
		where TIDataItem : class
		where TICmdModel : class, ICommandModelAccess<TModelId, TDataId,TIReadModel, TIDataItem>, ICommandModel<TModelId, IDomainCommand<TModelId>>
	
	{
		/// <summary>
		/// Target of all forwarded calls; it holds either the local implementation or the proxy.
		/// </summary>
		private IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel> _implementation;
		/// <summary>
		/// Set only in local mode and left null otherwise; Destroy tests it to tell the two modes
		/// apart.
		/// </summary>
		private readonly ModelRepositoryImpl<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem> _eventHandlerImpl;

		protected ModelRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> streamFactory, Type dataStorageIfType, IMessenger messenger, ILogger log)
		{
			var dataModelConfiguration = lazyResolver.TryResolve<IDataModelConfiguration>();

			// A null configuration counts as local, so without any configuration the repository
			// always uses local storage.
			if (dataModelConfiguration == null || dataModelConfiguration.IsLocal<TModelId>())
			{
				// dataStorageIfType must be assignable to IDataStorage for these exact TModelId
				// and TDataId arguments; a storage interface for a different id pair throws
				// ArgumentException here, before anything is resolved.
				if (!typeof (IDataStorage<TModelId, TDataId>).IsAssignableFrom(dataStorageIfType))
				{
					throw new ArgumentException(string.Format("The type of IDataStorage ({0}) must inherit {1}", dataStorageIfType, typeof (IDataStorage<TModelId, TDataId>)));
				}
				var dataStorage = (IDataStorage<TModelId, TDataId>)lazyResolver.Resolve(dataStorageIfType);
				// Passing CreateCommandModel as a delegate lets the implementation build
				// subclass-specific command models without knowing the subclass.
				_eventHandlerImpl = new ModelRepositoryImpl<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem>(streamFactory, dataStorage, messenger, log, CreateCommandModel);
				_implementation = _eventHandlerImpl;
			}
			else
			{
				var proxyMessenger = lazyResolver.Resolve<IProxyMessenger>();

				// Finds a RegisterTypeAttribute declared directly on the concrete subclass whose
				// registered type is assignable to IModelRepository for these type arguments, and
				// passes that type to the proxy. Because inherit is false, an attribute declared
				// only on a base class is not found.
				Type registeredType_IModelRepository = ((RegisterTypeAttribute)GetType().GetCustomAttributes(typeof(RegisterTypeAttribute), false).Where(x => x is RegisterTypeAttribute && typeof(IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel>).IsAssignableFrom(((RegisterTypeAttribute) x).RegisteredType)).FirstOrDefault()).RegisteredType;

				var remoteCallClient = lazyResolver.Resolve<IRemoteCallClient>();
				var rebusRemoteCallServer = lazyResolver.Resolve<IRebusRemoteCallServer>();

				// Reached only when a configuration exists, because a null configuration takes the
				// local branch.
				string remoteLocation = dataModelConfiguration.GetRemoteLocation<TModelId>();
                _implementation = new ModelRepositoryProxy<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem>(
                    remoteLocation, remoteCallClient,rebusRemoteCallServer.CallQueue, 
					registeredType_IModelRepository, streamFactory, proxyMessenger, log, CreateReadModel);
			}
		}

		/// <summary>
		/// Called by the local implementation whenever it builds a model for an id not yet cached;
		/// remote mode does not use it.
		/// </summary>
		protected abstract TICmdModel CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger);

		protected abstract TIReadModel CreateReadModel(TModelId id, ILogger logger);
		
		public TIReadModel CreateNew(TDataId dataId)
		{
			return _implementation.CreateNew(dataId);
		}

		public TIReadModel GetReadModel(TModelId id)
		{
			return _implementation.GetReadModel(id);
		}

		public TICmdModel GetCommandModel(TModelId modelId)
		{
			return _implementation.GetCommandModel(modelId);
		}

		public bool TryGet(TModelId id, out TIReadModel model)
		{
			return _implementation.TryGet(id, out model);
		}

		/// <summary>
		/// The cast requires the selected implementation to also implement ICommandModelRepository;
		/// ModelRepositoryImpl does.
		/// </summary>
		ICommandModel<TModelId, IDomainCommand<TModelId>> ICommandModelRepository<TModelId>.GetCommandModel(TModelId modelId)
		{
            return ((ICommandModelRepository<TModelId>)_implementation).GetCommandModel(modelId);
		}

		public bool OpenForEditing(TModelId id)
		{
			return _implementation.OpenForEditing(id);
		}

		public bool EndEditing(TModelId id)
		{
			return _implementation.EndEditing(id);
		}

		public IDictionary<TDataId, TModelId> GetDescriptors()
		{
			return _implementation.GetDescriptors();
		}
		
		public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver)
		{
			_implementation.RegisterRemoteStream(remoteStreamReceiver);
		}

		public void HandleRemoteStreamEvents(RemoteStreamEvents<TModelId> remoteStreamEvents)
		{
			_implementation.HandleRemoteStreamEvents(remoteStreamEvents);
		}

		public void ProcessRemoteCommand(IDomainCommand<TModelId> cmd)
		{
			_implementation.ProcessRemoteCommand(cmd);
		}
		
        /// <summary>
        /// Locally this only drops the id from the in-memory cache. Otherwise the cast to
        /// ModelRepositoryProxy holds, because the constructor leaves _eventHandlerImpl null only
        /// when it builds the proxy.
        /// </summary>
        public void Destroy(TModelId id)
        {
			// Goes to the chosen implementation, local or proxy.
			if (_eventHandlerImpl != null)
			{
				_eventHandlerImpl.Destroy(id);
			}
			else
			{
				((ModelRepositoryProxy<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem>)_implementation).Destroy(id);
			}
        }

        private readonly Dictionary<TModelId, TICmdModel> _models = new Dictionary<TModelId, TICmdModel>();
		
    }
}
