/*
 * Provides the command model for TeSe aggregates of any AggregateId type; all of its behavior
 * comes from CommandModel.
 */
using NorsaVel.DataModel;
using IxbeVel.Oae.TeSeModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.TeSeModel
{
    public class TeSeModel<T> : CommandModel<T, System.DateTime, ITeSeReadModel<T>, TeSe<T>>, ITeSeCmdModel<T> where T : AggregateId
    {
        /// <summary>
        /// Each instance creates a fresh TeSeReadModel for the id and passes it to the base.
        /// </summary>
        public TeSeModel(T id, IEventStream<T> stream, ILogger log) : base(id, new TeSeReadModel<T>(id), stream, log) {}

    }
}
