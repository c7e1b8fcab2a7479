/*
 * Subclasses MeasurementConditions with a constructor that sets the target ear and transducer in
 * one call, as the parser needs.
 */
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;

namespace IxbeVel.Audiometry.GndSiSiDataStore
{
    internal class MeasurementConditionsHelper : MeasurementConditions
    {
        public MeasurementConditionsHelper(Ear ear, Transducer transducer)
        {
            TargetEar = ear;
            Transducer = transducer;
        }
    }
}
