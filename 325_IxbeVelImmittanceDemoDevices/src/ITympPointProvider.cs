/*
 * A contract for any source that returns a list of admittance-pressure points on request.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    public interface ITympPointProvider
    {
        List<AdmittancePressurePoint> GetAdmittancePressurePoints();
    }
}
