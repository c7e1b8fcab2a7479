/*
 * Supplies the repository for TeOaeLId aggregates, pairing the ModelRepository base with TeSe
 * command and read models and with the ITeSeDataStorage<TeOaeLId> storage interface. The base
 * keeps the constructor's dependencies and calls the two overrides whenever it needs a model for
 * an id. Apart from the id type and the storage interface, it matches the Se repositories.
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
    /// Registration covers both the open ITeSeRepository&lt;&gt; and the closed
    /// ICommandModelRepository&lt;TeOaeLId&gt;.
    /// </summary>
    [RegisterType(typeof(ITeSeRepository<>))]
    [RegisterType(typeof(ICommandModelRepository<TeOaeLId>))]
    public class TeOaeRepositoryL : ModelRepository<TeOaeLId, DateTime, ITeSeCmdModel<TeOaeLId>,
        ITeSeReadModel<TeOaeLId>, TeSe<TeOaeLId>>, ITeSeRepository<TeOaeLId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Unlike the Se repositories, this one hands the base the ITeSeDataStorage interface type.
        /// </summary>
        public TeOaeRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TeOaeLId>> streamFactory,
            IMessenger messenger, ILogger logger)
            : base(lazyResolver, streamFactory, typeof(ITeSeDataStorage<TeOaeLId>), messenger, logger)
        {
        }

        protected override ITeSeCmdModel<TeOaeLId> CreateCommandModel(TeOaeLId id, IEventStream<TeOaeLId> stream,
            IMessenger messenger, ILogger logger)
        {
            // The returned model is tied to the supplied event stream and carries its own read
            // model for the same id.
            return new TeSeModel<TeOaeLId>(id, stream, logger);
        }

        protected override ITeSeReadModel<TeOaeLId> CreateReadModel(TeOaeLId id, ILogger logger)
        {
            // Only the id is used to build the read model.
            return new TeSeReadModel<TeOaeLId>(id);
        }

    }
}
