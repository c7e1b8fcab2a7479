using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.ZalsaTo.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.AblbModel
{
    /// <summary>
    /// Command side of one ABLB test: the stored data reaches its read model through the stream.
    /// </summary>
    public class AblbCmdModel : CommandModel<AblbId, DateTime, IAblbReadModel, AblbTest>
    {
        public AblbCmdModel(AblbId id, IEventStream<AblbId> stream, ILogger log)
            : base(id, new AblbReadModel(id), stream, log)
        {
        }
    }

    public class AblbReadModel : ReadModel<AblbId, DateTime, AblbTest>, IAblbReadModel
    {
        public AblbReadModel(AblbId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The ABLB tests of the session, read from the IAblbDataStorage the container gives (as the tone and speech
    /// repositories read theirs). Registered under both interfaces, so generic command routing for
    /// AblbId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(IAblbRepository))]
    [RegisterType(typeof(ICommandModelRepository<AblbId>))]
    public class AblbRepository : ModelRepository<AblbId, DateTime, AblbCmdModel, IAblbReadModel, AblbTest>, IAblbRepository
    {
        public AblbRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<AblbId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(IAblbDataStorage), messenger, log)
        {
        }

        protected override AblbCmdModel CreateCommandModel(AblbId id, IEventStream<AblbId> stream, IMessenger messenger, ILogger logger)
        {
            return new AblbCmdModel(id, stream, logger);
        }

        protected override IAblbReadModel CreateReadModel(AblbId id, ILogger logger)
        {
            return new AblbReadModel(id);
        }
    }
}
