using System.Windows.Forms;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// The borderless child form the kernel lives in when it runs as IMC server under the Wec
    /// host; it fills the host control.
    /// </summary>
    public class NoahForm : MeasureForm
    {
        public NoahForm()
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            Name = "NoahForm";
        }
    }
}
