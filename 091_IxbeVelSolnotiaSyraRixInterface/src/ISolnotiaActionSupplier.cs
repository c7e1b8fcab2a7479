using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Solnotia.SyraRix.Interface
{
    /// <summary>
    /// Registered as a global singleton, so one instance serves every consumer.
    /// </summary>
    public interface ISolnotiaActionSupplier : IGlobalSingletonDependency
    {
        /// <summary>
        /// A unique id, to identify this provider. Sufficiently to uniquely refer to a database,
        /// if Course.Interface.IDataProviderSettings.SolnotiaSource = Generic
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Indicates if SOLNOTIA data is available ( is a solnotia file is available for loading )
        /// </summary>
        bool IsDataAvailable { get; }

        /// <summary>
        /// The SolnotiaSessionData from the loaded Solnotia data
        /// </summary>
        ISolnotiaSessionData SessionData { get; }

        /// <summary>
        /// Get actions from the solnotia file (GetActions cannot be called etiher RetrieveActions hasfailed, otherwise NotSupportedException is thrown)
        /// </summary>
        /// <returns></returns>
        IEnumerable<ISolnotiaActionData> GetActions();

        /// <summary>
        /// Gets a list of groups of actions that contain dataType, and only that data type
        /// </summary>
        /// <param name="dataTypes">What data types to find actions of</param>
        /// <param name="allowedGroupingByActionTime">If true (default: false) the algorithm groups actions that are not referenced, but very temporally close to a referenced action, by their ActionTime</param>
        /// <param name="groupingTimeTolerance">Given that allowedGroupingByActionTime is true, then action grouping will be applied on actions NOT actually referenced by the data types, but
        /// with a very close ActionTime (less than +/- this TimeSpan value) to the referenced actions</param>
        /// <returns></returns>
        IEnumerable<IActionGroup> GetActionGroupsContaining(IEnumerable<DataType> dataTypes, bool allowedGroupingByActionTime = false, TimeSpan groupingTimeTolerance = new TimeSpan());
    }
}
