/*
 * Declares a separate AggregateId subclass whose only member is an empty parameterless
 * constructor.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.HiSelectionModel.Interface
{
   public class HiSelectionIdR : AggregateId
   {
      public HiSelectionIdR()
      {
      }
   }
}
