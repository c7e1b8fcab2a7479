/*
 * Lists the immittance measurement kinds. It also declares a measurement handler that reports
 * whether tymp screening should be enabled and whether reflex runs after tymp.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.TestModel.Interface
{
    /// <summary>
    /// Values are implicit, from Tymp 0 through ManualTymp 4, then T 5 and EtfpScreening 6, so
    /// inserting a member shifts every later value.
    /// </summary>
    public enum ImmittanceDeviceTypeEnum
    {        
        Tymp,
        Reflex,
        Sequence,
        ETFP,
        ManualTymp,
        // Members of the version the callers use.
        T,
        EtfpScreening,
    }

    public interface ITympScreeningMeasurementState : IMeasurementHandler
    {
        bool ShouldTympScreeningMeasurementsBeEnabled();
        bool IsReflexRunningAfterTymp { get; }
    }
}
