/*
 * Element repository built on the generic ModelRepository, handing the base its dependencies and
 * the IDataStore type, while two overrides supply the concrete command and read model types.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.OTObaseElements.Model.Interface;
using IxbeVel.OTObaseElements.Model.Interface.Storage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.OTObaseElements.Model
{
    /// <summary>
    /// Registered under two service types: IRepository and the command-model repository for
    /// ElementId.
    /// </summary>
    [RegisterType(typeof(IRepository))]
    [RegisterType(typeof(ICommandModelRepository<ElementId>))]
    public class Repository : ModelRepository<ElementId, System.DateTime, IElementDataCmdModel, IElementDataReadModel, ElementData>, IRepository
    {
        /// <summary>
        /// The storage is given to the base as a Type, not an instance.
        /// </summary>
        public Repository(ILazyResolve lazyResolver, IObjectFactory<IEventStream<ElementId>> streamFactory,
            IMessenger messenger, ILogger log) : base(lazyResolver, streamFactory, typeof(IDataStore), messenger, log)
        {
        }

        /// <summary>
        /// The command model wraps the given stream and builds its own read model.
        /// </summary>
        protected override IElementDataCmdModel CreateCommandModel(ElementId id,
            IEventStream<ElementId> stream, IMessenger messenger, ILogger logger)
        {
            return new ElementDataModel(id, stream, logger);
        }

        /// <summary>
        /// Returns a new read model, separate from the one inside any command model.
        /// </summary>
        protected override IElementDataReadModel CreateReadModel(ElementId id, ILogger logger)
        {
            return new ElementDataReadModel(id);
        }
    }
}
