using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LorvaLor.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.TinnitusModel
{
    /// <summary>
    /// Command side of one tinnitus record: the stored data reaches its read model through the stream.
    /// </summary>
    public class TinnitusCmdModel : CommandModel<TinnitusId, DateTime, ITinnitusReadModel, Tinnitus>
    {
        public TinnitusCmdModel(TinnitusId id, IEventStream<TinnitusId> stream, ILogger log)
            : base(id, new TinnitusReadModel(id), stream, log)
        {
        }
    }

    public class TinnitusReadModel : ReadModel<TinnitusId, DateTime, Tinnitus>, ITinnitusReadModel
    {
        public TinnitusReadModel(TinnitusId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The tinnitus evaluations of the session, read from the ITinnitusDataStorage the container gives (as the tone
    /// and speech repositories read theirs). Registered under both interfaces, so generic command routing for
    /// TinnitusId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(ITinnitusRepository))]
    [RegisterType(typeof(ICommandModelRepository<TinnitusId>))]
    public class TinnitusRepository : ModelRepository<TinnitusId, DateTime, TinnitusCmdModel, ITinnitusReadModel, Tinnitus>, ITinnitusRepository
    {
        public TinnitusRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TinnitusId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(ITinnitusDataStorage), messenger, log)
        {
        }

        protected override TinnitusCmdModel CreateCommandModel(TinnitusId id, IEventStream<TinnitusId> stream, IMessenger messenger, ILogger logger)
        {
            return new TinnitusCmdModel(id, stream, logger);
        }

        protected override ITinnitusReadModel CreateReadModel(TinnitusId id, ILogger logger)
        {
            return new TinnitusReadModel(id);
        }
    }
}
