/*
 * Identifier pinned to Ear.L; each constructor hands a Guid and that side to ModelIdWithEarSide.
 */
using System;
using IxbeVel.Pmm.Interface;
using System.Linq.Expressions;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class ReurLId : ModelIdWithEarSide
    {
        public ReurLId() : this(Guid.NewGuid())
        {
        }

        public ReurLId(Guid id) : base(id, Ear.L)
        {
        }

        /// <summary>
        /// Same result as the parameterless constructor.
        /// </summary>
        public static ReurLId CreateId()
        {
            return new ReurLId(Guid.NewGuid());
        }
    }
}
