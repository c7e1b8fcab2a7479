using System.Windows.Forms;

namespace BriteMex.MeasureControl
{
    /// <summary>
    /// Base of the suite's Windows Forms windows.
    /// </summary>
    public class MeasureForm : Form
    {
    }

    /// <summary>
    /// Base of the suite's Windows Forms user controls.
    /// </summary>
    public class MeasureFormControl : UserControl
    {
    }
}
