/*
 * Event reporting that an ETFP curve stopped, with IsComplete and the tube openings found. It
 * passes Guid.Empty as the base's second argument and keeps the caller's list itself, so later
 * edits to that list show through TubeOpenings.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    public class ETFPCurveStoppedEvent: IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        
        public ETFPCurveStoppedEvent(AggregateId id, bool isComplete, List<ETFPTubeOpening> tubeOpenings): base(id, Guid.Empty)
        {
            IsComplete = isComplete;
            TubeOpenings = tubeOpenings;
        }

        public bool IsComplete { get; private set; }

        public List<ETFPTubeOpening> TubeOpenings { get; private set; }
    }
}
