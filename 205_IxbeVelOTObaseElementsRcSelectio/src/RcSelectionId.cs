/*
 * Defines RcSelectionId as a subclass of AggregateId that adds nothing beyond an empty
 * parameterless constructor.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.RcSelectionModel.Interface
{
    public class RcSelectionId : AggregateId
    {
        /// <summary>
        /// Созадет экземпляр
        /// </summary>
        public RcSelectionId() 
        {
        }
    }
}
