/*
 * Stores REUR tests per ear through the generic ModelRepository base, keyed by date. The base
 * calls back into CreateCommandModel and CreateReadModel to build models for an id. The two
 * concrete classes fix the ear id type and the data-storage interface type. They are registered
 * with DI under both the REUR repository and the command-model repository interfaces. GetLatest
 * picks the stored test whose descriptor key is the greatest date and returns its read model.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReurModel.Interface;
using IxbeVel.Pmm.TelbeNix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;

namespace IxbeVel.Pmm.ReurModel
{
    /// <summary>
    /// Repository for one ear's REUR tests; each subclass passes the storage interface of its ear.
    /// </summary>
    public abstract class ReurRepository<TModelId> : ModelRepository<TModelId, DateTime, IReurCmdModel<TModelId>, IReurReadModel<TModelId>, ReurTest>, IReurRepository<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        /// <summary>
        /// dataStorageIfType is passed on to the base unchanged; each ear subclass supplies its own
        /// typed IReurDataStorage interface.
        /// </summary>
        protected ReurRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> eventStreamFactory,
            Type dataStorageIfType, IMessenger messenger, ILogger logger)
            : base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
        {
        }

        /// <summary>
        /// The messenger the base offers is not handed to the command model; only the id, stream
        /// and logger are.
        /// </summary>
        protected override IReurCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
        {
            return new ReurCmdModel<TModelId>(id, stream, logger);
        }

        protected override IReurReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            // The logger is not used for read models.
            return new ReurReadModel<TModelId>(id);
        }

        /// <summary>
        /// The read model of the test with the latest date, or null when no test is stored.
        /// </summary>
        public IReurReadModel<TModelId> GetLatest()
        {
            // Descriptors map a test date (Key) to the value the base needs to load a read model.
            var descriptors = GetDescriptors();
            if (descriptors.Count == 0)
            {
                return null;
            }
            // OrderByDescending on the date key followed by First gives the most recent test. When
            // several tests share the greatest date, the one that comes first in the descriptor
            // order is returned.
            return GetReadModel(descriptors.OrderByDescending(x => x.Key).First().Value);
        }
    }

    /// <summary>
    /// Registering under both interfaces lets callers of either one resolve this left-ear class.
    /// </summary>
    [RegisterType(typeof(IReurRepository<ReurLId>))]
    [RegisterType(typeof(ICommandModelRepository<ReurLId>))]
    public class ReurRepositoryL : ReurRepository<ReurLId>
    {
        public ReurRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<ReurLId>> eventStreamFactory,
            IMessenger messenger, ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IReurDataStorage<ReurLId>), messenger, logger)
        {
        }
    }

    /// <summary>
    /// The right-ear counterpart of ReurRepositoryL; it differs only in the id type and its storage
    /// interface.
    /// </summary>
    [RegisterType(typeof(IReurRepository<ReurRId>))]
    [RegisterType(typeof(ICommandModelRepository<ReurRId>))]
    public class ReurRepositoryR : ReurRepository<ReurRId>
    {
        public ReurRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<ReurRId>> eventStreamFactory,
            IMessenger messenger, ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IReurDataStorage<ReurRId>), messenger, logger)
        {
        }
    }
}
