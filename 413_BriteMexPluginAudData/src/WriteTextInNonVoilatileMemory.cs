/*
 * Builds the "NSD" command that writes a text into one numbered range.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The write text in non volatile memory command.
    /// </summary>
    public class WriteTextInNonVoilatileMemory : AlligatorCommand, IDeviceCommand
    {
        internal int range;

        internal string variousText;

        public override byte[] GetCommand()
        {
            // The text is placed between double quotes unchanged. For example, range 2 and text
            // abc give NSD 2 "abc";. A null text becomes an empty string, and ASCII encoding turns
            // any non-ASCII character into '?'.
            string s = "NSD " +
                       this.range + " \""  +
                       this.variousText + "\";";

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

        public string VariousText
        {
            get
			{
                return this.variousText;
			}
            set
			{
                this.variousText = value;
			}
        }
    }
}
