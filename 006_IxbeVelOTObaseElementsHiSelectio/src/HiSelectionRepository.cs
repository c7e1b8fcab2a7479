/*
 * Supplies repositories that hand out command and read models for selection data, with one
 * concrete repository for each identifier type, HiSelectionIdL and HiSelectionIdR. The abstract
 * base connects the generic ModelRepository to the selection data store interface. It overrides
 * the two factory methods that the base calls to build models.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.OTObaseElements.HiSelectionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using System;

namespace IxbeVel.OTObaseElements.HiSelectionModel
{

    /// <summary>
    /// Registered under both its own interface and the generic command-model repository interface,
    /// so a lookup through either one resolves to this class.
    /// </summary>
    [RegisterType(typeof(IHiSelectionRepositoryL))]
    [RegisterType(typeof(ICommandModelRepository<HiSelectionIdL>))]
    public class HiSelectionRepositoryL : HiSelectionRepository<HiSelectionIdL>, IHiSelectionRepositoryL
    {
        public HiSelectionRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<HiSelectionIdL>> eventStreamFactory, IMessenger messenger, ILogger logger) : base(lazyResolver, eventStreamFactory, messenger, logger)
        {
        }
    }

    [RegisterType(typeof(IHiSelectionRepositoryR))]
    [RegisterType(typeof(ICommandModelRepository<HiSelectionIdR>))]
    public class HiSelectionRepositoryR : HiSelectionRepository<HiSelectionIdR>, IHiSelectionRepositoryR
    {
        public HiSelectionRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<HiSelectionIdR>> eventStreamFactory, IMessenger messenger, ILogger logger) : base(lazyResolver, eventStreamFactory, messenger, logger)
        {
        }
    }

    public abstract class HiSelectionRepository<TModelId> : ModelRepository<TModelId, DateTime, IHiSelectionCmdModel<TModelId>, IHiSelectionReadModel<TModelId>, HiSelectionData>, IHiSelectionRepository<TModelId>
        where TModelId : AggregateId
    {
        
        /// <summary>
        /// Hands the base the data store as a Type, not an instance, and that Type uses the same
        /// identifier type as this repository.
        /// </summary>
        public HiSelectionRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> eventStreamFactory, IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, typeof(IHiSelectionDataStore<TModelId>), messenger, logger)
        {
        }

        /// <summary>
        /// Builds the concrete command model, which in turn creates its own read model for the same
        /// id.
        /// </summary>
        protected override IHiSelectionCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> eventStream, IMessenger messenger, ILogger logger)
        {
            return new HiSelectionCmdModel<TModelId>(id, eventStream, logger);
        }

        /// <summary>
        /// Read models built here are separate instances from the ones created inside command
        /// models.
        /// </summary>
        protected override IHiSelectionReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            return new HiSelectionReadModel<TModelId>(id);
        }
    }
}
