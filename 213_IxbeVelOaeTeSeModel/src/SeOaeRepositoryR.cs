/*
 * Supplies the repository for SeOaeRId aggregates in the same way as the L variant, differing only
 * in the id type. The generic ModelRepository base holds the dependencies passed to the
 * constructor and uses the two overrides to create command and read models for a given id, backed
 * by ISeDataStorage<SeOaeRId>.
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
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.TeSeModel
{
    /// <summary>
    /// The open generic ITeSeRepository&lt;&gt; registration is shared with the other three
    /// id-specific repositories; the closed ICommandModelRepository registration is what tells them
    /// apart.
    /// </summary>
    [RegisterType(typeof(ITeSeRepository<>))]
    [RegisterType(typeof(ICommandModelRepository<SeOaeRId>))]
    public class SeOaeRepositoryR : ModelRepository<SeOaeRId, DateTime, ITeSeCmdModel<SeOaeRId>,
        ITeSeReadModel<SeOaeRId>, TeSe<SeOaeRId>>, ITeSeRepository<SeOaeRId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// The base gets the storage as the Type of ISeDataStorage&lt;SeOaeRId&gt;, which keeps
        /// this class on the Se storage path.
        /// </summary>
        public SeOaeRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<SeOaeRId>> streamFactory,
            IMessenger messenger, ILogger logger)
            : base(lazyResolver, streamFactory, typeof(ISeDataStorage<SeOaeRId>), messenger, logger)
        {
        }

        protected override ITeSeCmdModel<SeOaeRId> CreateCommandModel(SeOaeRId id, IEventStream<SeOaeRId> stream,
            IMessenger messenger, ILogger logger)
        {
            // Only id, stream and logger reach the model, and the model wraps them around a
            // TeSeReadModel it builds itself.
            return new TeSeModel<SeOaeRId>(id, stream, logger);
        }

        protected override ITeSeReadModel<SeOaeRId> CreateReadModel(SeOaeRId id, ILogger logger)
        {
            // A new instance is returned on each call.
            return new TeSeReadModel<SeOaeRId>(id);
        }

    }
}
