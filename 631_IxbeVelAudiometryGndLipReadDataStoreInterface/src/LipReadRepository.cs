using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LipReadModel.Interface;
using IxbeVel.Audiometry.GndLipReadDataStore.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LipReadModel
{
    /// <summary>
    /// Command side of one lip reading record: the stored data reaches its read model through the stream.
    /// </summary>
    public class LipReadCmdModel : CommandModel<LipReadId, DateTime, ILipReadElementReadModel, LipRead>
    {
        public LipReadCmdModel(LipReadId id, IEventStream<LipReadId> stream, ILogger log)
            : base(id, new LipReadReadModel(id), stream, log)
        {
        }
    }

    public class LipReadReadModel : ReadModel<LipReadId, DateTime, LipRead>, ILipReadElementReadModel
    {
        public LipReadReadModel(LipReadId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The lip reading records of the session, read from the ILipReadDataStorage the container gives (as the tone and speech
    /// repositories read theirs). Registered under both interfaces, so generic command routing for
    /// LipReadId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(ILipReadRepository))]
    [RegisterType(typeof(ICommandModelRepository<LipReadId>))]
    public class LipReadRepository : ModelRepository<LipReadId, DateTime, LipReadCmdModel, ILipReadElementReadModel, LipRead>, ILipReadRepository
    {
        public LipReadRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<LipReadId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(ILipReadDataStorage), messenger, log)
        {
        }

        protected override LipReadCmdModel CreateCommandModel(LipReadId id, IEventStream<LipReadId> stream, IMessenger messenger, ILogger logger)
        {
            return new LipReadCmdModel(id, stream, logger);
        }

        protected override ILipReadElementReadModel CreateReadModel(LipReadId id, ILogger logger)
        {
            return new LipReadReadModel(id);
        }
    }
}
