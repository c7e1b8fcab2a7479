using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.WeltaBex.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.BekesyModel
{
    /// <summary>
    /// Command side of one Bekesy test: the stored data reaches its read model through the stream.
    /// </summary>
    public class BekesyCmdModel : CommandModel<BekesyId, DateTime, IBekesyReadModel, BekesyTest>
    {
        public BekesyCmdModel(BekesyId id, IEventStream<BekesyId> stream, ILogger log)
            : base(id, new BekesyReadModel(id), stream, log)
        {
        }
    }

    public class BekesyReadModel : ReadModel<BekesyId, DateTime, BekesyTest>, IBekesyReadModel
    {
        public BekesyReadModel(BekesyId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The Bekesy tests of the session, read from the IBekesyDataStorage the container gives (as the tone and speech
    /// repositories read theirs). Registered under both interfaces, so generic command routing for
    /// BekesyId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(IBekesyRepository))]
    [RegisterType(typeof(ICommandModelRepository<BekesyId>))]
    public class BekesyRepository : ModelRepository<BekesyId, DateTime, BekesyCmdModel, IBekesyReadModel, BekesyTest>, IBekesyRepository
    {
        public BekesyRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<BekesyId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(IBekesyDataStorage), messenger, log)
        {
        }

        protected override BekesyCmdModel CreateCommandModel(BekesyId id, IEventStream<BekesyId> stream, IMessenger messenger, ILogger logger)
        {
            return new BekesyCmdModel(id, stream, logger);
        }

        protected override IBekesyReadModel CreateReadModel(BekesyId id, ILogger logger)
        {
            return new BekesyReadModel(id);
        }
    }
}
