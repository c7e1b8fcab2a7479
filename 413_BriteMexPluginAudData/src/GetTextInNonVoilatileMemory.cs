/*
 * Builds the "ENSD" query for one numbered range and exposes the text held in shared state for
 * that range.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The get text in non volatile memory command.
    /// </summary>
    public class GetTextInNonVoilatileMemory : AlligatorCommand, IDeviceCommand
    {
        internal int range;

        public override byte[] GetCommand()
        {
            // For example, range 3 gives "ENSD 3;".
            string s = "ENSD " + this.range + ";";
            return Encoding.ASCII.GetBytes(s);
        }

        public int Range
        {
            get
			{
                return this.range;
			}
            set
			{
                this.range = value;
			}
        }

        public string Text
        {
            get
			{
                // The range is used directly as the index into the shared text array; no bounds
                // check is made here.
                return TheAlligatorSharedMembers.textInNonVoilatileMemory[this.range];
			}
        }
    }
}
