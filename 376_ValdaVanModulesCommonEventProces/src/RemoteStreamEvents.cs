/*
 * Serializable batch for one aggregate that carries a model id, transaction id, sequence number,
 * timestamp and event sequence, all set once through the constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    [DataContract]
    public class RemoteStreamEvents<TModelId> 
        where TModelId : AggregateId
    {
        public RemoteStreamEvents(TModelId modelId, TransactionId transactionId, long seqnumber, DateTime timeStampUTC,IEnumerable<IEvent<TModelId>> events)
        {
            ModelId = modelId;
            TransactionId = transactionId;
            Seqnumber = seqnumber;
            // The DateTime Kind is neither checked nor converted, so keeping the value in UTC is
            // up to the caller.
            TimeStampUTC = timeStampUTC;
            // The sequence is stored by reference without being enumerated, so a lazy sequence is
            // evaluated only when it is read or serialized.
            Events = events;
        }

        [DataMember]
        public TModelId ModelId { get; private set; }
        [DataMember]
        public TransactionId TransactionId { get; private set; }
        [DataMember]
        public long Seqnumber { get; private set; }
        [DataMember]
        public DateTime TimeStampUTC { get; private set; }
        [DataMember]
        public IEnumerable<IEvent<TModelId>> Events { get; private set; }
    }
}
