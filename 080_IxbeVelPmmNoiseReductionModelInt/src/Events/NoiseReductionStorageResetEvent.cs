/*
 * A parameterless event with no data and no aggregate identifier. Unlike the other events, it does
 * not implement IEvent.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface.Events
{
    public class NoiseReductionStorageResetEvent
    {
        public NoiseReductionStorageResetEvent()
        {
        }
    }
}
