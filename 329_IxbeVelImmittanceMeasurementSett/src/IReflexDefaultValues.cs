/*
 * Supplies reflex defaults: a default, a minimum and a maximum for each of the stimulus, post and
 * pre times, plus a sequence decay level. IReflexDefaultValues adds SetReflex, which takes a
 * ReflexType, on top of these getters.
 */
#region Using Directives

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public interface IReflexDefaultValues : IReflexDefaultValuesBase
    {
        void SetReflex(ReflexType reflexType);
    }

    /// <summary>
    /// DI _must_ outlive (go out of scope after) all other reflex defaults.
    /// </summary>
    public interface IReflexDefaultValuesBase : ISingletonInScopeDependency
    {
        double GetSequenceDecayLevel();

        double GetStimTimeDefault();
        double GetStimTimeMin();
        double GetStimTimeMax();

        double GetPostTimeDefault();
        double GetPostTimeMin();
        double GetPostTimeMax();

        double GetPreTimeDefault();
        double GetPreTimeMin();
        double GetPreTimeMax();
    }
}
