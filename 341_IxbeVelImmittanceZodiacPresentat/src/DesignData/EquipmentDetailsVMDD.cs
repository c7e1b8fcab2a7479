/*
 * Design-time equipment details view model; its empty constructor adds nothing to the base
 * defaults.
 */
using IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class EquipmentDetailsVMDD : EquipmentDetailsVM
    {
        public EquipmentDetailsVMDD()
        {
        }
    }
}
