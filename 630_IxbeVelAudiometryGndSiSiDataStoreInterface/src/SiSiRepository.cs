using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.SiSiModel.Interface;
using IxbeVel.Audiometry.GndSiSiDataStore.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SiSiModel
{
    /// <summary>
    /// Command side of one SISI test: the stored data reaches its read model through the stream.
    /// </summary>
    public class SiSiCmdModel : CommandModel<SiSiId, DateTime, ISiSiReadModel, SiSiTest>
    {
        public SiSiCmdModel(SiSiId id, IEventStream<SiSiId> stream, ILogger log)
            : base(id, new SiSiReadModel(id), stream, log)
        {
        }
    }

    public class SiSiReadModel : ReadModel<SiSiId, DateTime, SiSiTest>, ISiSiReadModel
    {
        public SiSiReadModel(SiSiId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The SISI tests of the session, read from the ISiSiDataStorage the container gives (as the tone and speech
    /// repositories read theirs). Registered under both interfaces, so generic command routing for
    /// SiSiId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(ISiSiRepository))]
    [RegisterType(typeof(ICommandModelRepository<SiSiId>))]
    public class SiSiRepository : ModelRepository<SiSiId, DateTime, SiSiCmdModel, ISiSiReadModel, SiSiTest>, ISiSiRepository
    {
        public SiSiRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<SiSiId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(ISiSiDataStorage), messenger, log)
        {
        }

        protected override SiSiCmdModel CreateCommandModel(SiSiId id, IEventStream<SiSiId> stream, IMessenger messenger, ILogger logger)
        {
            return new SiSiCmdModel(id, stream, logger);
        }

        protected override ISiSiReadModel CreateReadModel(SiSiId id, ILogger logger)
        {
            return new SiSiReadModel(id);
        }
    }
}
