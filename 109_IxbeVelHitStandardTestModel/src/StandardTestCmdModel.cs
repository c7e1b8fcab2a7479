/*
 * Command model for a standard-test aggregate, typed over DateTime and StandardTestSet, that pairs
 * itself with a new read model.
 */
using System;
using NorsaVel.DataModel;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Hit.StandardTestModel
{
    public sealed class StandardTestCmdModel<TModelId> : CommandModel<TModelId, DateTime, IStandardTestReadModel<TModelId>, StandardTestSet>, IStandardTestCmdModel<TModelId>
        where TModelId : AggregateId
    {
        /// <summary>
        /// The read model is built here for the same id rather than passed in by the caller.
        /// </summary>
        public StandardTestCmdModel(TModelId id, IEventStream<TModelId> eventStream, ILogger logger)
            : base(id, new StandardTestReadModel<TModelId>(id), eventStream, logger)
        {
        }
    }
}
