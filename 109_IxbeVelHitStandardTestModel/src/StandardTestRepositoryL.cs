/*
 * Concrete standard-test repository bound to StandardTestLId, supplying
 * IStandardTestDataStorage<StandardTestLId> as the storage type.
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
    /// ICommandModelRepository&lt;StandardTestLId&gt;.
    /// </summary>
    [RegisterType(typeof(IStandardTestRepository<StandardTestLId>))]
    [RegisterType(typeof(ICommandModelRepository<StandardTestLId>))]
    public class StandardTestRepositoryL : StandardTestRepository<StandardTestLId>
    {
        /// <summary>
        /// The storage type is fixed here, so callers supply only resolver, stream factory,
        /// messenger and logger.
        /// </summary>
        public StandardTestRepositoryL(ILazyResolve lazyResolver, IObjectFactory<IEventStream<StandardTestLId>> eventStreamFactory, IMessenger messenger, ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof(IStandardTestDataStorage<StandardTestLId>), messenger, logger)
        {
        }
    }
}
