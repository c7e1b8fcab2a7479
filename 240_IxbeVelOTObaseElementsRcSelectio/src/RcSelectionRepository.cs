/*
 * Supplies RcSelection command and read models through a ModelRepository base class. The DI
 * container registers it under both IRcSelectionRepository and the generic ICommandModelRepository
 * for RcSelectionId, and it is marked as a global singleton dependency. The constructor passes the
 * lazy resolver, event stream factory, messenger and logger to the base. The two overrides below
 * create the concrete model types for that base.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.RcSelectionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.OTObaseElements.RcSelectionModel
{
    [RegisterType(typeof(IRcSelectionRepository))]
    [RegisterType(typeof(ICommandModelRepository<RcSelectionId>))]
    public class RcSelectionRepository : ModelRepository<RcSelectionId, DateTime, IRcSelectionCmdModel, IRcSelectionReadModel, RcSelectionData>,
        IRcSelectionRepository, IGlobalSingletonDependency
    {

        /// <summary>
        /// The data store is passed as a Type, IRcSelectionDataStore, not as an instance, so the
        /// base class resolves it.
        /// </summary>
        public RcSelectionRepository(ILazyResolve lazyResolver, 
                                     IObjectFactory<IEventStream<RcSelectionId>> eventStreamFactory,
                                     IMessenger messenger, 
                                     ILogger logger) 
            : base(lazyResolver, eventStreamFactory, typeof(IRcSelectionDataStore), messenger, logger) {}



        protected override IRcSelectionCmdModel CreateCommandModel(RcSelectionId id, IEventStream<RcSelectionId> stream,
            IMessenger messenger, ILogger logger)
        {
            // Each call builds a new command model around the given stream, and that model creates
            // its own read model.
            return new RcSelectionCmdModel(id, stream, logger);
        }

        protected override IRcSelectionReadModel CreateReadModel(RcSelectionId id, ILogger logger)
        {
            // Returns a new read model that holds only the id.
            return new RcSelectionReadModel(id);
        }

    }
}
