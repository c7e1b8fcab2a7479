/*
 * Applies the same side filter as the free-style supplier, but for standard test ids. It is
 * registered as the open generic ISolnotiaStandardTestActionSupplier<>.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Hit.ActionDeserializer.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.ActionDeserializer
{
  [RegisterType(typeof (ISolnotiaStandardTestActionSupplier<>))]
  public class GndStandardTestActionSupplier<T> : GndHitActionSupplier, ISolnotiaStandardTestActionSupplier<T> where T : AggregateId
  {
    public GndStandardTestActionSupplier(ISolnotiaActionSupplier actionSupplier)
      : base(actionSupplier)
    {
    }

    protected override bool IsValidAction(ISolnotiaActionData action)
    {
      // IsAssignableFrom is true when T is StandardTestLId or a type it derives from or
      // implements, so T = StandardTestLId accepts HIT_L actions.
      if (typeof (T).IsAssignableFrom(typeof (StandardTestLId)) &&
          action.DataType == DataType.HIT_L)
        return true;
      if (typeof (T).IsAssignableFrom(typeof (StandardTestRId)) &&
          action.DataType == DataType.HIT_R)
        return true;
      // Any other data type, or a T matching neither id, rejects the action.
      return false;
    }
  }
}
