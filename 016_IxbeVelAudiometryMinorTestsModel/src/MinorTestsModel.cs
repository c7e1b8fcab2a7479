/*
 * Connects the minor-tests aggregate to a generic command/read model framework keyed by
 * MinorTestsId, with DateTime as the base classes' second type argument. The repository is built
 * from a lazy resolver, a stream factory, a messenger and a logger, and it hands the base the
 * storage interface as a type. Its two overrides supply the concrete models: a command model bound
 * to an event stream, and a standalone read model for an id.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.RenveRel.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.MinorTestsModel
{
    public class MinorTestsModel
        : CommandModel<MinorTestsId, DateTime, IMinorTestReadModel, MinorTests>, IMinorTestsCmdModel
    {
        /// <summary>
        /// The constructor makes its own read model for the same id, so the command model never
        /// takes an external one.
        /// </summary>
        public MinorTestsModel(MinorTestsId id, IEventStream<MinorTestsId> stream, ILogger log)
            : base(id, new MinorTestsReadModel(id), stream, log)
        {
        }
    }

    public class MinorTestsReadModel : ReadModel<MinorTestsId, DateTime, MinorTests>, IMinorTestReadModel
    {
        public MinorTestsReadModel(MinorTestsId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// Either interface resolves to this one class.
    /// </summary>
    [RegisterType(typeof(IMinorTestsRepository))]
    [RegisterType(typeof(ICommandModelRepository<MinorTestsId>))]
    public class MinorTestsRepository : ModelRepository<MinorTestsId, DateTime, IMinorTestsCmdModel, IMinorTestReadModel, MinorTests>, IMinorTestsRepository
    {
        public MinorTestsRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<MinorTestsId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(IMinorTestsDataStorage), messenger, log)
        {
        }

        /// <summary>
        /// The read model inside the result comes from the MinorTestsModel constructor, not from
        /// CreateReadModel.
        /// </summary>
        protected override IMinorTestsCmdModel CreateCommandModel(MinorTestsId id, IEventStream<MinorTestsId> stream, IMessenger messenger, ILogger logger)
        {
            return new MinorTestsModel(id, stream, logger);
        }

        protected override IMinorTestReadModel CreateReadModel(MinorTestsId id, ILogger logger)
        {
            return new MinorTestsReadModel(id);
        }
    }
}
