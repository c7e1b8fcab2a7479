/*
 * Two aggregate id types that each wrap a Guid; because they are separate types, one cannot be
 * passed where the other is expected.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Oae.TeSeModel.Interface.SeOae
{
    public class SeOaeLId : AggregateId
    {
        public SeOaeLId() : base(Guid.NewGuid())
        {
        }

        /// <summary>
        /// Wraps an existing Guid, for rebuilding an id that was already issued; the other
        /// constructor and CreateId both draw a fresh one.
        /// </summary>
        public SeOaeLId(Guid id) : base(id)
        {
        }

        public static SeOaeLId CreateId()
        {
            return new SeOaeLId(Guid.NewGuid());
        }
    }

    public class SeOaeRId : AggregateId
    {
        public SeOaeRId() : base(Guid.NewGuid())
        {
        }

        public SeOaeRId(Guid id) : base(id)
        {
        }

        public static SeOaeRId CreateId()
        {
            return new SeOaeRId(Guid.NewGuid());
        }
    }
}
