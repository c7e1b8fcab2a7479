/*
 * Event carrying the reflex tests received for an aggregate, together with their date of
 * measurement.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public class ReflexCurvesTestReceivedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        /// <summary>
        /// The list is stored by reference as passed, so the caller's later edits show through
        /// Tests; null goes unchecked.
        /// </summary>
        public ReflexCurvesTestReceivedEvent(AggregateId id, List<IReflexTest> tests, DateTime dateOfMeasurement)
            : base(id)
        {
            Tests = tests;
            DateOfMeasurement = dateOfMeasurement;
        }

        public List<IReflexTest> Tests { get; private set; }
        public DateTime DateOfMeasurement { get; private set; }
    }
}
