/*
 * Supplies the repository for TeOaeRId aggregates, which is the R counterpart of TeOaeRepositoryL.
 * The ModelRepository base stores the constructor's dependencies, uses ITeSeDataStorage<TeOaeRId>
 * as the storage interface type, and obtains command and read models through the two overrides.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Oae.DraveTo.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.Common;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.TeSeModel
{
    /// <summary>
    /// Both registrations are needed: the open generic one is shared by all four repositories, and
    /// the closed ICommandModelRepository&lt;TeOaeRId&gt; one is specific to this id type.
    /// </summary>
    [RegisterType(typeof(ITeSeRepository<>))]
    [RegisterType(typeof(ICommandModelRepository<TeOaeRId>))]
    public class TeOaeRepositoryR : ModelRepository<TeOaeRId, DateTime, ITeSeCmdModel<TeOaeRId>,
        ITeSeReadModel<TeOaeRId>, TeSe<TeOaeRId>>, ITeSeRepository<TeOaeRId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// The storage interface type is fixed here, so callers do not choose it.
        /// </summary>
        public TeOaeRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TeOaeRId>> streamFactory, IMessenger messenger,
            ILogger logger)
            : base(lazyResolver, streamFactory, typeof(ITeSeDataStorage<TeOaeRId>), messenger, logger)
        {
        }

        protected override ITeSeCmdModel<TeOaeRId> CreateCommandModel(TeOaeRId id, IEventStream<TeOaeRId> stream,
            IMessenger messenger, ILogger logger)
        {
            // The model receives the stream and logger; its read model is created inside TeSeModel
            // for the same id.
            return new TeSeModel<TeOaeRId>(id, stream, logger);
        }

        protected override ITeSeReadModel<TeOaeRId> CreateReadModel(TeOaeRId id, ILogger logger)
        {
            // The read model is built from the id alone.
            return new TeSeReadModel<TeOaeRId>(id);
        }

    }
}
