/*
 * Read-only view of enabled capabilities, declared as a global singleton dependency; each
 * multi-capability check comes in an IEnumerable overload and a params-array overload, alongside a
 * single-capability check.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.FeatureLicense.Util;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public interface ICapabilitiesReadModel: IGlobalSingletonDependency
    {
        ReadOnlyCollection<Capability> EnabledCapabilities { get; }

        bool AreCapabilitiesEnabled(IEnumerable<Capability> features);
        bool AreCapabilitiesEnabled(params Capability[] features);

        bool AreAnyCapabilitiesEnabled(IEnumerable<Capability> features);
        bool AreAnyCapabilitiesEnabled(params Capability[] features);

        bool IsCapabilityEnabled(Capability features);
    }
}
