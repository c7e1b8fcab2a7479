/*
 * Gives the generic model repository its speech-specific factories for building command and read
 * models for a SpeechId. The repository registers itself with the dependency injection container.
 * The base class receives the lazy resolver, stream factory, messenger, logger and the storage
 * type.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.TorviLin.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SpeechModel
{
    /// <summary>
    /// With both registrations, callers can resolve this repository through its speech contract or
    /// through the generic command model repository for SpeechId.
    /// </summary>
    [RegisterType(typeof(ISpeechRepository))]
    [RegisterType(typeof(ICommandModelRepository<SpeechId>))]
    public class SpeechRepository : ModelRepository<SpeechId, DateTime, ISpeechCmdModel, ISpeechReadModel, Speech>,
        ISpeechRepository
    {
        /// <summary>
        /// The storage is given as the type ISpeechDataStorage rather than as an instance.
        /// </summary>
        public SpeechRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<SpeechId>> streamFactory, IMessenger messenger, ILogger log)
            : base(lazyResolver, streamFactory, typeof(ISpeechDataStorage), messenger, log)
        {
        }

        protected override ISpeechCmdModel CreateCommandModel(SpeechId id, IEventStream<SpeechId> stream, IMessenger messenger, ILogger logger)
        {
            // The messenger argument is not passed on; the model gets only the id, stream and
            // logger.
            return new SpeechModel(id, stream, logger);
        }

        protected override ISpeechReadModel CreateReadModel(SpeechId id, ILogger logger)
        {
            // The logger argument is not used; a read model is built from its id alone.
            return new SpeechReadModel(id);
        }
    }
}
