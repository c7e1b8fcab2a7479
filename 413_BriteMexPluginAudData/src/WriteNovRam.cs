/*
 * Builds the "TNW" write command from an address and a block of bytes, with each byte sent as a
 * decimal number.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The write NOV RAM command.
    /// </summary>
    public class WriteNovRam : AlligatorCommand, IDeviceCommand
    {
        internal int address;

        internal byte[] data;

        public override byte[] GetCommand()
        {
            // Exactly the first eight bytes are sent. A shorter array throws
            // IndexOutOfRangeException, and extra bytes are ignored. For example, address 16 with
            // bytes 1 to 8 gives "TNW 16 1 2 3 4 5 6 7 8;".
            string s = "TNW " +
                       this.address + " " +
                       this.data[0] + " " +
                       this.data[1] + " " +
                       this.data[2] + " " +
                       this.data[3] + " " +
                       this.data[4] + " " +
                       this.data[5] + " " +
                       this.data[6] + " " +
                       this.data[7] + ";";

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
                return this.data;
			}

            // Stores the caller's array itself, so later changes to that array show up in the next
            // GetCommand.
            set
			{
                this.data = value;
			}
        }
    }
}
