/*
 * Command that carries a HardwareInfo for the HardwareInfoId aggregate; unlike the other commands
 * here it takes no transaction id and uses the parameterless base constructor.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public sealed class UpdateHardwareInfoCommand : UniqueIdCommandBase<HardwareInfoId>
    {
        public HardwareInfo Info { get; private set; }

        public UpdateHardwareInfoCommand(HardwareInfo info)
        {
            Info = info;
        }
    }
}
