/*
 * Event carrying the ETFP tests received for an aggregate, together with the date of measurement.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    public class ETFPCurvesTestReceivedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        /// <summary>
        /// The list is kept by reference, so later changes the caller makes to it are visible
        /// through Tests; null is not checked.
        /// </summary>
        public ETFPCurvesTestReceivedEvent(AggregateId id, List<IETFPTest> tests, DateTime dateOfMeasurement)
            : base(id)
        {
            Tests = tests;
            DateOfMeasurement = dateOfMeasurement;
        }

        public List<IETFPTest> Tests { get; private set; }
        public DateTime DateOfMeasurement { get; private set; }
    }
}
