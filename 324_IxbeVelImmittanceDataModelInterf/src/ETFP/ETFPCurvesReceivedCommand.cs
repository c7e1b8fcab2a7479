/*
 * Command carrying a set of ETFP tests and their measurement time for one ETFPId; it snapshots the
 * tests when it is built, so it holds a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	[DataContract]
	public class ETFPCurvesReceivedCommand: IxbeVel.Immittance.Interface.CommandBase<ETFPId>
	{
		public ETFPCurvesReceivedCommand(
			TransactionId transactionId,
			ETFPId reflexId,
			IEnumerable<ImmutableETFPTest> tests,
			DateTime dateOfMeasurement): base(transactionId, reflexId)
		{
			// ToList enumerates the input once and copies it, so later changes to the source are
			// not seen; a null tests argument throws ArgumentNullException.
			Tests = tests.ToList();
			DateOfMeasurement = dateOfMeasurement;
		}

		[DataMember]
		public IEnumerable<ImmutableETFPTest> Tests { get; private set; }

		[DataMember]
		public DateTime DateOfMeasurement { get; private set; }
	}
}
