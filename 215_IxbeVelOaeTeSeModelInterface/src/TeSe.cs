/*
 * Represents a session of tests for one aggregate, with the id type given by T; the constructor
 * takes a snapshot of the tests and everything else is read-only data.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class TeSe<T> where T : AggregateId
    {
        public TeSe(IEnumerable<TeSeTest> tests, T id, DateTime sessionStartTime, bool isOpen)
        {
            // ToList copies the sequence now, so later changes to the caller's collection are not
            // seen; a null tests argument throws ArgumentNullException.
            Tests = tests.ToList();
            Id = id;
            SessionStartTime = sessionStartTime;
            IsOpen = isOpen;
        }

        [DataMember]
        public IEnumerable<TeSeTest> Tests { get; private set; }

        [DataMember]
        public T Id { get; private set; }

        [DataMember]
        public DateTime SessionStartTime { get; private set; }

        [DataMember]
        public bool IsOpen { get; private set; }
    }
}
