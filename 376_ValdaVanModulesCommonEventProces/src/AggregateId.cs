using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    /// <summary>
    /// Identity of an aggregate (a model and its event stream). Two ids are equal when they are of
    /// the same id type and carry the same Guid, also after they have been serialized.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class AggregateId
    {
        protected AggregateId()
            : this(Guid.NewGuid())
        {
        }

        protected AggregateId(Guid id)
        {
            Id = id;
        }

        [DataMember]
        public Guid Id { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as AggregateId;
            return other != null && other.GetType() == GetType() && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id.ToString();
        }

        public static bool operator ==(AggregateId id1, AggregateId id2)
        {
            return Equals(id1, id2);
        }

        public static bool operator !=(AggregateId id1, AggregateId id2)
        {
            return !Equals(id1, id2);
        }
    }
}
