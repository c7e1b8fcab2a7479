/*
 * Serializable event with the reflex tests received for one ReflexId and the time they were
 * measured.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public class ReflexCurvesDataReceivedEvent : EventBase<ReflexId>
    {
        [Obsolete]
        public ReflexCurvesDataReceivedEvent()
        {
        }

        [DataMember]
        public IEnumerable<ImmutableReflexTest> Tests { get; private set; }
        [DataMember]
        public DateTime DateOfMeasurement { get; private set; }

        public ReflexCurvesDataReceivedEvent(ReflexId id, IEnumerable<ImmutableReflexTest> tests, DateTime dateOfMeasurement)
            : base(id)
        {
            // Stored as passed; ReflexCurvesReceivedCommand copies with ToList, but this event
            // does not, so its content follows the source sequence.
            Tests = tests;
            DateOfMeasurement = dateOfMeasurement;
        }
    }
}
