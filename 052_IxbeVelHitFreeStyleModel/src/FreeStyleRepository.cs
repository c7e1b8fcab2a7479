/*
 * Repository that builds free-style command and read models for the ModelRepository base, which
 * receives the lazy resolver, event stream factory, data storage interface type, messenger and
 * logger. The abstract generic class supplies the two factory overrides. FreeStyleRepositoryL and
 * FreeStyleRepositoryR fix the id type to FreeStyleLId or FreeStyleRId and pass the matching
 * IFreeStyleDataStorage type. Their RegisterType attributes register each one under both the
 * free-style repository interface and ICommandModelRepository for its id type.
 */
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.CynoNo.Interface;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using System;

namespace IxbeVel.Hit.FreeStyleModel
{
    /// <inheritdoc />
    public abstract class FreeStyleRepository<TModelId>
        : ModelRepository<TModelId, DateTime, IFreeStyleCmdModel<TModelId>, IFreeStyleReadModel<TModelId>, FreeStyleTestSet>
        , IFreeStyleRepository<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        /// <summary>
        /// TModelId must derive from ModelIdWithEarSide and have a parameterless constructor.
        /// dataStorageIfType is passed as a Type and not resolved here, so each subclass chooses
        /// it.
        /// </summary>
        public FreeStyleRepository(
              ILazyResolve lazyResolver
            , IObjectFactory<IEventStream<TModelId>> eventStreamFactory
            , Type dataStorageIfType
            , IMessenger messenger
            , ILogger logger)
            : base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
        {
        }

        /// <inheritdoc />
        protected override IFreeStyleCmdModel<TModelId> CreateCommandModel (
              TModelId id
            , IEventStream<TModelId> stream
            , IMessenger messenger
            , ILogger logger)
        {
            // The command model receives the id, stream and logger; it creates its own read model,
            // so it does not reuse one from CreateReadModel.
            return new FreeStyleCmdModel<TModelId>(id, stream, logger);
        }

        /// <inheritdoc />
        protected override IFreeStyleReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            // Returns a new read model for the id.
            return new FreeStyleReadModel<TModelId>(id);
        }
    }

    /// <inheritdoc />
    [RegisterType(typeof(IFreeStyleRepository<FreeStyleLId>))]
    [RegisterType(typeof(ICommandModelRepository     <FreeStyleLId>))]
    public class FreeStyleRepositoryL 
        : FreeStyleRepository<FreeStyleLId>
    {
        /// <summary>
        /// Fixes the storage type to IFreeStyleDataStorage&lt;FreeStyleLId&gt;, so this repository
        /// only takes the lazy resolver, event stream factory, messenger and logger from its
        /// caller.
        /// </summary>
        public FreeStyleRepositoryL(
              ILazyResolve lazyResolver
            , IObjectFactory<IEventStream<FreeStyleLId>> eventStreamFactory
            , IMessenger messenger
            , ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IFreeStyleDataStorage<FreeStyleLId>), messenger, logger)
        {
        }
    }

    /// <inheritdoc />
    [RegisterType(typeof(IFreeStyleRepository<FreeStyleRId>))]
    [RegisterType(typeof(ICommandModelRepository     <FreeStyleRId>))]
    public class FreeStyleRepositoryR
        : FreeStyleRepository<FreeStyleRId>
    {
        /// <summary>
        /// Same as FreeStyleRepositoryL, but with FreeStyleRId and
        /// IFreeStyleDataStorage&lt;FreeStyleRId&gt;. The id type in the stream factory and the
        /// storage type must match.
        /// </summary>
        public FreeStyleRepositoryR(
              ILazyResolve lazyResolver
            , IObjectFactory<IEventStream<FreeStyleRId>> eventStreamFactory
            , IMessenger messenger
            , ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IFreeStyleDataStorage<FreeStyleRId>), messenger, logger)
        {
        }
    }
}
