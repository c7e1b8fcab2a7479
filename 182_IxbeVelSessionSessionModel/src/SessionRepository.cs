/*
 * Provides the repository for session models, marked as a global singleton dependency. The
 * constructor hands the lazy resolver, event-stream factory, messenger and logger to the base
 * ModelRepository, naming ISessionDataStore as the data-store type. The two overrides are the
 * factories through which the base class builds command and read models for a given id.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using Jalvetro.Framework.DI.Interface;
using NorsaVel.DataModel;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Session.GndSessionDataStore.Interface;
using IxbeVel.Session.SessionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Session.SessionModel
{
    /// <summary>
    /// Both registrations let callers resolve this repository either through ISessionRepository or
    /// through the generic command-model repository keyed on SessionId.
    /// </summary>
    [RegisterType(typeof(ISessionRepository))]
    [RegisterType(typeof(ICommandModelRepository<SessionId>))]
    public class
        SessionRepository
            : ModelRepository<SessionId, DateTime, ISessionCmdModel, ISessionReadModel, Interface.Session>, ISessionRepository,
                IGlobalSingletonDependency
    {
        #region Constructors

        public SessionRepository(
            ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<SessionId>> streamFactory,
            IMessenger messenger,
            ILogger log)
            : base(lazyResolver, streamFactory, typeof(ISessionDataStore), messenger, log)
        {
        }

        #endregion

        #region Implementation of abstract ModelRepository

        protected override ISessionCmdModel CreateCommandModel(SessionId id,
            IEventStream<SessionId> stream,
            IMessenger messenger,
            ILogger logger)
        {
            return new SessionModel(id, stream, logger);
        }

        /// <summary>
        /// Builds a standalone read model from the id alone; the logger is not passed on.
        /// </summary>
        protected override ISessionReadModel CreateReadModel(SessionId id,
            ILogger logger)
        {
            return new SessionReadModel(id);
        }

        #endregion
    }
}
