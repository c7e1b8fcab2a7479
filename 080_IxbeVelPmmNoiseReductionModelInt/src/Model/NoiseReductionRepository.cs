/*
 * Builds the noise reduction test models of one ear on top of the generic command/read model
 * repository. Each ear's subclass passes its own storage interface type to the base, and the
 * factory overrides supply the command and read models the base asks for. The command model always
 * wraps a new read model of the same id. GetLatest picks the stored test with the newest time key,
 * or creates one when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Pmm.GndNoiseReductionDataStore.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.NoiseReductionModel
{
    /// <summary>
    /// Command side of one ear's noise reduction test stream, keyed by test time.
    /// </summary>
    public sealed class NoiseReductionCmdModel<TModelId> : CommandModel<TModelId, DateTime, INoiseReductionReadModel<TModelId>, NoiseReductionTest>, INoiseReductionCmdModel<TModelId>
        where TModelId : AggregateId
    {
        /// <summary>
        /// The command model gets its own new read model of the same id, not the instance that
        /// CreateReadModel hands out.
        /// </summary>
        public NoiseReductionCmdModel(TModelId id, IEventStream<TModelId> eventStream, ILogger logger) : base(id, new NoiseReductionReadModel<TModelId>(id), eventStream, logger)
        {
        }
    }

    /// <summary>
    /// Read side of one ear's noise reduction tests: the test is the data set.
    /// </summary>
    public class NoiseReductionReadModel<TId> : ReadModel<TId, DateTime, NoiseReductionTest>, INoiseReductionReadModel<TId>
        where TId : AggregateId
    {
        public NoiseReductionReadModel(TId id) : base(id)
        {
        }
    }

    /// <summary>
    /// The noise reduction tests of one ear, read from the noise reduction data storage of that
    /// ear (354).
    /// </summary>
    public abstract class NoiseReductionRepository<TModelId> : ModelRepository<TModelId, DateTime, INoiseReductionCmdModel<TModelId>, INoiseReductionReadModel<TModelId>, NoiseReductionTest>, INoiseReductionRepository<TModelId>
        where TModelId : AggregateId
    {
        protected NoiseReductionRepository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<TModelId>> eventStreamFactory,
            Type dataStorageIfType, IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
        {
        }

        protected override INoiseReductionCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
        {
            return new NoiseReductionCmdModel<TModelId>(id, stream, logger);
        }

        protected override INoiseReductionReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            return new NoiseReductionReadModel<TModelId>(id);
        }

        /// <summary>
        /// The test with the latest date; with none stored, a new test is started at the current
        /// time.
        /// </summary>
        public NoiseReductionTest GetLatest()
        {
            // Descriptors pair each test time with its model id, and sorting by time descending
            // puts the newest first. For example, with tests at times t1 < t2 the result is the
            // pair for t2.
            var latestTest = GetDescriptors().OrderByDescending(x => x.Key).FirstOrDefault();

            // On an empty store FirstOrDefault yields the default pair, a DateTime.MinValue key
            // with a null id, and comparing with a new default pair detects that case.
            if (latestTest.Equals(new KeyValuePair<DateTime, TModelId>()))
            {
                // DateTime.Now is local time, so the new test's key follows the machine's clock
                // and time zone.
                return CreateNew(DateTime.Now).DataSet;
            }

            // The newest test's data comes from its read model, which is looked up by the id
            // stored with the date.
            return GetReadModel(latestTest.Value).DataSet;
        }
    }

    /// <summary>
    /// Registering under both interfaces lets either the ear-specific repository interface or the
    /// general command model repository interface resolve this left-ear class.
    /// </summary>
    [RegisterType(typeof(INoiseReductionRepository<NoiseReductionLId>))]
    [RegisterType(typeof(ICommandModelRepository<NoiseReductionLId>))]
    public class NoiseReductionRepositoryL : NoiseReductionRepository<NoiseReductionLId>
    {
        /// <summary>
        /// Fixes the storage interface to the left-ear data storage; the container supplies the
        /// other arguments.
        /// </summary>
        public NoiseReductionRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<NoiseReductionLId>> eventStreamFactory,
            IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, typeof(INoiseReductionDataStorage<NoiseReductionLId>), messenger, logger)
        {
        }
    }

    /// <summary>
    /// Registered like the left-ear class, but for the right-ear id type.
    /// </summary>
    [RegisterType(typeof(INoiseReductionRepository<NoiseReductionRId>))]
    [RegisterType(typeof(ICommandModelRepository<NoiseReductionRId>))]
    public class NoiseReductionRepositoryR : NoiseReductionRepository<NoiseReductionRId>
    {
        public NoiseReductionRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<NoiseReductionRId>> eventStreamFactory,
            IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, typeof(INoiseReductionDataStorage<NoiseReductionRId>), messenger, logger)
        {
        }
    }
}
