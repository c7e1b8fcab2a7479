/*
 * Command carrying a list of capabilities to the capabilities aggregate, exposed read-only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NorsaVel.FeatureLicense.Util;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public class SetCapabilitiesCommand: UniqueIdCommandBase<CapabilitiesId>
    {
        public ReadOnlyCollection<Capability> Capabilities { get; private set; }

        public SetCapabilitiesCommand(TransactionId transactionId, IList<Capability> capabilities):
            base(transactionId)
        {
            // ReadOnlyCollection wraps the caller's list without copying it, so later changes to
            // that list show through; a null list throws ArgumentNullException.
            Capabilities = new ReadOnlyCollection<Capability>(capabilities);
        }
    }
}
