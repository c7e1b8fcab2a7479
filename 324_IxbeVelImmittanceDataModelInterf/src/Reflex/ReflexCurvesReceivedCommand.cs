/*
 * Command carrying reflex tests and a measurement time for one ReflexId; unlike its ETFP
 * counterpart it has no DataContract attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public class ReflexCurvesReceivedCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        public IEnumerable<ImmutableReflexTest> Tests { get; private set; }

        public DateTime DateOfMeasurement { get; private set; }

        public ReflexCurvesReceivedCommand(
            TransactionId transactionId,
            ReflexId reflexId,
            IEnumerable<ImmutableReflexTest> tests,
            DateTime dateOfMeasurement): base(transactionId, reflexId)
        {
            // ToList takes a one-time copy, so the command is unaffected by later changes to the
            // source; a null tests argument throws ArgumentNullException.
            Tests = tests.ToList();
            DateOfMeasurement = dateOfMeasurement;
        }
    }
}
