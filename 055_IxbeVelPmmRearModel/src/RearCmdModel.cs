/*
 * Pairs a command model for RearTest data with a new RearReadModel built for the same id, and
 * passes the id, event stream and logger to the CommandModel base.
 */
using System;
using NorsaVel.DataModel;
using IxbeVel.Pmm.RearModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.RearModel
{
    public sealed class RearCmdModel<TModelId> : CommandModel<TModelId, DateTime, IRearReadModel<TModelId>, RearTest>, IRearCmdModel<TModelId>
        where TModelId : AggregateId
    {
        #region ===== CONSTRUCTORS =====

        /// <summary>
        /// Each construction makes its own read model instance.
        /// </summary>
        public RearCmdModel(TModelId id, IEventStream<TModelId> eventStream, ILogger logger) : base(id, new RearReadModel<TModelId>(id), eventStream, logger)
        {

        }

        #endregion
    }
}
