/*
 * Keeps only the wrapped supplier's actions that match the free-style side T stands for. It is
 * registered as the open generic ISolnotiaFreeStyleActionSupplier<>.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Hit.ActionDeserializer.Interface;
using IxbeVel.Hit.FreeStyleModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.ActionDeserializer
{
  [RegisterType(typeof (ISolnotiaFreeStyleActionSupplier<>))]
  public class GndFreeStyleActionSupplier<T> : GndHitActionSupplier, ISolnotiaFreeStyleActionSupplier<T> where T : AggregateId
  {
    public GndFreeStyleActionSupplier(ISolnotiaActionSupplier actionSupplier)
      : base(actionSupplier)
    {
    }

    protected override bool IsValidAction(ISolnotiaActionData action)
    {
      // && binds tighter than ||, so an action passes when T accepts FreeStyleLId and the action
      // is HIT_L, or when T accepts FreeStyleRId and the action is HIT_R.
      return typeof (T).IsAssignableFrom(typeof (FreeStyleLId))
        && action.DataType == DataType.HIT_L ||
             typeof (T).IsAssignableFrom(typeof (FreeStyleRId)) &&
             action.DataType == DataType.HIT_R;
    }
  }
}
