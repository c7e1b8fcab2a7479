/*
 * Sealed, serializable identifier of a session that wraps a Guid by passing it to the AggregateId
 * base constructor and adds no members of its own.
 */
using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public sealed class SessionId : AggregateId
    {
        public SessionId(Guid id)
            : base(id)
        {
        }
    }
}
