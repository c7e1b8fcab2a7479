using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Oae.TePresentation.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.Common;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.TePresentation
{
    /// <summary>
    /// This implementation keeps track of the current TE.
    /// Clients of this controller provides their own key (sessionId, report generationId etc.) for which TE should be retrieved.
    /// </summary>
    [RegisterType(typeof(ICurrentTeController<>))]
    public class CurrentTeController<T> : ModelController<T, ITeSeReadModel<T>>, ICurrentTeController<T> where T : AggregateId
    {
        /// <summary>
        /// All three dependencies go straight to the base controller, which does the model
        /// selection and data retrieval.
        /// </summary>
        public CurrentTeController(IMessenger messenger, ITeSeRepository<T> repository, ILogger logger) : base(messenger, repository, logger)
        {
        }

        /// <summary>
        /// Null when no model is selected or the selected model has no data set, so callers must
        /// handle a missing TE.
        /// </summary>
        public TeSe<T> CurrentTeSeData => SelectedModel?.DataSet;

        /// <summary>
        /// Explicit implementation so the interface exposes the ControllerId inherited from the
        /// model controller base class.
        /// </summary>
        Guid ICurrentTeController<T>.ControllerId => ControllerId;
    }
}
