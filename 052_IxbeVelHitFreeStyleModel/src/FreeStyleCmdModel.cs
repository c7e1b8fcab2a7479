/*
 * Command-side model for free-style test sets: it ties an aggregate id to its event stream and
 * logger, and creates its own FreeStyleReadModel for that id to hand to the CommandModel base.
 */
using System;
using NorsaVel.DataModel;
using IxbeVel.Hit.FreeStyleModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Hit.FreeStyleModel
{
    /// <inheritdoc>
    ///     <cref>IFreeStyleCmdModel</cref>
    /// </inheritdoc>
    public sealed class FreeStyleCmdModel<TModelId> :
          CommandModel<TModelId, DateTime, IFreeStyleReadModel<TModelId>, FreeStyleTestSet>
        , IFreeStyleCmdModel<TModelId> where TModelId : AggregateId
    {
        /// <summary>
        /// A new read model is built here for the same id, so callers supply only the id, stream
        /// and logger.
        /// </summary>
        public FreeStyleCmdModel(
              TModelId id
            , IEventStream<TModelId> eventStream
            , ILogger logger)
            : base(id, new FreeStyleReadModel<TModelId>(id), eventStream, logger)
        {
            ;
        }

    }
}
