/*
 * Provides the tympanometry repository, registered with the DI container under both the generic
 * command-model repository interface and the tymp-specific repository interface. It hands its lazy
 * resolver, event stream factory, data storage, messenger and logger to the shared repository
 * base. Its two overrides supply the concrete pieces for a given TympId: a TympCmdModel bound to
 * an event stream and messenger, and a TympReadModel that only needs the id and a logger.
 */
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Immittance.DataModel.Tymp
{
    [RegisterType(typeof(ICommandModelRepository<TympId>))]
    [RegisterType(typeof(ITympRepository<ICmdModel<TympId, System.DateTime, ITympReadModel, System.Collections.Generic.List<TympTest>,
            TympTest, ITympTest>>))]
    public class TympRepository :
        ModelRepositoryBase
            <TympId, System.DateTime, ICmdModel<TympId, System.DateTime, ITympReadModel, System.Collections.Generic.List<TympTest>, TympTest, ITympTest>, ITympReadModel,
                System.Collections.Generic.List<TympTest>, ITympTest, TympTest>,
        ITympRepository<ICmdModel<TympId, System.DateTime, ITympReadModel, System.Collections.Generic.List<TympTest>, TympTest, ITympTest>>,
        IGlobalSingletonDependency
    {
        public TympRepository(Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve lazyResolver, IObjectFactory<IEventStream<TympId>> streamFactory, IDataStorage<TympId> dataStorage, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, dataStorage, messenger, log)
        {
            // DebugString prefixes this repository's log messages, including the construction
            // message on the next line.
            DebugString = "TympRepository";
            log.WriteVerbose(DebugString + " Constructed");
        }

        protected override ICmdModel<TympId, System.DateTime, ITympReadModel, System.Collections.Generic.List<TympTest>, TympTest, ITympTest> CreateCommandModel(
            TympId id, IEventStream<TympId> stream, IMessenger messenger, ILogger logger)
        {
            // Each call builds a new command model for the given id, using the stream and
            // messenger it is passed.
            return new TympCmdModel(id, stream, messenger, logger);
        }

        protected override ITympReadModel CreateReadModel(TympId id, ILogger logger)
        {
            // The read model is created separately from the command model and gets only the id and
            // logger.
            return new TympReadModel(id, logger);
        }
    }
}
