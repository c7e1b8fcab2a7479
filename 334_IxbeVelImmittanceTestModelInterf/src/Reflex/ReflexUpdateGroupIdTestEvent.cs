/*
 * Event with no fields or properties; only its type carries meaning to whoever handles it.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public class ReflexUpdateGroupIdTestEvent
    {
        public ReflexUpdateGroupIdTestEvent()
        {
        }
    }
}
