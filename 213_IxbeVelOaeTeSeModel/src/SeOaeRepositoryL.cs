/*
 * Supplies the repository for SeOaeLId aggregates by binding the generic ModelRepository base to
 * the TeSe command and read model types and to the ISeDataStorage<SeOaeLId> storage interface. The
 * base class receives every dependency through the constructor and calls back into the two factory
 * overrides to build models keyed by an id.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Oae.DraveTo.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.Common;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.TeSeModel
{
    /// <summary>
    /// Registered under the open generic ITeSeRepository&lt;&gt; and the closed
    /// ICommandModelRepository&lt;SeOaeLId&gt;, so it can be found through either interface.
    /// </summary>
    [RegisterType(typeof(ITeSeRepository<>))]
    [RegisterType(typeof(ICommandModelRepository<SeOaeLId>))]
    public class SeOaeRepositoryL : ModelRepository<SeOaeLId, DateTime, ITeSeCmdModel<SeOaeLId>,
        ITeSeReadModel<SeOaeLId>, TeSe<SeOaeLId>>, ITeSeRepository<SeOaeLId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Storage is passed to the base as an interface type, not an instance; the Se repositories
        /// name ISeDataStorage, while the Te repositories name ITeSeDataStorage.
        /// </summary>
        public SeOaeRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<SeOaeLId>> streamFactory,
            IMessenger messenger, ILogger logger)
            : base(lazyResolver, streamFactory, typeof(ISeDataStorage<SeOaeLId>), messenger, logger)
        {
        }

        protected override ITeSeCmdModel<SeOaeLId> CreateCommandModel(SeOaeLId id, IEventStream<SeOaeLId> stream,
            IMessenger messenger, ILogger logger)
        {
            // The command model creates its own TeSeReadModel for the same id rather than reusing
            // the one from CreateReadModel.
            return new TeSeModel<SeOaeLId>(id, stream, logger);
        }

        protected override ITeSeReadModel<SeOaeLId> CreateReadModel(SeOaeLId id, ILogger logger)
        {
            // The read model is built from the id alone.
            return new TeSeReadModel<SeOaeLId>(id);
        }

    }
}
