/*
 * Repository for session comment models, built on the generic ModelRepository. Its constructor
 * passes the base a lazy resolver, an event stream factory, a messenger and the
 * ISessionCommentDataStore interface as a Type rather than an instance. Its two factory overrides,
 * which the base calls, build the concrete SessionCommentModel and SessionCommentReadModel for a
 * given id.
 */
using Jalvetro.Framework.DI.Interface;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using IxbeVel.SessionComment.GndSessionCommentDataStore.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;

namespace IxbeVel.SessionComment.SessionCommentModel
{
    using SessionComment = IxbeVel.SessionComment.SessionCommentModel.Interface.SessionComment;
    /// <summary>
    /// Registered under both its own interface and the generic ICommandModelRepository for this id
    /// type, so a request for either resolves to this class.
    /// </summary>
    [RegisterType(typeof(ISessionCommentRepository))]
    [RegisterType(typeof(ICommandModelRepository<SessionCommentId>))]
    public class SessionCommentRepository :
        ModelRepository<SessionCommentId, System.DateTime, ISessionCommentCmdModel, ISessionCommentReadModel, SessionComment>,
        ISessionCommentRepository,
        IGlobalSingletonDependency
    {
        /// <summary>
        /// The data store is given only as a type alongside the lazy resolver; this constructor
        /// resolves nothing itself.
        /// </summary>
        public SessionCommentRepository(
            ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<SessionCommentId>> streamFactory,
            IMessenger messenger,
            ILogger log
            )
            : base(lazyResolver, streamFactory, typeof(ISessionCommentDataStore), messenger, log)
        {
        }

        /// <summary>
        /// The messenger argument is not passed on, because SessionCommentModel takes only id,
        /// stream and logger.
        /// </summary>
        protected override ISessionCommentCmdModel CreateCommandModel(SessionCommentId id, IEventStream<SessionCommentId> stream, IMessenger messenger, ILogger logger)
        {
            return new SessionCommentModel(id, stream, logger);
        }

        /// <summary>
        /// The logger goes unused here, since the read model is built from its id alone.
        /// </summary>
        protected override ISessionCommentReadModel CreateReadModel(SessionCommentId id, ILogger logger)
        {
            return new SessionCommentReadModel(id);
        }
    }
}
