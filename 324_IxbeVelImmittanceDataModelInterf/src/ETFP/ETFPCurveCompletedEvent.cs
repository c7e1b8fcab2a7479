/*
 * Serializable event for one ETFPId that carries a list of tube openings, the same data that
 * CompleteETFPCurveCommand holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	[DataContract]
	public class ETFPCurveCompletedEvent: IxbeVel.Immittance.Interface.EventBase<ETFPId>
	{

		/// <summary>
		/// Sets nothing, so TubeOpenings stays null; the Obsolete mark turns any direct call into a
		/// compiler warning.
		/// </summary>
		[Obsolete]
		public ETFPCurveCompletedEvent () {}

		public ETFPCurveCompletedEvent(
		    ETFPId id, 
            List<ETFPTubeOpening> tubeOpenings) : base(id)
		{
			// The list is kept by reference, not copied.
			TubeOpenings = tubeOpenings;
		}

		[DataMember]
		public List<ETFPTubeOpening> TubeOpenings { get; private set; }
	}
}
