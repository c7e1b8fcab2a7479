/*
 * Provides a generic repository for TeSe aggregates whose id type has a parameterless constructor.
 * Unlike the four id-specific repositories, it has no registration attributes and takes the
 * storage interface type from its caller. Its two factory overrides build the same TeSeModel and
 * TeSeReadModel as those repositories do.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.Common;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.TeSeModel
{
    /// <summary>
    /// The new() constraint is stricter than the AggregateId-only constraint on TeSeModel and
    /// TeSeReadModel.
    /// </summary>
    public class TeSeRepository<T> : ModelRepository<T, DateTime, ITeSeCmdModel<T>, ITeSeReadModel<T>, TeSe<T>>, ITeSeRepository<T>, IGlobalSingletonDependency
        where T : AggregateId, new()
    {
        /// <summary>
        /// dataStorageIfType is forwarded unchanged, so the caller chooses the storage interface
        /// that the fixed-id repositories set themselves.
        /// </summary>
        public TeSeRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<T>> streamFactory, Type dataStorageIfType, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, dataStorageIfType, messenger, log) {}

        protected override ITeSeCmdModel<T> CreateCommandModel(T id, IEventStream<T> stream, IMessenger messenger, ILogger logger)
        {
            // This matches the fixed-id repositories: the model gets the stream and logger and
            // builds its own read model.
            return new TeSeModel<T>(id, stream, logger);
        }

        protected override ITeSeReadModel<T> CreateReadModel(T id, ILogger logger)
        {
            return new TeSeReadModel<T>(id);
        }

    }
}
