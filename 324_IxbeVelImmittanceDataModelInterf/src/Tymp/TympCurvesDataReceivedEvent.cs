/*
 * Serializable event delivering a set of immutable tymp tests with their measurement date. The
 * sequence is stored as passed, unlike TympCurvesReceivedCommand, which copies it into a list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public class TympCurvesDataReceivedEvent : EventBase<TympId>
    {
        public TympCurvesDataReceivedEvent(TympId id,
                                           IEnumerable<ImmutableTympTest> tympTests,
                                           DateTime dateOfMeasurement) : base(id)
        {
            TympTests = tympTests;
            DateOfMeasurement = dateOfMeasurement;
        }

        [Obsolete]
        public TympCurvesDataReceivedEvent()
        {
        }

        [DataMember]
        public IEnumerable<ImmutableTympTest> TympTests { get; private set; }

        [DataMember]
        public DateTime DateOfMeasurement { get; private set; }
    }
}
