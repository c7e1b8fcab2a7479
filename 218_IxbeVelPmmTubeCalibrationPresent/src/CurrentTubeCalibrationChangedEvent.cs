/*
 * Event object holding one controller id, which only its constructor can set because the setter is
 * private; T must derive from AggregateId.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Pmm.TubeCalibrationPresentation.Interface
{
    public class CurrentTubeCalibrationChangedEvent <T>
        where T : AggregateId
    {
        public Guid ControllerId { get; private set; }

        public CurrentTubeCalibrationChangedEvent(Guid controllerId)
		{
			ControllerId = controllerId;
        }
    }
}
