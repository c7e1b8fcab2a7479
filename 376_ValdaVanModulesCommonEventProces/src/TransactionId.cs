/*
 * Value-style identifier wrapping a Guid. Equality, hashing and the == and != operators all
 * compare the Guid, so two instances built from the same Guid are equal.
 */
using System;
using System.Runtime.Serialization;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    [DataContract]
    public class TransactionId
    {
        [DataMember]
        public Guid Id { get; private set; }

        public TransactionId()
        {
            // Each parameterless construction gets a new Guid from Guid.NewGuid.
            Id = Guid.NewGuid();
        }

        public TransactionId(Guid id)
        {
            Id = id;
        }

        public override bool Equals(object obj)
        {
            // For null or a non-TransactionId argument it falls back to reference equality, which
            // yields false.
            if (obj != null && obj is TransactionId)
                return ((TransactionId)obj).Id == Id;
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static bool operator ==(TransactionId id1, TransactionId id2)
        {
            // object.Equals treats two nulls as equal and one null as unequal; otherwise it calls
            // the overridden Equals, so this operator never recurses into itself.
            return object.Equals(id1, id2);
        }
        public static bool operator !=(TransactionId id1, TransactionId id2)
        {
            return !object.Equals(id1, id2);
        }
    }
}
