using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using IxbeVel.Audiometry.ZenriNo.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.QuickSinModel
{
    /// <summary>
    /// Command side of one QuickSIN record: the stored data reaches its read model through the stream.
    /// </summary>
    public class QuickSinCmdModel : CommandModel<QuickSinId, DateTime, IQuickSinReadModel, QuickSin>
    {
        public QuickSinCmdModel(QuickSinId id, IEventStream<QuickSinId> stream, ILogger log)
            : base(id, new QuickSinReadModel(id), stream, log)
        {
        }
    }

    public class QuickSinReadModel : ReadModel<QuickSinId, DateTime, QuickSin>, IQuickSinReadModel
    {
        public QuickSinReadModel(QuickSinId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The QuickSIN records of the session, read from the IQuickSinDataStorage the container gives (as the tone and speech
    /// repositories read theirs). Registered under both interfaces, so generic command routing for
    /// QuickSinId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(IQuickSinRepository))]
    [RegisterType(typeof(ICommandModelRepository<QuickSinId>))]
    public class QuickSinRepository : ModelRepository<QuickSinId, DateTime, QuickSinCmdModel, IQuickSinReadModel, QuickSin>, IQuickSinRepository
    {
        public QuickSinRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<QuickSinId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(IQuickSinDataStorage), messenger, log)
        {
        }

        protected override QuickSinCmdModel CreateCommandModel(QuickSinId id, IEventStream<QuickSinId> stream, IMessenger messenger, ILogger logger)
        {
            return new QuickSinCmdModel(id, stream, logger);
        }

        protected override IQuickSinReadModel CreateReadModel(QuickSinId id, ILogger logger)
        {
            return new QuickSinReadModel(id);
        }
    }
}
