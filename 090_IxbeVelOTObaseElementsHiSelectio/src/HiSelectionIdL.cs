/*
 * Declares an AggregateId subclass that adds only an empty parameterless constructor.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.HiSelectionModel.Interface
{
   public class HiSelectionIdL : AggregateId
   {
      public HiSelectionIdL()
      {
      }
   }
}
