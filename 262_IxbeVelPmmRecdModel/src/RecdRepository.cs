/*
 * Repositories that create Recd command and read models for ids that derive from
 * ModelIdWithEarSide. The abstract base passes the lazy resolver, stream factory, storage
 * interface type, messenger and logger to ModelRepository and supplies the two factory overrides.
 * The L and R subclasses each fix the id type and the matching IRecdDataStorage interface. Their
 * attributes register each subclass under both the Recd repository interface and the command model
 * repository interface for its id type.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.GndRecdDataStore.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RecdModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.Pmm.RecdModel
{
    public abstract class RecdRepository<TModelId> : ModelRepository<TModelId, DateTime, IRecdCmdModel<TModelId>, IRecdReadModel<TModelId>, RecdTest>,
		IRecdRepository<TModelId>
		where TModelId : ModelIdWithEarSide, new()
	{
        public RecdRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> streamFactory, Type dataStorageIfType,
            IMessenger messenger, ILogger log) 
            : base(lazyResolver, streamFactory, dataStorageIfType, messenger, log)
        {
            ;
        }

        protected override IRecdCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
        {
            // The command model builds its own read model internally, so it does not use one from
            // CreateReadModel.
            return new RecdCmdModel<TModelId>(id, stream, logger);
        }

        protected override IRecdReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            // A standalone read model is created from the id alone, separate from the one held
            // inside any command model.
            return new RecdReadModel<TModelId>(id);
        }
    }

	/// <summary>
	/// Both attributes map to this class for RecdLId, so resolving either interface yields
	/// RecdRepositoryL.
	/// </summary>
	[RegisterType(typeof(IRecdRepository<RecdLId>))]
	[RegisterType(typeof(ICommandModelRepository<RecdLId>))]
	public class RecdRepositoryL : RecdRepository<RecdLId>
	{
		/// <summary>
		/// Passes IRecdDataStorage&lt;RecdLId&gt; as the storage interface type, so the base uses
		/// storage matching this id type.
		/// </summary>
		public RecdRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<RecdLId>> streamFactory,
            IMessenger messenger, ILogger log) 
			: base(lazyResolver, streamFactory, typeof(IRecdDataStorage<RecdLId>), messenger, log)
		{
			;
		}
	}
	/// <summary>
	/// These registrations do the same for RecdRId with RecdRepositoryR.
	/// </summary>
	[RegisterType(typeof(IRecdRepository<RecdRId>))]
	[RegisterType(typeof(ICommandModelRepository<RecdRId>))]
	public class RecdRepositoryR : RecdRepository<RecdRId>
	{
		public RecdRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<RecdRId>> streamFactory, 
            IMessenger messenger, ILogger log) 
			: base(lazyResolver, streamFactory, typeof(IRecdDataStorage<RecdRId>), messenger, log)
		{
			;
		}
	}
}
