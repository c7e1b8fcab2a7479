/*
 * Repository for tone aggregates, registered in the DI container both as IToneRepository and as
 * the generic command model repository for ToneId. It supplies the two tone-specific factories
 * that the base ModelRepository calls to build command and read models for an id.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LanmeLia.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ToneModel
{
    [RegisterType(typeof(IToneRepository))]
    [RegisterType(typeof(ICommandModelRepository<ToneId>))]
    public sealed class ToneRepository : ModelRepository<ToneId, DateTime, IToneCmdModel, IToneReadModel, Tone>, IToneRepository
    {
        /// <summary>
        /// The storage interface type is passed to the base, and the other dependencies go to the
        /// base unchanged.
        /// </summary>
        public ToneRepository(
            ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<ToneId>> eventStreamFactory,
            IMessenger messenger,
            ILogger logger)
            :base(lazyResolver, eventStreamFactory, typeof(IToneDataStorage),messenger,logger)
        {  
        }


        /// <summary>
        /// The messenger is not passed on. The command model gets only the id, the stream and the
        /// logger, and it builds its own read model.
        /// </summary>
        protected override IToneCmdModel CreateCommandModel(ToneId id, IEventStream<ToneId> eventStream, IMessenger messenger, ILogger logger)
        {
            return new ToneCmdModel(id, eventStream, logger);
        }

        /// <summary>
        /// The logger is ignored here, so the read model is built from the id alone.
        /// </summary>
        protected override IToneReadModel CreateReadModel(ToneId id, ILogger logger)
        {
            return new ToneReadModel(id);
        }
    }
}
