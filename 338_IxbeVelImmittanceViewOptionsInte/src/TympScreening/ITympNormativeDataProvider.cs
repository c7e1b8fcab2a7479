/*
 * Declares a provider, registered through IGlobalSingletonDependency, that lists the tymp
 * norm-data overlays callers can choose from.
 */
namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    using System.Collections.Generic;

    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Tymp;
    using Jalvetro.Framework.DI.Interface.Register;

    public interface ITympNormativeDataProvider :
        IGlobalSingletonDependency
    {
        IEnumerable<ITympNormDataOverlay> GetNormDataOptions();
    }
}
