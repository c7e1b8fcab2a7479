/*
 * Builds the "ETNR" read for one address and returns a copy of the shared page buffer.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to read non volatile RAM.
    /// </summary>
    public class ReadNovRam : AlligatorCommand, IDeviceCommand
    {
        internal int address;

        public override byte[] GetCommand()
        {
            // For example, address 16 gives "ETNR 16;".
            string s = "ETNR " + this.address + ";";
            return Encoding.ASCII.GetBytes(s);
        }

        public int Address
        {
            get
			{
                return this.address;
			}
            set
			{
                this.address = value;
			}
        }

        public byte[] Data
        {
            get
			{
                // Clone gives the caller its own byte array, so changing it does not alter the
                // shared page.
                return (byte[])TheAlligatorSharedMembers.novRamPage.Clone();
			}
        }
    }
}
