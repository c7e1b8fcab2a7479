using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.AlneNo.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.DliModel
{
    /// <summary>
    /// Command side of one DLI test: the stored data reaches its read model through the stream.
    /// </summary>
    public class DliCmdModel : CommandModel<DliId, DateTime, IDliReadModel, DliTest>
    {
        public DliCmdModel(DliId id, IEventStream<DliId> stream, ILogger log)
            : base(id, new DliReadModel(id), stream, log)
        {
        }
    }

    public class DliReadModel : ReadModel<DliId, DateTime, DliTest>, IDliReadModel
    {
        public DliReadModel(DliId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The DLI tests of the session, read from the IDliDataStorage the container gives (as the tone and speech
    /// repositories read theirs). Registered under both interfaces, so generic command routing for
    /// DliId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(IDliRepository))]
    [RegisterType(typeof(ICommandModelRepository<DliId>))]
    public class DliRepository : ModelRepository<DliId, DateTime, DliCmdModel, IDliReadModel, DliTest>, IDliRepository
    {
        public DliRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<DliId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(IDliDataStorage), messenger, log)
        {
        }

        protected override DliCmdModel CreateCommandModel(DliId id, IEventStream<DliId> stream, IMessenger messenger, ILogger logger)
        {
            return new DliCmdModel(id, stream, logger);
        }

        protected override IDliReadModel CreateReadModel(DliId id, ILogger logger)
        {
            return new DliReadModel(id);
        }
    }
}
