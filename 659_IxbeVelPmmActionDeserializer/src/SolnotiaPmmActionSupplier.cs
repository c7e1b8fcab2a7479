/*
 * Selects the REM actions of one ear from the shared action supplier by filtering on DataType. The
 * abstract class holds the supplier and the data type. The left and right subclasses fix REM_L or
 * REM_R and register as global singletons under the supplier interface of their id type.
 * DataStoreId forwards the shared supplier's Id, so both ear suppliers report the same id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ActionDeserializer
{
    /// <summary>
    /// The REM actions of one ear out of all stored actions; the supplier id type selects the ear.
    /// </summary>
    public abstract class SolnotiaPmmActionSupplier<TSupplierId> : ISolnotiaPmmActionSupplier<TSupplierId>
        where TSupplierId : AggregateId
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;
        /// <summary>
        /// The only value that differs between the ear subclasses; it decides which actions pass
        /// the filter.
        /// </summary>
        private readonly DataType _dataType;

        protected SolnotiaPmmActionSupplier(ISolnotiaActionSupplier actionSupplier, DataType dataType)
        {
            _actionSupplier = actionSupplier;
            _dataType = dataType;
        }

        /// <summary>
        /// The id of the stored actions, so the stores follow their changes.
        /// </summary>
        public Guid DataStoreId => _actionSupplier.Id;

        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            // Where is deferred, so each enumeration calls GetActions again and sees the
            // supplier's current actions.
            return _actionSupplier.GetActions().Where(x => x.DataType == _dataType);
        }
    }

    [RegisterType(typeof(ISolnotiaPmmActionSupplier<LeftSupplierId>))]
    public class SolnotiaPmmLActionSupplier : SolnotiaPmmActionSupplier<LeftSupplierId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// The left-ear supplier keeps only REM_L actions.
        /// </summary>
        public SolnotiaPmmLActionSupplier(ISolnotiaActionSupplier actionSupplier)
            : base(actionSupplier, DataType.REM_L)
        {
        }
    }

    [RegisterType(typeof(ISolnotiaPmmActionSupplier<RightSupplierId>))]
    public class SolnotiaPmmRActionSupplier : SolnotiaPmmActionSupplier<RightSupplierId>, IGlobalSingletonDependency
    {
        /// <summary>
        /// The right-ear supplier keeps only REM_R actions.
        /// </summary>
        public SolnotiaPmmRActionSupplier(ISolnotiaActionSupplier actionSupplier)
            : base(actionSupplier, DataType.REM_R)
        {
        }
    }
}
