/*
 * Builds a repository of REOR tests for each ear on generic command and read model base types.
 * Each model id maps to a command model backed by an event stream and to a read model whose data
 * set is a ReorTest, keyed by DateTime. The abstract repository supplies the factory methods the
 * base calls. ReorRepositoryL and ReorRepositoryR only fix the id type and the data-storage
 * interface type, and register themselves under both repository interfaces. GetLatest chooses
 * among the stored descriptors by date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Pmm.FendeMex.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReorModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.ReorModel
{
    /// <summary>
    /// Command side of one ear's REOR test stream, keyed by test time.
    /// </summary>
    public sealed class ReorCmdModel<TModelId> : CommandModel<TModelId, DateTime, IReorReadModel<TModelId>, ReorTest>, IReorCmdModel<TModelId>
        where TModelId : AggregateId
    {
        /// <summary>
        /// The command model gets a fresh ReorReadModel for the same id, built here rather than
        /// through CreateReadModel.
        /// </summary>
        public ReorCmdModel(TModelId id, IEventStream<TModelId> eventStream, ILogger logger) : base(id, new ReorReadModel<TModelId>(id), eventStream, logger)
        {
        }
    }

    /// <summary>
    /// Read side of one ear's REOR tests: the test is the data set.
    /// </summary>
    public class ReorReadModel<TId> : ReadModel<TId, DateTime, ReorTest>, IReorReadModel<TId>
        where TId : AggregateId
    {
        public ReorReadModel(TId id) : base(id)
        {
        }
    }

    /// <summary>
    /// The REOR tests of one ear, read from the REOR data storage of that ear (357).
    /// </summary>
    public abstract class ReorRepository<TModelId> : ModelRepository<TModelId, DateTime, IReorCmdModel<TModelId>, IReorReadModel<TModelId>, ReorTest>, IReorRepository<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        protected ReorRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> eventStreamFactory,
            Type dataStorageIfType, IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
        {
        }

        protected override IReorCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
        {
            return new ReorCmdModel<TModelId>(id, stream, logger);
        }

        protected override IReorReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            return new ReorReadModel<TModelId>(id);
        }

        /// <summary>
        /// The test with the latest date; with none stored, a new test is started at the current
        /// time.
        /// </summary>
        public ReorTest GetLatest()
        {
            // Sorting descriptors by their DateTime key, newest first, makes the first one the
            // latest test; with no descriptors, FirstOrDefault gives the default pair.
            var latestTest = GetDescriptors().OrderByDescending(x => x.Key).FirstOrDefault();

            // A default pair (DateTime.MinValue with a default id) marks the empty case.
            if (latestTest.Equals(new KeyValuePair<DateTime, TModelId>()))
            {
                // The new test is keyed by the local current time from DateTime.Now.
                return CreateNew(DateTime.Now).DataSet;
            }

            return GetReadModel(latestTest.Value).DataSet;
        }
    }

    /// <summary>
    /// Registered under both interfaces, so either one resolves to this ReorLId repository.
    /// </summary>
    [RegisterType(typeof(IReorRepository<ReorLId>))]
    [RegisterType(typeof(ICommandModelRepository<ReorLId>))]
    public class ReorRepositoryL : ReorRepository<ReorLId>
    {
        /// <summary>
        /// The storage interface type passed to the base is the one for ReorLId; ReorRepositoryR
        /// does the same with ReorRId.
        /// </summary>
        public ReorRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<ReorLId>> eventStreamFactory,
            IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, typeof(IReorDataStorage<ReorLId>), messenger, logger)
        {
        }
    }

    [RegisterType(typeof(IReorRepository<ReorRId>))]
    [RegisterType(typeof(ICommandModelRepository<ReorRId>))]
    public class ReorRepositoryR : ReorRepository<ReorRId>
    {
        public ReorRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<ReorRId>> eventStreamFactory,
            IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, typeof(IReorDataStorage<ReorRId>), messenger, logger)
        {
        }
    }
}
