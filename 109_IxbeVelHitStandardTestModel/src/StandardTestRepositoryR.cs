/*
 * Concrete standard-test repository bound to StandardTestRId, supplying
 * IStandardTestDataStorage<StandardTestRId> as the storage type.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Hit.StandardTestModel.Interface;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using Jalvetro.Framework.DI.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Hit.JaltaLio.Interface;

namespace IxbeVel.Hit.StandardTestModel
{
    /// <summary>
    /// The two RegisterType attributes list this one class under both its repository interface and
    /// ICommandModelRepository&lt;StandardTestRId&gt;.
    /// </summary>
    [RegisterType(typeof(IStandardTestRepository<StandardTestRId>))]
    [RegisterType(typeof(ICommandModelRepository<StandardTestRId>))]
    public class StandardTestRepositoryR : StandardTestRepository<StandardTestRId>
    {
        /// <summary>
        /// The storage type is fixed here, so callers supply only resolver, stream factory,
        /// messenger and logger.
        /// </summary>
        public StandardTestRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<StandardTestRId>> eventStreamFactory, IMessenger messenger, ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IStandardTestDataStorage<StandardTestRId>), messenger, logger)
        {
        }
    }
}
