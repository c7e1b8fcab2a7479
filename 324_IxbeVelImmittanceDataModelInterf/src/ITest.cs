/*
 * Members shared by all immittance tests: ear, device name, probe type, data level, serial number
 * and a settable test id.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface
{
    public interface ITest
    {
        int TestId { get; set; }
        Ear Ear { get; }
        string DeviceName { get; }
        ProbeType ProbeType { get; }
        int DataLevel { get; }
        string SerialNo { get; }
    }
}
