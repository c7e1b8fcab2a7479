/*
 * Gives left-ear and right-ear RECD records separate id types. Each one wraps a Guid and fixes its
 * ear side by passing Ear.Left or Ear.Right to the base class.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.RecdModel.Interface
{
    [DataContract]
    public sealed class RecdLId : ModelIdWithEarSide
    {
        public RecdLId()
            : this(Guid.NewGuid())
        {
        }

        public RecdLId(Guid id)
            : base(id, Ear.Left)
        {
        }

        /// <summary>
        /// Gives the same result as the parameterless constructor, since both use a new Guid.
        /// </summary>
        public static RecdLId CreateId()
        {
            return new RecdLId(Guid.NewGuid());
        }
    }

    [DataContract]
    public sealed class RecdRId : ModelIdWithEarSide
    {
        public RecdRId()
            : this(Guid.NewGuid())
        {
        }

        public RecdRId(Guid id)
            : base(id, Ear.Right)
        {
        }

        public static RecdRId CreateId()
        {
            return new RecdRId(Guid.NewGuid());
        }
    }
}
