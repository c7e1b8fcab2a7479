/*
 * Base for the hit action suppliers: it wraps one ISolnotiaActionSupplier, passes its actions
 * through the subclass's IsValidAction and reports the wrapped Id as DataStoreId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;

namespace IxbeVel.Hit.ActionDeserializer
{
  public abstract class GndHitActionSupplier
  {
    private readonly ISolnotiaActionSupplier _actionSupplier;

    protected GndHitActionSupplier(ISolnotiaActionSupplier actionSupplier)
    {
      _actionSupplier = actionSupplier;
    }

    public IEnumerable<ISolnotiaActionData> GetSuppliedData()
    {
      // Filtering is deferred, so IsValidAction runs for each action only when the result is
      // enumerated.
      return _actionSupplier.GetActions()
                            .Where(IsValidAction);
    }

    public virtual Guid DataStoreId {
      get{return _actionSupplier.Id;}
    }

    protected abstract bool IsValidAction(ISolnotiaActionData action);
  }
}
