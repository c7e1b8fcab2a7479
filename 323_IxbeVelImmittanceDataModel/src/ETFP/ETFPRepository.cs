/*
 * Supplies the ETFP-specific parts of a generic model repository: the dependencies passed to the
 * base constructor and two factory overrides that build a command model and a read model for a
 * given id. The attributes register the class with the dependency-injection container.
 */
namespace IxbeVel.Immittance.DataModel.ETFP
{
    using System;
    using System.Collections.Generic;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Immittance.DataModel.Interface;
    using IxbeVel.Immittance.DataModel.Interface.ETFP;
    using Jalvetro.Framework.DI.LazyResolve.Interface;
    using IxbeVel.Immittance.DataStorage.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;

    /// <summary>
    /// Registered under both the ETFP repository interface and the generic command-model repository
    /// keyed by ETFPId, so it can be requested through either.
    /// </summary>
    [RegisterTypeAttribute(typeof(IETFPRepository<ICmdModel<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest>>))]
    [RegisterTypeAttribute(typeof(ICommandModelRepository<ETFPId>))]
    public class ETFPRepository : ModelRepositoryBase<ETFPId, DateTime,
            ICmdModel<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest>,
            IETFPReadModel, List<ETFPTest>, IETFPTest, ETFPTest>,
        IETFPRepository<ICmdModel<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest>>
    {
        public ETFPRepository(Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<ETFPId>> streamFactory,
            IDataStorage<ETFPId> dataStorage,
            IMessenger messenger,
            ILogger log)
            : base(lazyResolver, streamFactory, dataStorage, messenger, log)
        {
            // DebugString is set before the log call so the message names this repository.
            DebugString = "ETFPRepository";
            log.WriteVerbose(DebugString + " Constructed");
        }

        protected override ICmdModel<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest> CreateCommandModel(
            ETFPId id, IEventStream<ETFPId> stream, IMessenger messenger, ILogger logger)
        {
            // Each call returns a new ETFPCmdModel built from the caller's stream, messenger and
            // logger.
            return new ETFPCmdModel(id, stream, messenger, logger);
        }

        protected override IETFPReadModel CreateReadModel(ETFPId id, ILogger logger)
        {
            // The read model receives only the id and logger, with no event stream or messenger.
            return new ETFPReadModel(id, logger);
        }
    }
}
