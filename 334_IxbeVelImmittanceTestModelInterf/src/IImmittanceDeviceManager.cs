/*
 * Global singleton that scans for immittance devices, lists those found, and holds the one chosen
 * as current. It reports scan progress to a discovery sink.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public interface IImmittanceDeviceManager: IGlobalSingletonDependency
    {
        void StartScanning();
        IImmittanceDevice CurrentDevice { get; set; }
        IEnumerable<IImmittanceDevice> ImmittanceDevices { get; }
        void SetDeviceDiscoverySink(IImmittanceDeviceDiscoverySink sink);
    }
}
