/*
 * Internal ToneTest subclass that only forwards measurement conditions and tone points to the base
 * constructor and adds no behavior.
 */
namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
    using IxbeVel.Audiometry.ToneModel.Interface.Tests;
    using System.Collections.Generic;

    internal class ToneTestHelper : ToneTest
    {
        public ToneTestHelper(MeasurementConditions measCondition, IEnumerable<TonePoint> points)
            : base(measCondition, points)
        {
        }
    }
}
