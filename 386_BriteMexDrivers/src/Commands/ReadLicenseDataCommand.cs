using System.Globalization;
using System.Text;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Reads one 8-byte block of the licence stored in the device ("NLD n;", answered by "NLD"
    /// with the block number and its bytes); LicenseData holds all blocks read so far.
    /// </summary>
    public class ReadLicenseDataCommand : CommonCommand, IReadLicenseDataCommand
    {
        public int BlockNo { get; set; }

        public byte[] LicenseData
        {
            get { return sharedMembers.LicenseData; }
        }

        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("NLD " + BlockNo.ToString(CultureInfo.InvariantCulture) + ";");
        }
    }
}
