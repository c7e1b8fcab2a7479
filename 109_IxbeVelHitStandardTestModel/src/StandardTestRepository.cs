/*
 * Shared base for the per-id standard-test repositories: it passes its dependencies and a storage
 * interface type to ModelRepository and supplies factory methods producing this assembly's command
 * and read models.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.StandardTestModel
{
    /// <summary>
    /// TModelId must derive from ModelIdWithEarSide and have a parameterless constructor;
    /// subclasses fix it to a concrete id type.
    /// </summary>
    public abstract class StandardTestRepository<TModelId> : ModelRepository<TModelId, DateTime, IStandardTestCmdModel<TModelId>, IStandardTestReadModel<TModelId>, StandardTestSet>, IStandardTestRepository<TModelId>, IGlobalSingletonDependency
        where TModelId : ModelIdWithEarSide, new()
    {
        public StandardTestRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> eventStreamFactory, Type dataStorageIfType, IMessenger messenger, ILogger logger)
            : base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
        {
        }

        /// <summary>
        /// The messenger argument is not handed on; the command model receives only id, stream and
        /// logger.
        /// </summary>
        protected override IStandardTestCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
        {
            return new StandardTestCmdModel<TModelId>(id, stream, logger);
        }

        /// <summary>
        /// Only the id is needed to build the read model.
        /// </summary>
        protected override IStandardTestReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            return new StandardTestReadModel<TModelId>(id);
        }
    }
}
