/*
 * Repositories for free-style tests. An abstract generic base supplies the command and read model
 * factory hooks that ModelRepository calls, and adds a lookup of the newest stored test. Two
 * subclasses bind that base to FreeStyleLId and FreeStyleRId, each passing its own
 * IFreeStyleDataStorage type. Attributes register each subclass under both its free-style and
 * generic command-model repository interfaces.
 */
namespace IxbeVel.Pmm.FreeStyleModel
{
    using IxbeVel.Pmm.FreeStyleModel.Interface;
    using NorsaVel.DataModel;
    using NorsaVel.DataStorage.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Framework.DI.LazyResolve.Interface;
    using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
    using Jalvetro.Framework.DI.Interface;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Pmm.CynoNo.Interface;
    using System.Linq;
    using NorsaVel.DataModel.Interface;
    using IxbeVel.Pmm.Interface;

    public abstract class FreeStyleRepository<TModelId> :
        ModelRepository<TModelId, System.DateTime, IFreeStyleCmdModel<TModelId>, IFreeStyleReadModel<TModelId>, FreeStyleTest>,
        IFreeStyleRepository<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        public FreeStyleRepository(
            ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<TModelId>> eventStreamFactory,
            System.Type dataStorageIfType,
            IMessenger messenger,
            ILogger logger)
            : base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
        { }

        /// <summary>
        /// Factory hook for the base repository that wraps the id and event stream in a
        /// FreeStyleCmdModel.
        /// </summary>
        protected override IFreeStyleCmdModel<TModelId> CreateCommandModel(
            TModelId id,
            IEventStream<TModelId> stream,
            IMessenger messenger,
            ILogger logger)
        {
            return new FreeStyleCmdModel<TModelId>(id, stream, logger);
        }

        protected override IFreeStyleReadModel<TModelId> CreateReadModel(TModelId id,
            ILogger logger)
        {
            return new FreeStyleReadModel<TModelId>(id);
        }

        public FreeStyleTest GetLatest()
        {
            // Descriptors are DateTime-keyed pairs with the model id as value, and sorting by key
            // descending puts the newest test first.
            var testsById = GetDescriptors();
            var testIds = from x in testsById orderby x.Key descending select x;
            var testId = testIds.FirstOrDefault();
            // On an empty sequence FirstOrDefault returns a default pair with DateTime.MinValue
            // and a null id, which this comparison detects; with tests keyed at 10:00 and 11:00
            // the 11:00 pair is taken and this branch is skipped.
            if (testId.Equals(default(System.Collections.Generic.KeyValuePair<System.DateTime, TModelId>)))
            {
                // No stored test yet, so a new one keyed by the current local time is created
                // through the base and its data is returned.
                return CreateNew(System.DateTime.Now).DataSet;
            }
            // The newest test's id is resolved to its read model and that model's data is
            // returned.
            return GetReadModel(testId.Value).DataSet;
        }
    }

    /// <summary>
    /// Both registrations resolve to this class, so consumers of either interface for FreeStyleLId
    /// get the repository backed by IFreeStyleDataStorage of FreeStyleLId.
    /// </summary>
    [RegisterType(typeof(IFreeStyleRepository<FreeStyleLId>))]
    [RegisterType(typeof(ICommandModelRepository<FreeStyleLId>))]
    
    public class FreeStyleRepositoryL : FreeStyleRepository<FreeStyleLId>
    {
        public FreeStyleRepositoryL(
            ILazyResolve lazyResolver, 
            IObjectFactory<IEventStream<FreeStyleLId>> eventStreamFactory,
            IMessenger messenger,
            ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IFreeStyleDataStorage<FreeStyleLId>), messenger, logger)
        { }
    }

    /// <summary>
    /// Same pairing as the FreeStyleLId repository, but for FreeStyleRId and its storage interface.
    /// </summary>
    [RegisterType(typeof(IFreeStyleRepository<FreeStyleRId>))]
    [RegisterType(typeof(ICommandModelRepository<FreeStyleRId>))]
    public class FreeStyleRepositoryR : FreeStyleRepository<FreeStyleRId>
    {
        public FreeStyleRepositoryR(
            ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<FreeStyleRId>> eventStreamFactory,
            IMessenger messenger,
            ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IFreeStyleDataStorage<FreeStyleRId>), messenger, logger)
        { }
    }
}
