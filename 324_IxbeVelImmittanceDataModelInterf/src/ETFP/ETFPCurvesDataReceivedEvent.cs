/*
 * Serializable event holding the ETFP tests received for one ETFPId and the time they were
 * measured.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	[DataContract]
	public class ETFPCurvesDataReceivedEvent: IxbeVel.Immittance.Interface.EventBase<ETFPId>
    {

        [Obsolete]
		public ETFPCurvesDataReceivedEvent()
		{
		}

		[DataMember]
		public IEnumerable<ImmutableETFPTest> Tests { get; private set; }

		[DataMember]
		public DateTime DateOfMeasurement { get; private set; }

		public ETFPCurvesDataReceivedEvent(ETFPId id, IEnumerable<ImmutableETFPTest> tests, DateTime dateOfMeasurement) : base(id)
		{
			// Unlike ETFPCurvesReceivedCommand, which copies with ToList, this stores the sequence
			// as passed, so a lazy sequence is evaluated again on each enumeration.
			Tests = tests;
			DateOfMeasurement = dateOfMeasurement;
		}
	}
}
