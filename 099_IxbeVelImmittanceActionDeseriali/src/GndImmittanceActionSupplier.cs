using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Immittance.ActionDeserializer.Interface;

namespace IxbeVel.Immittance.ActionDeserializer {

    /// <summary>
    /// The immittance action supplier.
    /// Makes use of an injected generic action supplier and an immittance action deserializer to extract immittance action data from a gnd file and return them in immittance objects.
    /// </summary>
    [RegisterType(typeof(IGndImmittanceActionSupplier))]
    public class GndImmittanceActionSupplier : IGndImmittanceActionSupplier, IGlobalSingletonDependency
    {
        /// <summary>
        /// Gets the identifier for this actions source.
        /// </summary>
        /// <value>
        /// The data store identifier.
        /// </value>
        public Guid DataStoreId
        {
            // Forwards to the injected supplier, so the identifier always matches the store that
            // GetImmittanceActions reads from.
            get { return _actionSupplier.Id; }
        }

        /// <summary>
        /// The list of immittance data types
        /// </summary>
        private static List<DataType> immittanceTypes = new List<DataType>
        {
            DataType.Impedance_L,
            DataType.Impedance_R
        };

        /// <summary>
        /// The action supplier is field.
        /// </summary>
        private readonly ISolnotiaActionSupplier _actionSupplier;

        /// <summary>
        /// The immittance action deserializer is field.
        /// </summary>
        private readonly IImmittanceActionDeserializer _immittanceActionDeserializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="GndImmittanceActionSupplier" /> class.
        /// </summary>
        /// <param name="supplier">The supplier.</param>
        /// <param name="immittanceActionDeserializer">The immittance action deserializer.</param>
        public GndImmittanceActionSupplier(ISolnotiaActionSupplier supplier, IImmittanceActionDeserializer immittanceActionDeserializer)
        {
            // Both dependencies are kept as given; a null here surfaces only later, when the
            // supplier or a group's left or right action is used.
            _actionSupplier = supplier;
            _immittanceActionDeserializer = immittanceActionDeserializer;
        }

        /// <summary>
        /// Gets the next immittance data from the gnd file.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IImmittanceActionGroup> GetImmittanceActions()
        {
            // The query is deferred: nothing is read until the caller enumerates, and each
            // enumeration builds fresh groups with empty caches, so deserialization repeats per
            // pass.
            return _actionSupplier.GetActionGroupsContaining(immittanceTypes, true).Select(x => new ImmittanceActionGroup(x, _immittanceActionDeserializer));
        }

        /// <summary>
        /// Determines whether the specified action is an immittance action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if the specified action is immittance; otherwise, <c>false</c>.
        /// </returns>
        private bool IsImmittanceAction(ISolnotiaActionData action, DataType type)
        {
            return action.DataType == type;
        }
    }
}
