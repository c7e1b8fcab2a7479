/*
 * Serializable event carrying a batch of pressure–time points for one ETFPId, the same data that
 * AddETFPPointsCommand holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	[DataContract]
	public class ETFPPointsStoredEvent: IxbeVel.Immittance.Interface.EventBase<ETFPId>
    {

        [Obsolete]
		public ETFPPointsStoredEvent()
		{
		}

		public ETFPPointsStoredEvent(ETFPId id, IEnumerable<PressureTimePoint> curve) : base(id)
        {
            // Stored by reference; ReflexPointsStoredEvent copies its points, but this event does
            // not.
            Curve = curve;
        }
		
        [DataMember]
        public IEnumerable<PressureTimePoint> Curve { get; private set; }
	}
}
