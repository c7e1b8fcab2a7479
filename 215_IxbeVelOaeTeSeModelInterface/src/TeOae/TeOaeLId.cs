/*
 * Two distinct Guid-backed aggregate id types, so the two kinds cannot be swapped by mistake at
 * compile time.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Oae.TeSeModel.Interface.TeOae
{
    public class TeOaeLId : AggregateId
    {
        public TeOaeLId() : base(Guid.NewGuid())
        {
        }

        public TeOaeLId(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Equivalent to the parameterless constructor; each call yields a new random Guid.
        /// </summary>
        public static TeOaeLId CreateId()
        {
            return new TeOaeLId(Guid.NewGuid());
        }
    }

    public class TeOaeRId : AggregateId
    {
        public TeOaeRId() : base(Guid.NewGuid())
        {
        }

        public TeOaeRId(Guid id) : base(id)
        {
        }

        public static TeOaeRId CreateId()
        {
            return new TeOaeRId(Guid.NewGuid());
        }
    }
}
