using System.Collections.Generic;
using System.Threading;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using ValdaVan.Modules.Common.BtSerial.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.OtoFlex.Interface
{
    /// <summary>
    /// An OTOflex reached over one of the Bluetooth serial providers: tymp and reflex.
    /// </summary>
    public interface IOtoFlexDevice : ITympDevice, IReflexDevice
    {
        void Initialize(List<IBtSerial> btSerial, IConnectInfo connectInfo, ILogger logger);

        void SetUseOnlyOTOair(bool useOnlyOtoair);

        /// <summary>
        /// Reads name, serial number and MAC address from the device; sets resetEvent when done.
        /// </summary>
        bool CollectDeviceInfo(ManualResetEvent resetEvent);
    }
}
