using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Asks for the description that a saved measurement is stored with (Save, when the options ask
    /// for a description when saving).
    /// </summary>
    internal class ActionDescriptionInputForm : Form
    {
        private readonly TextBox _description = new TextBox { Dock = DockStyle.Top };

        public ActionDescriptionInputForm()
        {
            Text = ResourceStrings.ActionDescription;
            ClientSize = new Size(360, 60);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            var ok = new Button { Text = ResourceStrings.OK, DialogResult = DialogResult.OK, Location = new Point(194, 30) };
            var cancel = new Button { Text = ResourceStrings.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(276, 30) };
            Controls.AddRange(new Control[] { _description, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string ActionDescription
        {
            get { return _description.Text; }
        }
    }
}
