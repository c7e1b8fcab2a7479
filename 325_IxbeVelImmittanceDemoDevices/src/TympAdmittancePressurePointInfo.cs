/*
 * Pairs one admittance and pressure point with the integer Sleep value kept alongside it.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    public class TympAdmittancePressurePointInfo
    {
        public AdmittancePressurePoint AdmittancePressurePoint { get; set; }
        public int Sleep { get; set; }
    }
}
