/*
 * Identifier pinned to Ear.R; each constructor hands a Guid and that side to ModelIdWithEarSide.
 */
using System;
using IxbeVel.Pmm.Interface;
using System.Linq.Expressions;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class ReurRId : ModelIdWithEarSide
    {
        public ReurRId() : this(Guid.NewGuid())
        {
        }

        public ReurRId(Guid id) : base(id, Ear.R)
        {
        }

        /// <summary>
        /// Same result as the parameterless constructor.
        /// </summary>
        public static ReurRId CreateId()
        {
            return new ReurRId(Guid.NewGuid());
        }
    }
}
