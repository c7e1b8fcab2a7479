using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.MldModel.Interface;
using IxbeVel.Audiometry.DorriRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.MldModel
{
    /// <summary>
    /// Command side of one MLD record: the stored data reaches its read model through the stream.
    /// </summary>
    public class MldCmdModel : CommandModel<MldId, DateTime, IMldReadModel, Mld>
    {
        public MldCmdModel(MldId id, IEventStream<MldId> stream, ILogger log)
            : base(id, new MldReadModel(id), stream, log)
        {
        }
    }

    public class MldReadModel : ReadModel<MldId, DateTime, Mld>, IMldReadModel
    {
        public MldReadModel(MldId modelId)
            : base(modelId)
        {
        }
    }

    /// <summary>
    /// The MLD records of the session, read from the IMldDataStorage the container gives (as the tone and speech
    /// repositories read theirs). Registered under both interfaces, so generic command routing for
    /// MldId resolves this same repository.
    /// </summary>
    [RegisterType(typeof(IMldRepository))]
    [RegisterType(typeof(ICommandModelRepository<MldId>))]
    public class MldRepository : ModelRepository<MldId, DateTime, MldCmdModel, IMldReadModel, Mld>, IMldRepository
    {
        public MldRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<MldId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(IMldDataStorage), messenger, log)
        {
        }

        protected override MldCmdModel CreateCommandModel(MldId id, IEventStream<MldId> stream, IMessenger messenger, ILogger logger)
        {
            return new MldCmdModel(id, stream, logger);
        }

        protected override IMldReadModel CreateReadModel(MldId id, ILogger logger)
        {
            return new MldReadModel(id);
        }
    }
}
