/*
 * Pairs an element id with the start time of its session; both values are set only through the
 * constructor.
 */
using System;

namespace IxbeVel.OTObaseElements.Model.Interface.Storage
{
    public class Descriptor
    {
        public ElementId Id { get; private set; }
        public DateTime SessionStartTime { get; private set; }

        public Descriptor(ElementId id, DateTime sessionStartTime)
        {
            this.Id = id;
            this.SessionStartTime = sessionStartTime;
        }
    }
}
