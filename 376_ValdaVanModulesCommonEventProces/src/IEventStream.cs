using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>The events of one aggregate, grouped by transaction so that they can be undone
    ///and redone; every registered query model sees every event.</summary>
    public interface IEventStream<TModelId> : IDependency
        where TModelId : AggregateId
    {
        TModelId AggregateId { get; }

        void Initialize(TModelId aggregateId, IEnumerable<IEvent<TModelId>> events, IEvent<TModelId> resetEvent);

        void RegisterQueryModel(IQueryModel<IEvent<TModelId>> queryModel);

        void ReqisterRemoteStream(RemoteStreamReceiver<TModelId> remoteReceiver);

        void Push(TransactionId transactionId, params IEvent<TModelId>[] events);
    }
}
