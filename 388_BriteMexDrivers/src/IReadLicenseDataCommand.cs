/*
 * Device command with a settable block number and read-only license bytes.
 */
namespace BriteMex.Drivers
{
    public interface IReadLicenseDataCommand : IDeviceCommand
    {
        int BlockNo { get; set; }
        byte[] LicenseData { get; }
    }
}
