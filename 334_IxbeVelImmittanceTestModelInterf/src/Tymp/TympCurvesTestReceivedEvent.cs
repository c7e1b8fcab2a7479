/*
 * Event carrying the tymp tests received for an aggregate, together with their date of
 * measurement.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    public class TympCurvesTestReceivedEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        /// <summary>
        /// The tympTests list is kept by reference, so the caller's changes show through TympTests;
        /// null is not checked.
        /// </summary>
        public TympCurvesTestReceivedEvent(AggregateId id, List<ITympTest> tympTests, DateTime dateOfMeasurement)
            : base(id)
        {
            TympTests = tympTests;
            DateOfMeasurement = dateOfMeasurement;
        }

        public List<ITympTest> TympTests { get; private set; }
        public DateTime DateOfMeasurement { get; private set; }
    }
}
