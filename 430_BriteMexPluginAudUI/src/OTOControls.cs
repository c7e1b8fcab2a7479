using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The text box of the audiometric properties box (tester, serial number, reference levels).
    /// </summary>
    public class OTOTextBox : TextBox
    {
    }

    /// <summary>
    /// The date picker of the audiometric properties box (test and calibration dates), on the
    /// picker whose field can be empty.
    /// </summary>
    internal class OTODateTimePicker : DateTimePicker
    {
    }
}
