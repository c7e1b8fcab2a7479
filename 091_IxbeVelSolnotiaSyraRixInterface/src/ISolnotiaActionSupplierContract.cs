using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Solnotia.SyraRix.Interface
{
    /// <summary>
    /// Implements every member explicitly with empty values, so the members are reachable only
    /// through an ISolnotiaActionSupplier reference.
    /// </summary>
    abstract class ISolnotiaActionSupplierContract : ISolnotiaActionSupplier, IGlobalSingletonDependency
    {
        #region Implementation of ISolnotiaActionSupplier
        /// <summary>
        /// new Guid() is Guid.Empty, and it is the same for every instance.
        /// </summary>
        Guid ISolnotiaActionSupplier.Id => new Guid();
        IEnumerable<ISolnotiaActionData> ISolnotiaActionSupplier.GetActions() => null;
        /// <summary>
        /// Returns null rather than an empty sequence, so callers that enumerate the result
        /// directly will throw.
        /// </summary>
        IEnumerable<IActionGroup> ISolnotiaActionSupplier.GetActionGroupsContaining(IEnumerable<DataType> dataTypes, bool allowedGroupingByActionTime, TimeSpan groupingTimeTolerance) => null;
        bool ISolnotiaActionSupplier.IsDataAvailable => false;
        ISolnotiaSessionData ISolnotiaActionSupplier.SessionData => null;
        #endregion
    }
}
