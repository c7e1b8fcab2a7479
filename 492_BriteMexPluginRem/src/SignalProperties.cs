/*
 * Describes a signal by title, maximum level and duration; the title starts as an empty 160-byte
 * encoded string.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem
{
    public class SignalProperties
    {
        public SignalProperties()
        {
            this.Title = new StringClass160();
        }

        public StringClass160 Title { get; set; }
        public int MaxSignalLevel { get; set; }
        public int Duration { get; set; }
    }
}
