/*
 * Provides per-ear repositories for RearTest data. The abstract RearRepository supplies rear
 * command and read models to the ModelRepository base and adds GetLatest. RearRepositoryL and
 * RearRepositoryR fix the id type to RearLId or RearRId and hand the base the matching
 * IRearDataStorage interface type. The RegisterType attributes register each concrete class under
 * both its rear repository interface and its command model repository interface. GetLatest picks
 * the newest test by its DateTime key, or creates one stamped with the current time.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using System.Linq;
using IxbeVel.Pmm.GndRearDataStore.Interface;

namespace IxbeVel.Pmm.RearModel
{
    public abstract class RearRepository<TModelId> : ModelRepository<TModelId, DateTime, IRearCmdModel<TModelId>, IRearReadModel<TModelId>, RearTest>, IRearRepository<TModelId> 
        where TModelId : ModelIdWithEarSide, new()
    {
        public RearRepository(ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<TModelId>> eventStreamFactory,
            Type dataStorageIfType, IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory, dataStorageIfType, messenger, logger)
        {
        }

        #region ==========  CREATE MODELS ==========
        
        protected override IRearCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger)
        {
            return new RearCmdModel<TModelId>(id, stream, logger);
        }

        protected override IRearReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
        {
            return new RearReadModel<TModelId>(id);
        }

        #endregion

        #region ==========  PUBLIC OVERLOADS ==========

        public RearTest GetLatest()
        {
            // Descriptors pair each test's DateTime key with its model id, and sorting them
            // descending puts the newest first: keys at 09:00 and 10:30 yield the 10:30 entry.
            var latestTest = GetDescriptors().OrderByDescending(x => x.Key).FirstOrDefault();

            // On an empty sequence, FirstOrDefault returns a default pair, so equality with a
            // freshly defaulted pair signals that no stored test exists.
            if (latestTest.Equals(new KeyValuePair<DateTime, TModelId>()))
            {
                // With no stored test, a new model keyed by the local current time is created and
                // its data set is returned.
                return CreateNew(DateTime.Now).DataSet;
            }

            // Latest test exists
            return GetReadModel(latestTest.Value).DataSet;
        }

        #endregion
    }

    [RegisterType(typeof(IRearRepository<RearLId>))]
    [RegisterType(typeof(ICommandModelRepository<RearLId>))]
    public class RearRepositoryL : RearRepository<RearLId>
    {
        #region ==========  CONSTRUCTORS ==========

        /// <summary>
        /// Ties the left-ear repository to IRearDataStorage&lt;RearLId&gt; as its storage interface
        /// type.
        /// </summary>
        public RearRepositoryL(ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<RearLId>> eventStreamFactory,
            IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory,
                typeof(IRearDataStorage<RearLId>), messenger, logger)
        {
            
        }

        #endregion
    }

    [RegisterType(typeof(IRearRepository<RearRId>))]
    [RegisterType(typeof(ICommandModelRepository<RearRId>))]
    public class RearRepositoryR : RearRepository<RearRId>
    {
        #region ==========  CONSTRUCTORS ==========

        /// <summary>
        /// Ties the right-ear repository to IRearDataStorage&lt;RearRId&gt; as its storage
        /// interface type.
        /// </summary>
        public RearRepositoryR(ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<RearRId>> eventStreamFactory,
            IMessenger messenger, ILogger logger) :
            base(lazyResolver, eventStreamFactory,
                typeof(IRearDataStorage<RearRId>), messenger, logger)
        {
            
        }

        #endregion
    }
}
