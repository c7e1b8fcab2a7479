/*
 * Command delivering received immutable tymp tests together with their measurement date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public class TympCurvesReceivedCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        public TympCurvesReceivedCommand(TransactionId transactionId,
                                         TympId tympId,
                                         IEnumerable<ImmutableTympTest> tympTests,
                                         DateTime dateOfMeasurement)
            : base(transactionId, tympId)
        {
            // Copies the sequence into a list, so a lazy query runs once and later changes to the
            // caller's collection are not seen. The tests themselves are the same objects. A null
            // tympTests throws ArgumentNullException.
            TympTests = tympTests.ToList();
            DateOfMeasurement = dateOfMeasurement;
        }

        public IEnumerable<ImmutableTympTest> TympTests { get; private set; }

        public DateTime DateOfMeasurement { get; private set; }
    }
}
