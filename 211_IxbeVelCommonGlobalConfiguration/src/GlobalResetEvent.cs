/*
 * Signals a reset of an aggregate whose id type T derives from AggregateId, carrying only that id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public class GlobalResetEvent<T> : IEvent<T>
        where T : AggregateId
    {
        #region Properties
        public T AggregateId { get; private set; }
        #endregion

        #region Constructors
        public GlobalResetEvent(T id)
        {
            AggregateId = id;
        } 
        #endregion
    }
}
