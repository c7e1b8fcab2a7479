using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RearPresentation.Interface
{
    /// <summary>
    /// Sent by a current-rear controller when its test changed; carries only the controller's id.
    /// </summary>
    public class CurrentRearChangedEvent<T> where T : AggregateId
    {
        public Guid ControllerId { get; private set; }

        public CurrentRearChangedEvent(Guid controllerId)
        {
            ControllerId = controllerId;
        }
    }
}
